/*
 * A label counts its shown integer from the previous value to a new one over delayTime seconds.
 * Setting Value clamps the input, keeps the old value and starts a stopwatch. While that stopwatch
 * exists, each frame's DoUpdate calls UpdateValue, which moves linearly between the two values and
 * writes the formatted text. When the target is reached, or Skip jumps to it, the stopwatch is
 * cleared and OnEndedCountValue may fire; a null stopwatch means no count is running.
 */
using System;
using System.Diagnostics;
using UnityEngine;

[AddComponentMenu("EZ GUI/Controls/Numeric")]
public class UINumeric : SpriteText
{
    public delegate void _OnEndedCountValue();

    private Stopwatch delayWatch;

    private int m_old_value;

    protected int m_value;

    public int HorizontalMargin;

    public float delayTime;

    public int ValueMax;

    public int ValueMin;

    public string textformat = "{0}";

    public bool bLog;

    public UINumeric._OnEndedCountValue OnEndedCountValue;

    public int Value
    {
        get
        {
            return this.m_value;
        }
        set
        {
            // ValueMin always applies, but ValueMax only when nonzero, so zero means no upper
            // limit: with Min 0 and Max 100, an input of 150 becomes 100, while with Max 0 it
            // stays 150.
            int num = Math.Max(this.ValueMin, value);
            if (this.ValueMax != 0)
            {
                num = Math.Min(this.ValueMax, num);
            }
            if (this.bLog)
            {
                UnityEngine.Debug.Log("Value.set(), m_value : " + this.m_value.ToString());
            }
            if (this.bLog)
            {
                UnityEngine.Debug.Log("Value.set(),inputValue : " + num.ToString());
            }
            if (this.bLog)
            {
                UnityEngine.Debug.Log("Value.set(),delayTime : " + this.delayTime.ToString());
            }
            if (this.m_value != num)
            {
                this.m_old_value = this.m_value;
                this.m_value = num;
                // A zero delay shows the new value at once through Skip instead of starting a
                // count.
                if (this.delayTime == 0f)
                {
                    this.Skip();
                }
                else
                {
                    this.delayWatch = Stopwatch.StartNew();
                }
            }
            else
            {
                // Setting the value it already holds still reports completion, so listeners get a
                // callback even when nothing changes.
                if (this.bLog)
                {
                    UnityEngine.Debug.Log("Value.set(), call OnEndedCountValue() ");
                }
                if (this.OnEndedCountValue != null)
                {
                    this.OnEndedCountValue();
                }
            }
        }
    }

    protected override void DoOnDisable()
    {
        try
        {
            // Clearing the stopwatch stops a running count without the callback; the text keeps
            // whatever was last written.
            this.delayWatch = null;
        }
        catch (Exception e)
        {
            UnityBehaviour.HandleException(e);
        }
    }

    protected void UpdateValue()
    {
        // The fraction is clamped to 1, so once the delay has passed the result equals the target.
        // Example: old 10, new 50, delayTime 2, 0.5 s elapsed gives 10 + (int)(40 × 0.25) = 20.
        int num = this.m_old_value + (int)((float)(this.m_value - this.m_old_value) * UnityEngine.Mathf.Clamp01((float)(this.delayWatch.Elapsed.TotalSeconds / (double)this.delayTime)));
        if (num == this.m_value)
        {
            this.m_old_value = this.m_value;
            // Clearing the stopwatch stops DoUpdate from calling this again.
            this.delayWatch = null;
            if (this.OnEndedCountValue != null)
            {
                this.OnEndedCountValue();
            }
        }
        this.Text = string.Format(this.textformat, num);
    }

    public void Skip()
    {
        if (this.bLog)
        {
            UnityEngine.Debug.Log("Skip(),m_old_value : " + this.m_old_value.ToString());
        }
        if (this.bLog)
        {
            UnityEngine.Debug.Log("Skip(),m_value : " + this.m_value.ToString());
        }
        // A jump to a value already shown stays silent.
        if (this.m_old_value != this.m_value && this.OnEndedCountValue != null)
        {
            this.OnEndedCountValue();
        }
        this.m_old_value = this.m_value;
        this.delayWatch = null;
        this.Text = string.Format(this.textformat, this.m_value);
    }

    protected void Update()
    {
        try
        {
            this.DoUpdate();
        }
        catch (Exception e)
        {
            UnityBehaviour.HandleException(e);
        }
    }

    protected override void DoUpdate()
    {
        try
        {
            if (this.delayWatch != null)
            {
                this.UpdateValue();
            }
        }
        catch (Exception e)
        {
            UnityBehaviour.HandleException(e);
        }
    }

    protected override void DoStart()
    {
        try
        {
            base.DoStart();
            // At start, an idle label shows its current value, while a running count draws its
            // current step at once.
            if (this.delayWatch == null)
            {
                this.Skip();
            }
            else
            {
                this.UpdateValue();
            }
        }
        catch (Exception e)
        {
            UnityBehaviour.HandleException(e);
        }
    }
}
