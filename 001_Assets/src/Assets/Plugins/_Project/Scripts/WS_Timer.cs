/*
 * Runs a countdown whose visible bar is an AnimScaling animation. SetTimerDuration sets the bar
 * duration, resets an internal countdown and stores the GameLogicBase to notify. StartTimer starts
 * the bar, and Update treats "running but bar no longer animating" as time running out: it
 * notifies the game logic, plays the time-up sound and clears the running flags. The internal
 * countdown only decides when the tick sound starts, at half time. Fade, pause and resume combine
 * visibility animations with stopping and restarting. StartTimer and FadeTimerIn do nothing while
 * the control center is in WS_ONLINE_SESSION.
 */
using UnityEngine;

public class WS_Timer : MonoBehaviour
{
    public AnimScaling m_AnimationBarScript;

    public AnimFading m_FadeInScript;
    public AnimFading m_FadeOutScript;

    public AnimScaling m_ScaleInScript;
    public AnimScaling m_ScaleOutScript;
    /// <summary>
    /// Stays 0 until SetTimerDuration is called. StartTimer refuses to start while it is zero or
    /// negative.
    /// </summary>
    private float m_AnimationDuration = 0;
	
    public Transform m_TimerRoot;
    public Transform m_TimerRootBG;
    public Transform m_TimerRootBar;

    public Transform m_Anchor;
    private Vector3 m_vAwayPos;

    private bool m_bTimerRunning = false;

    private GameLogicBase m_GameLogic = null;

    /// <summary>
    /// Guards the fade animations against double starts. StartTimer also sets it to true without
    /// fading, so a FadeTimerIn right after StartTimer does nothing.
    /// </summary>
    bool m_bIsVisible = false;

    /// <summary>
    /// Counts down separately from the bar and is compared only against half of m_fOrigTime to
    /// trigger the tick sound.
    /// </summary>
    private float m_fInternTimer;
    private float m_fOrigTime;
    private bool m_bTicker = false;

    private WS_ControlCenter m_ControlCenter = null;

    // Use this for initialization
    void Start()
    {
    }
	
    // Update is called once per frame
    void Update()
    {
        // The time-up condition depends on the bar animation ending while m_bTimerRunning is still
        // set. StopTimer clears the flag, so a deliberate stop is not read as time-up.
        if (m_bTimerRunning && !m_AnimationBarScript.IsAnimating())
        {
			if ( m_GameLogic != null )
			{
				m_GameLogic.ChallengeCompleted(false, true);
			
				SoundManager.Play("bg_sfx_20_ui_timeup");
				m_GameLogic.ShowRightWrongTimerClock(true);
			}
            // Cleared right away so the time-up branch runs only once per start.
            m_bTimerRunning = false;
            m_bTicker = false;
        }
        else
        {
			if (m_bTimerRunning)
	            m_fInternTimer -= Time.deltaTime;
			
			// For example, with a duration of 30 the tick sound starts once m_fInternTimer reaches
			// 15 or less. m_bTicker stops it from being started again on every following frame.
			// StopTimer stops the sound.
			if (m_fInternTimer <= m_fOrigTime/2.0f && !m_bTicker && m_bTimerRunning)
			{
				SoundManager.Play("bg_sfx_19_ui_ticktack",true);
				m_bTicker = true;
			}
        }
    }

    public void StartTimer()
    {
        if (CheckForOnlineSession())
        {
            return;
        }

        // The online-session check comes first, so in that state the timer does not start even
        // with a valid duration.
        if (m_AnimationDuration <= 0)
            return;
		

        m_bIsVisible = true;
        m_bTimerRunning = true;
        m_AnimationBarScript.StartAnimation();
    }

    public void StopTimer()
    {
        // Clearing the running flag keeps Update from taking the stopped bar as time-up.
        m_bTimerRunning = false;
        m_AnimationBarScript.StopAnimation();
		SoundManager.StopSound("bg_sfx_19_ui_ticktack");
		m_bTicker = false;
    }

    public void ResetTimer()
    {
    }

    public void FadeTimerIn()
    {
        if (CheckForOnlineSession())
        {
            return;
        }

        // prevent multiple incidence of this animation
        if ( m_bIsVisible == true )
            return;
		
        m_bIsVisible = true;
        // reposition timer
        m_TimerRoot.position = m_Anchor.position;
        
        // disable previous animation
        m_FadeOutScript.StopAnimation();
        // The fade-out and scale-out animations are stopped before the in animations start, so
        // both directions never run at once on the timer.
        m_ScaleOutScript.StopAnimation();
        
        // enable new animation
        m_FadeInScript.StartAnimation();
        // The timer root was moved to the anchor first, so the in animations begin at the anchor
        // position.
        m_ScaleInScript.StartAnimation();
    }
	
    public void FadeTimerOut()
    {
        if ( m_bIsVisible == false )
            return;

        // Marked hidden before animating, so a second FadeTimerOut returns at the check above.
        m_bIsVisible = false;

        // disable previous animation
        m_FadeInScript.StopAnimation();
        m_ScaleInScript.StopAnimation();
        
        // enable new animation
        m_FadeOutScript.StartAnimation();
        m_ScaleOutScript.StartAnimation();
        
        // stop timer aswell
        StopTimer();
    }
	
    /// <summary>
    /// Only configures the timer and does not start it. Both the countdown and its reference time
    /// are reset to the full duration, so calling this mid-run restarts the half-time point.
    /// </summary>
    public void SetTimerDuration( float duration, GameLogicBase gameLogic )
    {
        m_AnimationDuration = duration;
        
        // set internal times
        float fTime = duration;
        m_fInternTimer = fTime;
        m_fOrigTime = fTime;

        // return values of duration/velocity cant be trusted entirely
        m_AnimationBarScript.m_fDuration = m_AnimationDuration;
        
        
        
        // This object receives ChallengeCompleted and ShowRightWrongTimerClock at time-up. If it
        // is null, time-up only clears the flags.
        m_GameLogic = gameLogic;
    }

    public void ResumeTimer()
    {
        // Resumes only a hidden timer, as left by FadeTimerOut or PauseTimer. The countdown
        // continues from its remaining value.
        if (m_bIsVisible == true)
        {
            return;
        }
        
        m_bTimerRunning = true;
		// Example: original 20 with 8 remaining gives 8 <= 10, so the tick sound restarts. With 12
		// remaining it stays off until Update reaches the half-time point.
		if (m_fInternTimer <= m_fOrigTime/2.0f)
		{
			SoundManager.Play("bg_sfx_19_ui_ticktack",true);
			m_bTicker = true;
		}
		else
			m_bTicker = false;
		
        FadeTimerIn();
        m_AnimationBarScript.ResumeAnimation();
    }

    public void PauseTimer()
    {
        // FadeTimerOut already stops the timer when it is visible. The explicit StopTimer also
        // covers a timer that was already hidden, where FadeTimerOut returns early.
        FadeTimerOut();
        StopTimer();
    }

    private bool CheckForOnlineSession()
    {
        if (m_ControlCenter == null)
        {
            // Caches the control center component on first use, so later checks skip the lookup.
            m_ControlCenter = (WS_ControlCenter)HelperFunctions.GetControlCenterObj().GetComponent(typeof(WS_ControlCenter));
        }
        // Only WS_ONLINE_SESSION counts here. WS_ONLINE_CHALLENGE and all other states return
        // false.
        if (m_ControlCenter != null && (m_ControlCenter.GetState() == WS_STATE.WS_ONLINE_SESSION))
        {
            return true;
        }
        return false;
    }

    public void ShowTimer(bool bShow)
    {
        // Toggles only the three renderers. The countdown, the bar animation and m_bIsVisible are
        // left unchanged.
        m_TimerRoot.renderer.enabled = bShow;
        m_TimerRootBG.renderer.enabled = bShow;
        m_TimerRootBar.renderer.enabled = bShow;
    }
}
