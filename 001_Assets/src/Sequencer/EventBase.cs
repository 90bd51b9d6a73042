/*
 * Base for sequencer events that WS_EventMgr advances every frame. An event is started immediately
 * or after a delay. It then counts elapsed time until its duration is reached, and UpdateEvent
 * reports true so the manager can remove it and run a follow-up or callback. Auto sequences
 * instead report completion from their own running state.
 */
using UnityEngine;

public abstract class EventBase : MonoBehaviour{
	
	public string m_strEventName;
	protected BG_EVENT m_EventType = BG_EVENT.EVENT_NONE;
	
	/// <summary>
	/// StartEventDelayed copies the first value into the second. While the second is above zero,
	/// UpdateEvent counts it down and calls StartEvent when it runs out.
	/// </summary>
	public float m_fDelayBeforeStart = 0.0f;
	public float m_fCountdown = 0.0f;
	
	/// <summary>
	/// Started by the manager when this event is removed. A follow-up takes precedence over the
	/// callback component and the callback function.
	/// </summary>
	public EventBase m_FollowUpEvent;
	
	/// <summary>
	/// Name of a message that the manager sends to the control center object when the event
	/// finishes without a follow-up or callback component.
	/// </summary>
	public string m_strCallbackFunction = "";

	
	public float m_fDuration = 0.0f;
	protected float m_fCurrentTime = 0.0f;
	
	protected bool m_bActive = false;
	
	
	protected WS_CharacterManager m_CharacterManager;
	protected CBGInterface m_CallbackComp;


    public abstract void StartEvent();
	public virtual void UpdateEventDirect() {}

	
	public float GetCurrentTime() {return m_fCurrentTime;}
	public void SetActive(bool bActive){ this.m_bActive = bActive; }
	
	public virtual BG_EVENT GetEventType(){ return m_EventType; }
	public void SetCharMgr(WS_CharacterManager Mgr){ m_CharacterManager = Mgr; }
	
	public void SetCallbackComp(CBGInterface Comp){ m_CallbackComp = Comp; }
	public void SetCallbackFunction(string strFunc){ m_strCallbackFunction = strFunc; }
	public CBGInterface GetCallbackComp(){ return  m_CallbackComp; }
	public string GetCallbackFunction(){ return m_strCallbackFunction; }
	
	/// <summary>
	/// Returns true when the event is done. Example: with delay 0.5 and duration 2, the first 0.5
	/// seconds count down and return false. StartEvent fires when the countdown reaches zero. The
	/// next 2 seconds accumulate time. With bFinish true, the event then resets and returns true.
	/// </summary>
	public bool UpdateEvent(bool bFinish)
	{
		EventBase base_this = this as EventBase;
		
		// Auto sequences ignore the timers and the bFinish flag, and count as done whenever their
		// sequence is not running.
		if(m_EventType == BG_EVENT.EVENT_SEQUENCE_AUTO)
		{
			EventSequenceAuto FinishSeq = (EventSequenceAuto) base_this;
			
			//if not in sequence --> done
			return (FinishSeq.IsSequenceRunning()) ? false : true;
		}
		
		//not active and no timer --> return true
		if(m_bActive == false)
			return true;
		
		// The frame that ends the countdown returns false, so elapsed time begins on the following
		// frame.
		if(m_fCountdown > 0.0f)
		{
			m_fCountdown -= Time.deltaTime;
			if(m_fCountdown <= 0.0f)
				StartEvent();
			
			return false;
		}
		
		m_fCurrentTime += Time.deltaTime;
		
		// When bFinish is false the time keeps growing but the event cannot finish this frame. It
		// finishes on a later frame where bFinish is true.
		if(bFinish)
			if(m_fCurrentTime >= m_fDuration)
			{
				ResetEvent();
				return true;
			}
		
		return false;
	}
	

	
	public void ResetEvent()
	{
		m_fCurrentTime = 0;
		m_fCountdown = 0;
		this.m_bActive = false;
	}

	
	public void StartEventDelayed()
	{
			m_fCountdown = m_fDelayBeforeStart;
	}
	
	/// <summary>
	/// Searches this event and, recursively, the children of parallel and auto-sequence containers.
	/// Returns true if any of them is a thought bubble.
	/// </summary>
	public bool CheckForTBubble()
	{
		if(m_EventType == BG_EVENT.EVENT_TBUBBLE)
			return true;
	
		bool bFound = false;
		if(m_EventType == BG_EVENT.EVENT_PARALLEL)
		{
			EventParallel Evt = (EventParallel) this;
			for(int i = 0; i < Evt.m_Events.Length; i++)
			{
				bFound = Evt.m_Events[i].CheckForTBubble();
				
				if(bFound == true)
					return true;
			}
		}
		if(m_EventType == BG_EVENT.EVENT_SEQUENCE_AUTO)
		{
			EventSequenceAuto Evt = (EventSequenceAuto) this;
			for(int i = 0; i < Evt.m_Events.Length; i++)
			{
				bFound = Evt.m_Events[i].CheckForTBubble();
				
				if(bFound == true)
					return true;
			}
		}

		return false;
	}
}
