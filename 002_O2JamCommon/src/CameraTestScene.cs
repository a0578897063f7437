/*
 * Times three ways of walking a 9999-integer list (cached count, count read on each pass,
 * foreach), logs every element, and logs the elapsed DateTime ticks for whichever button was
 * pressed.
 */
using System.Collections.Generic;

using UnityEngine;

public class CameraTestScene : MonoBehaviour {

    #region ListPerf

    List<int> lst;

	void Start () {	
        // Filled once in Start with 0 through 9998, so every button logs the same 9999 values and
        // only the form of the loop differs.
        lst = new List<int>();
        for ( int i = 0; i < 9999; ++i )
        {
            lst.Add(i);
        }
	}

    void OnGUI()
    {
        if (GUILayout.Button("type a"))
        {
            var start = System.DateTime.Now.Ticks;
            int count = lst.Count;
            for ( int i = 0; i < count; ++i )
            {
                Debug.Log( " lst - " + lst[i]);
            }
            // Elapsed time is in DateTime ticks of 100 nanoseconds and includes the cost of every
            // Debug.Log call.
            start = System.DateTime.Now.Ticks - start;
            Debug.Log(" Time - " + start);
        }

        if (GUILayout.Button("type b"))
        {
            var start = System.DateTime.Now.Ticks;

            for (int i = 0; i < lst.Count; ++i)
            {
                Debug.Log(" lst - " + lst[i]);
            }
            start = System.DateTime.Now.Ticks - start;
            Debug.Log(" Time - " + start);
        }

        if (GUILayout.Button("type c"))
        {
            var start = System.DateTime.Now.Ticks;

            foreach ( int val in lst )
            {
                Debug.Log(" lst - " + val);
            }
            start = System.DateTime.Now.Ticks - start;
            Debug.Log(" Time - " + start);
        }
    } 

    #endregion
}
