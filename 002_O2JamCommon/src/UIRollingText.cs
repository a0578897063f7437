/*
 * Animates a number in the FT_Text on the same object as it counts toward a target score, then
 * shows the exact target and raises an optional end callback. An onRolling overload sets the
 * start, the target and the step length. The per-frame update then advances one or more steps
 * until the rolling target is reached. SetText writes a value at once without rolling.
 */
using UnityEngine;

public class UIRollingText : UnityBehaviour
{
    public delegate void delegateRollingAnimationEnded();

    public delegateRollingAnimationEnded mOnRollingAnimationEnded;

    bool bIncrease = true; // Check Score Count Up or Down

	private bool isRolling;
	private FT_Text m_Text;
	
	private float elapsedTime;
	
	private int mScore;
	private int mTrickScore;
	
	private float time;
	private int currentNumber;

    public void onRolling(int start, int end, float rollingTime)
    {
        m_Text = base.gameObject.GetComponent<FT_Text>();

        m_Text.SetText(start.ToString());

        mScore = end;

        Debug.Log("STart - : " + start + " END - : " + end);

        // Count Up or Down
        if( start < end)
        {
            bIncrease = true;
        }
        else
        {
            bIncrease = false;
        }

        // Targets under 10 are rolled toward 9, so the count still moves briefly; the real target
        // is shown at the end.
        mTrickScore = end;

        if(mTrickScore < 10) 
            mTrickScore = 9;

        isRolling = true;    
        // The step length makes a count from start to the target take about rollingTime seconds.
        time = rollingTime / (Mathf.Abs(mTrickScore - start) + 1f);
        
        // 9 score
        if(mTrickScore == 0)
            time = 0.5f;
        
        elapsedTime = time;
        
        // Read back from the text just written, so it equals start.
        currentNumber = int.Parse(m_Text.m_SettedText);
    }

    public void onRolling(int score)
    {
        m_Text = base.gameObject.GetComponent<FT_Text>();
        

        mScore = score;
        mTrickScore = score;
        if(mTrickScore < 10) 
            mTrickScore = 9;

        isRolling = true;    
        time = 1.0f / (mTrickScore + 1f);
        
        // 9 score
        if(mTrickScore == 0)
            time = 0.5f;
        
        elapsedTime = time;
        
        // This overload always counts from 0.
        m_Text.SetText("0");
        currentNumber = 0;
    }

    protected void Update()
    {
        // Exceptions from the update go to HandleException instead of leaving Update.
        try { DoUpdate(); }
        catch (System.Exception ex) { HandleException(ex); }
    }

    protected override void DoUpdate()
    {
        base.DoUpdate();

		if( !isRolling)
            return;
        
        if( m_Text == null)
            return;
        
        if( bIncrease == true )
        {
            elapsedTime -= Time.deltaTime;
            if( elapsedTime < 0 )
            {
                // Catches up on several steps in one frame: with 0.01 s steps and elapsedTime at
                // -0.025, dif is 3, elapsedTime becomes 0.005 and the shown number rises by 3.
                int dif = (int)(-elapsedTime/time);
                dif += 1;
                elapsedTime += time * dif;
            
                currentNumber += dif;
                m_Text.SetText(currentNumber.ToString());
            }
            // score
            if(currentNumber >= mTrickScore)
            {
                // The count is snapped to the rolling target and the text then shows the real
                // score, so a roll from 0 toward 5 counts up to 9 and lands on 5.
                currentNumber = mTrickScore;
                m_Text.SetText(mScore.ToString());
                
                isRolling = false;
                if(mOnRollingAnimationEnded != null)
                {
                    mOnRollingAnimationEnded();
                }
            }
        }
        else
        {
            elapsedTime -= Time.deltaTime;
            if( elapsedTime < 0 )
            {
                // Same catch-up as the counting-up branch, but subtracting.
                int dif = (int)(-elapsedTime/time);
                dif += 1;
                elapsedTime += time * dif;
            
                currentNumber -= dif;
                m_Text.SetText(currentNumber.ToString());
            }
            // score
            if(currentNumber <= mTrickScore)
            {
                currentNumber = mTrickScore;
                m_Text.SetText(mScore.ToString());
                
                isRolling = false;
                if(mOnRollingAnimationEnded != null)
                {
                    mOnRollingAnimationEnded();
                }
            }
        }
    }

    //2013 04 08 KeyJumper 세팅시 숫자 바로 변경되도록
    public void SetText(int _nScore)
    {
        // The FT_Text is fetched here too, so this works before any onRolling call.
        m_Text = base.gameObject.GetComponent<FT_Text>();
        m_Text.SetText(_nScore.ToString());
    }
}
