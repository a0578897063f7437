/*
 * Calls a caller's callback once after a delay, passing this component and the values given to
 * Begin; Stop halts the pending coroutine and clears the callback so nothing fires.
 */
using UnityEngine;
using System.Collections.Generic;

public class DRATERIA_TimedCallbackComponent : UnityBehaviour
{
    public object[] Param { get { return mValues; } }

    private delegateOnTimeout mCallback;
    private object[] mValues;

    public delegate void delegateOnTimeout(DRATERIA_TimedCallbackComponent self, params object[] values);

    public void Begin(float timeout,delegateOnTimeout callback,params object[] values)
    {
        mCallback = callback;
        mValues = values;
        StartCoroutine("_TimeoutRoutine", timeout);
    }

    System.Collections.IEnumerator _TimeoutRoutine(float timeout)
    {
        yield return new WaitForSeconds(timeout);
        if (mCallback != null)
        {
            mCallback(this, mValues);
            // Cleared after the call, so another routine still running from an earlier Begin finds
            // nothing to call.
            mCallback = null;
        }
    }

    public void Stop()
    {
        StopCoroutine("_TimeoutRoutine");
        mCallback = null;
    }
}
