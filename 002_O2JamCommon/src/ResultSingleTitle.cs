using UnityEngine;

/// <summary>
/// Placeholder behaviour; both Unity callbacks are empty, so attaching it has no effect.
/// </summary>
public class ResultSingleTitle : MonoBehaviour
{
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
