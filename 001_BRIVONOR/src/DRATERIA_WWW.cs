/*
 * Drives one Unity WWW download from a coroutine: Load polls the request once per frame, reports
 * progress, and then calls either the error handler or the completion handler, each tagged with
 * the id given at construction. Cancel only sets a flag; Load notices it at its next poll,
 * disposes the request and reports the Canceled code through the error handler.
 */
using UnityEngine;
using System.Collections;

public class DRATERIA_WWW
{
    public enum ERROR { Canceled = 0, NormalError = 1}

    int mID;
    string mURL = string.Empty;
    WWW mWWW;

    public delegate void delegateLoadComplete(int id, WWW www);
    public delegate void delegateInProgress(int id, float progress);
    public delegate void delegateError(int id, int error, string error_msg);

    delegateLoadComplete mLoadCompleteHandler;
    delegateInProgress mInprogressHandler;
    delegateError mErrorHandler;

    bool mIsCancel = false;

    public DRATERIA_WWW(int id,string url, delegateInProgress inprogressHandler, delegateLoadComplete completeHandler, delegateError errorHandler)
    {
        mID = id;
        mURL = url;
        mInprogressHandler = inprogressHandler;
        mLoadCompleteHandler = completeHandler;
        mErrorHandler = errorHandler;
        mIsCancel = false;
    }

    public void Cancel()
    {
        mIsCancel = true;
    }

	public IEnumerator  Load()
    {
        bool bErr=false;

        mWWW = new WWW(mURL);

        while(true)
        {
            if (mIsCancel == true)
            {
                break;
            }
            if (mInprogressHandler != null)
            {
                // Reported every frame before the error and done checks, so the handler also sees
                // the progress on the frame the download ends.
                mInprogressHandler(mID,mWWW.progress);
            }

            // A failed download is done too, so the error is checked first.
            if(string.IsNullOrEmpty(mWWW.error)==false)
            {
                bErr = true;
                break;
            }
            if (mWWW.isDone)
            {
                break;
            }
            
            yield return null;
        }
        
        if(mIsCancel==true)
        {
            mWWW.Dispose();
            mWWW = null;
            if (mErrorHandler != null)
            {
                mErrorHandler(mID, (int)ERROR.Canceled, "Canceled");
            }
        }
        else
        {
            if (bErr == true && mErrorHandler != null)
            {
                mErrorHandler(mID, (int)ERROR.NormalError, mWWW.error);
            }
            if (bErr == false && mLoadCompleteHandler != null)
            {
                // The WWW is disposed as soon as this handler returns, so the handler must take
                // what it needs from it during the call.
                mLoadCompleteHandler(mID, mWWW);
            }

            mWWW.Dispose();
            mWWW = null;
        }
    }
}
