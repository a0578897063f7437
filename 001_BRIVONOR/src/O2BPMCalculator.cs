/*
 * Advances song position from frame time: CurrentGrid grows with BPM times Speed, CurrentBitGrid
 * grows with BPM times Tempo, and CurrentBit counts steps of 1/NumBeat in the latter. Init resets
 * positions and Update steps only while Play is set. ChangeBPM and ChangeSpeed undo the last step
 * and replay it split between the old value and the new one.
 */
using UnityEngine;

public class O2BPMCalculator 
{
	public O2BPMCalculator( )
	{ 
	}

	int   m_nBeat = 4;
	public int Beat
    {
        get { return m_nBeat;}
        set { m_nBeat = value; }
    }
    int m_nNumBeat = 4;
    public int NumBeat
    {
        get { return m_nNumBeat; }
        set { m_nNumBeat = value; }
    }
    int m_nGrid = 4;
    public int Grid
    {
        get { return m_nGrid; }
        set { m_nGrid = value; }
    }

    float m_fTempo;
	public float Tempo
	{
		get { return m_fTempo; }
		set { m_fTempo = value; }
	}

	float m_fSpeed;
	public float Speed
	{
		get { return m_fSpeed; }
		set { m_fSpeed = value; }
	}

	/// <summary>
	/// The setter stores grid units per second using NumBeat at assignment time, so NumBeat must be
	/// set first: 120 with NumBeat 4 stores 0.5. The getter returns that stored value.
	/// </summary>
	float m_fBPM;
	public float BPM
	{
		get 
		{ 
			return m_fBPM; 
		}
		set 
		{ 
			m_fBPM = value;
			m_fBPM = m_fBPM / (m_nNumBeat*60); 
			
            Debug.LogWarning("m_nNumBeat - : " + m_nNumBeat);
            
        }
	}

	float m_fCurrentGrid;
	public float CurrentGrid
	{
		get { return m_fCurrentGrid; }
	}

	float m_fPrevGrid;
	public float PrevGrid
	{
		get { return m_fPrevGrid; }
	}
	
	bool  m_bPlay;
	public bool Play
	{
		get { return m_bPlay; }
		set { m_bPlay = value; }
	}
	
	float m_fCurrentTime;
	public float CurrentTime
	{
		get { return m_fCurrentTime; }
	}
	
	float m_fPrevTime;
	public float PrevTime 
	{
		get { return m_fPrevTime ; }		
	}

	int m_nCurrentBit;
	public int CurrentBit 
	{
		get { return m_nCurrentBit ; }
	}

	float m_fCurrentBitGrid;
	public float CurrentBitGrid 
	{
		get { return m_fCurrentBitGrid; }
	}

	int m_nPrevBit;
	public int PrevBit		   
	{
		get { return m_nPrevBit ; }		
	}

	/// <summary>
	/// Grid width of one counted beat; Init resets it to 1/NumBeat.
	/// </summary>
	float m_fBeatGrid = 0.25f; //=1.0f/4.0f
	/// <summary>
	/// BPM is left untouched, so it keeps its last value across Init.
	/// </summary>
	public void Init( )
	{		
		m_fCurrentBitGrid = 0.0f;
		m_nCurrentBit = 0;
		m_nPrevBit = 0;

		m_fCurrentTime = 0.0f;
		m_fPrevTime = 0.0f;
		
		m_fCurrentGrid = 0.0f;
		m_fPrevGrid = 0.0f;

		m_fSpeed = 1.0f;
		m_fTempo = 1.0f;
        m_fBeatGrid = 1.0f / m_nNumBeat;
	}

	float dt;
	/// <summary>
	/// Splits the last step: with 0.016 s since PrevTime and deltaTime 0.006, time and grid go back
	/// to Prev, then 0.010 s is replayed at the old BPM and 0.006 s at the new one.
	/// </summary>
	public void ChangeBPM( float deltaTime, float fBPM ) 
	{
        dt = m_fCurrentTime - m_fPrevTime;
		dt = dt - deltaTime;
		m_fCurrentBitGrid -= (m_fCurrentTime - m_fPrevTime) * m_fBPM*m_fTempo;
		m_fCurrentGrid = m_fPrevGrid;
		m_fCurrentTime = m_fPrevTime;
				
		Calculator(dt);
		BPM = fBPM;
		Calculator(deltaTime);
		
	}

	/// <summary>
	/// Stores tempo relative to BPM after the same per-beat division: tempo 180 with NumBeat 4 and
	/// stored BPM 0.5 gives 0.75 / 0.5 = 1.5. BPM must already be set and nonzero.
	/// </summary>
	public void ChangeTempo( float deltaTime, float fTempo ) 
	{	
		fTempo /= (float)(60*m_nNumBeat);
		m_fTempo = fTempo / m_fBPM;
	}

	float tempTime;
	public void ChangeSpeed( float deltaTime, float fSpeed )
	{
        dt = m_fCurrentTime - m_fPrevTime;
        tempTime = dt - deltaTime;
		m_fCurrentBitGrid -= dt * m_fBPM*m_fTempo;
		m_fCurrentGrid = m_fPrevGrid;
		m_fCurrentTime = m_fPrevTime;
		Calculator(tempTime);
		m_fSpeed = fSpeed;
		Calculator(deltaTime);
	}

	public void Update( float fDeltaTime )
	{
		if( m_bPlay )
		{
				Calculator( fDeltaTime );		
		}
	}
	
	public void Calculator( float deltaTime )
	{
		m_fPrevTime = m_fCurrentTime;
		m_fCurrentTime += deltaTime;
		
		m_fPrevGrid = m_fCurrentGrid;
		m_fCurrentGrid += deltaTime * (m_fBPM*m_fSpeed);	
		
		m_fCurrentBitGrid += deltaTime * m_fBPM*m_fTempo;
		
		m_nPrevBit = m_nCurrentBit;
		// The cast truncates: a bit grid of 0.6 with a beat grid of 0.25 gives beat 2.
		m_nCurrentBit = (int)(m_fCurrentBitGrid/m_fBeatGrid);
	}

	/// <summary>
	/// Copies m_fBPM directly, which avoids the setter's division, and leaves the copy stopped.
	/// </summary>
	public void Copy( O2BPMCalculator src )
	{
		m_bPlay = false;
		m_fTempo = src.Tempo;
		m_fSpeed = src.Speed;
		m_fBPM = src.BPM;
		m_fCurrentGrid = src.CurrentGrid;
		m_fPrevGrid = src.PrevGrid;
		m_fCurrentTime = src.CurrentTime;
		m_fPrevTime = src.PrevTime;
		m_nCurrentBit = src.CurrentBit;
		m_fCurrentBitGrid = src.CurrentBitGrid;
		m_nPrevBit = src.PrevBit;
		m_fBeatGrid = src.m_fBeatGrid;
        m_nBeat = src.m_nBeat;
        m_nNumBeat = src.m_nNumBeat;
        m_nGrid = src.m_nGrid;
	}

    /// <summary>
    /// Moves time and both grids back by deltaTime at the current rates; PrevBit drops by exactly
    /// one whatever the step size.
    /// </summary>
    public void Rewind(float deltaTime)
    {
        m_fPrevTime -= deltaTime;
        m_fCurrentTime -= deltaTime;

        m_fPrevGrid -= deltaTime * (m_fBPM * m_fSpeed);
        m_fCurrentGrid -= deltaTime * (m_fBPM * m_fSpeed);

        m_fCurrentBitGrid -= deltaTime * m_fBPM * m_fTempo;

        m_nCurrentBit = (int)(m_fCurrentBitGrid / m_fBeatGrid);
        m_nPrevBit--;
    }
}
