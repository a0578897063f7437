/*
 * Shows progress toward the next free coin and credits coins as time passes. Active and
 * IsCoinRecharged read the recharge period, the coin cap, the time difference, the last recharge
 * time and the coin count at that time from NetworkData. Elapsed seconds are local now minus the
 * recharge time minus the difference, and one coin is earned per full period. Tick writes new
 * totals to NetworkData.Coin, calls the cash-panel handler and sizes the gauge to the part of the
 * current period that has passed.
 */
using UnityEngine;
using System;

public class CoinRechargeTimer : UnityBehaviour
{
    //---------------------------------
    //  서버와 클라이언트의 시간차이
    TimeSpan mTimeDifference;

	//---------------------------------
	//  타이머 
	DateTime mCoinRechargeAt = DateTime.Now;

	//---------------------------------
	//  현재 나타나는 시간
	float mCurrentTime;	
	
	//---------------------------------
	// Limit 상수 값
	float MAX_TIME;	// 충전 주기
	int MAX_COIN;	// 최대 코인

	//---------------------------------
    // IsCoinRevharcged 함수내에서 계산한 충전이 반영된 코인 갯숳
    float mCoinRechargedAtNumCoin;

    // 코인이 timer를 통해서 충전된위치
    float mIncreasedCoin;

	//---------------------------------
	// Update할 준비가 되었는가?!
	bool mbUpdate;

	//---------------------------------
	// UI
	public PackedSprite	mCoinPrgBack;
	public PackedSprite	mCoinPrgGage;	
	public FT_Text	mMaxCoinText;
	
	//---------------------------------
	// 생성시 데이트타임 초기화
	public delegate void delegateUpdateCashPanel();
	private delegateUpdateCashPanel m_UpdateCashPanelHandler;
	/// <summary>
	/// Must run before Tick, because it loads MAX_TIME and MAX_COIN and stores the handler.
	/// </summary>
	public void	Active( delegateUpdateCashPanel _UpdateCashPanelHandler ) 
    {    
		m_UpdateCashPanelHandler = _UpdateCashPanelHandler;
		
        MAX_TIME = BRIVONOR.Singleton<NetworkData>.Instance.recharge_time;
 		MAX_COIN = BRIVONOR.Singleton<NetworkData>.Instance.recharge_max_coin;

        mTimeDifference = BRIVONOR.Singleton<NetworkData>.Instance.TimeDifference;
        mCoinRechargeAt = BRIVONOR.Singleton<NetworkData>.Instance.CoinRechargeAt;
        mCoinRechargedAtNumCoin = BRIVONOR.Singleton<NetworkData>.Instance.CoinRechargeAtNumCoin;

        // Removes the server-client time difference from the local elapsed time; with MAX_TIME 600
        // and 1500 seconds elapsed, the division below yields 2 coins.
        TimeSpan DiffTimeSpan = DateTime.Now - mCoinRechargeAt;
        DiffTimeSpan -= mTimeDifference;
        mCurrentTime = (float)DiffTimeSpan.TotalSeconds;

        // MAX_TIME마다 1씩 획득한다
        int coin = (int)( mCurrentTime / MAX_TIME );
        
        mIncreasedCoin = coin;
    
        // MAX_COIN개를 넘지 않게
        
		mMaxCoinText.Init();
        mMaxCoinText.SetText("/ " + MAX_COIN);
        
        // 현재 코인수가 MAX_COIN보다 많으면 표시 X
        if( BRIVONOR.Singleton<NetworkData>.Instance.Coin >= MAX_COIN )
        {
            // Already at or above the cap, so the timer is hidden and does not update.
            mbUpdate = false;
            gameObject.SetActiveRecursively( false );
        }
        else if( (mCoinRechargedAtNumCoin + mIncreasedCoin) >= MAX_COIN )
        {
            // The earned coins would reach the cap, so the coin count is set to MAX_COIN and the
            // timer stays visible but stops updating.
            Debug.Log("mCoinRechargedAtNumCoin : " + mCoinRechargedAtNumCoin);
            Debug.Log("mIncreasedCoin : " + mIncreasedCoin);

            mbUpdate = false;

            // 충전한 수치를 적용한다
            BRIVONOR.Singleton<NetworkData>.Instance.Coin = MAX_COIN;

            gameObject.SetActiveRecursively( true );
        }
        else
        {
            // Below the cap, the coin count becomes the count at the last recharge plus the coins
            // earned, for example 3 + 2 = 5 with a cap of 10.
            mbUpdate = true;

            // 충전한 수치를 적용한다
            BRIVONOR.Singleton<NetworkData>.Instance.Coin = (long)mCoinRechargedAtNumCoin + coin;

            gameObject.SetActiveRecursively( true );
        }

        if( m_UpdateCashPanelHandler != null )
        {
            m_UpdateCashPanelHandler();
        }
    }
    
	public void DeActive()
    {
		// Any exception from hiding the object is logged and swallowed, so this can be called
		// after the object is gone.
		try
		{
        	gameObject.SetActiveRecursively( false );
		}
		catch (Exception)
		{
			Debug.Log("CoinRechargeTimer gameObject MissingReference");
		}
	}

	public bool	IsTick()    
    {
        return mbUpdate;
    }

	// 충전여부를 결정한다
	// true면 움직이고 있는 중인 상태
	bool IsCoinRecharged()
    {
        // Below the cap, the recharge data is read again from NetworkData on each call, so changes
        // made there are picked up on the next Tick.
        if( BRIVONOR.Singleton<NetworkData>.Instance.Coin < MAX_COIN )
        {
            mTimeDifference = BRIVONOR.Singleton<NetworkData>.Instance.TimeDifference;
            mCoinRechargeAt = BRIVONOR.Singleton<NetworkData>.Instance.CoinRechargeAt;
            mCoinRechargedAtNumCoin = BRIVONOR.Singleton<NetworkData>.Instance.CoinRechargeAtNumCoin;

            TimeSpan DiffTimeSpan = DateTime.Now - mCoinRechargeAt;
            DiffTimeSpan -= mTimeDifference;
            mCurrentTime = (float)DiffTimeSpan.TotalSeconds;

            // MAX_TIME마다 1씩 획득한다
            int coin = (int)( mCurrentTime / MAX_TIME );

        
            mbUpdate = true;
            gameObject.SetActiveRecursively( true );

            return true;
        }
        else
        {
            if( ( mCoinRechargedAtNumCoin + mIncreasedCoin ) >= MAX_COIN || BRIVONOR.Singleton<NetworkData>.Instance.Coin >= MAX_COIN )
            {
                // This branch runs with the coin count already at or above MAX_COIN, so the timer
                // stops updating and is hidden.
                mbUpdate = false;
                gameObject.SetActiveRecursively( false );
                
                return false;
            }
        }

        return true;
    }

	public void Tick () 
    {
        // 회수 가능한지 확인한다.
        IsCoinRecharged();

        if( !mbUpdate ) return ;
        
        TimeSpan DiffTimeSpan = DateTime.Now - mCoinRechargeAt;
        DiffTimeSpan -= mTimeDifference;
        mCurrentTime = (float)DiffTimeSpan.TotalSeconds;

        // MAX_TIME이 흐를때마다 코인 1개 추가
        if( mCurrentTime >= MAX_TIME * (mIncreasedCoin+1) )
        {
            // Reached only once a full period beyond mIncreasedCoin has passed; the coin total and
            // the handler are updated only here.
            int coin = (int)( mCurrentTime / MAX_TIME );
            mIncreasedCoin = coin;

            // 충전한 수치를 적용한다
            BRIVONOR.Singleton<NetworkData>.Instance.Coin = (long)mCoinRechargedAtNumCoin + coin;

            if( m_UpdateCashPanelHandler != null )
            {
                m_UpdateCashPanelHandler();
            }
        }

        // The gauge fraction is time into the current period divided by the period: 1500 seconds
        // with MAX_TIME 600 and two coins earned gives (1500 - 1200) / 600 = 0.5.
        mCoinPrgGage.TruncateRight( ( mCurrentTime - ( MAX_TIME * mIncreasedCoin ) ) / MAX_TIME );
    }
	
	public float	GetTextLength()
	{
		return mMaxCoinText.GetVerticesWidth();
	}
}
