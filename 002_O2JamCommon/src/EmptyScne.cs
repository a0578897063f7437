using UnityEngine;

/// <summary>
/// An empty behaviour; Start does nothing.
/// </summary>
public class EmptyScne : MonoBehaviour {
    // Use this for initialization
    void Start () 
    {
    
    }    
}
