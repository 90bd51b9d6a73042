/*
 * Runs sequencer events. Events are triggered by name from m_EventList or directly, kept in an
 * active list, and advanced each frame in Update. When an event finishes, it is replaced by its
 * follow-up or its completion is reported through a callback component or a sent message. Callback
 * settings are staged in fields and consumed by the next TriggerEvent(EventBase) call.
 * Input-driven sequences are stepped manually through SequenceStep, SkipStep and JumpToStep, which
 * track the current step against the number of steps in CurrentSequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class WS_EventMgr : MonoBehaviour {
	
	/// <summary>
	/// Events currently being updated. Containers add themselves here through the trigger
	/// overloads. Removal happens in Update, ClearTBubbleEvents and RemoveAllEvents.
	/// </summary>
	private List<EventBase> ActiveEvents = new List<EventBase>();
	
	/// <summary>
	/// Staged callback name that applies to the next triggered event only. TriggerEvent(EventBase)
	/// clears it after use.
	/// </summary>
	private string strCallbackFunction = "";
	
	/// <summary>
	/// True only while an input sequence started through StartSequence is running. The three fields
	/// below describe that sequence.
	/// </summary>
	private bool bSequenceRunning;
	private int iSequenceStep;
	private int iMaxSteps;
	private EventBase CurrentSequence;
	
	private CBGInterface CallbackComp; 
	
	/// <summary>
	/// Only one talk sequence plays at a time. A new one resets the previous one if it is still
	/// running.
	/// </summary>
	private EventSequenceAuto LastTalkSequence;
	
	public EventBase[] m_EventList;
	public WS_CharacterManager m_CharacterManager;	
	
	public int GetTotalSteps(){ return iMaxSteps; }
	/// <summary>
	/// Returns -1 when no input sequence runs, which speech bubbles use to decide whether to show
	/// step numbers.
	/// </summary>
	public int GetCurrentStep(){ if(!bSequenceRunning) return -1; return iSequenceStep; }
	
	
	void Update()
	{
	
		// After the first event reports completion, bFinish is false for the rest of the loop.
		// Later timed events therefore cannot finish in the same frame. Only one index is removed
		// per frame: the last one that returned true.
		bool bFinish = true;
		int iRemove = -1;

		for(int i = 0; i < ActiveEvents.Count; i++)
		{
			if(ActiveEvents[i].UpdateEvent(bFinish))
			{
				bFinish = false;
				
				iRemove = i;
			}
		}
		
		//a single event, which has to be removed and possibly replaced with a follow up event,
		//was finished
		if(iRemove >= 0)
		{
			EventBase Temp = ActiveEvents[iRemove];
			ActiveEvents.RemoveAt(iRemove);
			
			// The follow-up is triggered without its start delay, because the bDelayPossible
			// argument is false.
			if(Temp.m_FollowUpEvent)
			{
				this.TriggerEvent(Temp.m_FollowUpEvent, false);
			}
			//send message for the complete event sequence
			else if(Temp.GetCallbackComp() != null && Temp.GetEventType() != BG_EVENT.EVENT_SEQUENCE_AUTO)
			{
				// Auto sequences are excluded here and fall through to the message branch below.
				Temp.GetCallbackComp().EventFinished(Temp.m_strEventName);
			}
			//with the help of function name we allow the use of sendmessage instead of callbackcomp
			else if(Temp.GetCallbackFunction() != "" && Temp.GetCallbackFunction() != null)
			{
				// Sends the stored name as a message to the control center object.
				HelperFunctions.GetControlCenterObj().SendMessage(Temp.GetCallbackFunction());
			}
		}

		
	}
	
	public bool TriggerEvent(string strEvent, float fDelay)
	{
		return TriggerEvent(strEvent);
	}
	
	public bool TriggerEvent(string strEvent)
	{
		// Name matching is case-insensitive. A name that is already active is refused, so the same
		// event never runs twice at once through this overload.
		for(int i = 0; i < ActiveEvents.Count; i++)
			if(ActiveEvents[i].m_strEventName.ToLower() == strEvent.ToLower())
			{
				Debug.Log("Calling event which is already active: " + strEvent);
				return false;
			}
		return TriggerEvent(strEvent, (CBGInterface)null);
	}
	
	public bool TriggerEvent(string strEvent, CBGInterface callbackComp)
	{
		// Staged in a field because TriggerEvent(EventBase) reads and clears it. The callback
		// therefore belongs to the event found below.
		CallbackComp = callbackComp;
		
		EventBase EvtToTrigger = null;
		bool bFound = false;
		
		// Null entries in the list are skipped. The first case-insensitive name match wins.
		for(int i = 0; i < m_EventList.Length; i++)
		{
			if(m_EventList[i] != null)
			{
				if(m_EventList[i].m_strEventName.ToLower() == strEvent.ToLower())
				{
					EvtToTrigger = m_EventList[i];
					bFound = true;
					break;
				}
			}
		}
		if(bFound)
			return TriggerEvent(EvtToTrigger, true);

		
		Debug.Log("Event not found in Event List:" + strEvent);
		return false;
	}
	
	
	public bool TriggerEvent(EventBase CurrentEvt, bool bDelayPossible)
	{
		// Container events receive a reference to this manager so they can trigger their own
		// children.
		if(CurrentEvt.GetEventType() == BG_EVENT.EVENT_PARALLEL)
		{
			EventParallel PAR = (EventParallel) CurrentEvt;
			PAR.SetEvtMgr(this);
		}
		else if(CurrentEvt.GetEventType() == BG_EVENT.EVENT_SEQUENCE_AUTO)
		{
			EventSequenceAuto SEQ = (EventSequenceAuto) CurrentEvt;
			SEQ.SetEvtMgr(this);

			if(SEQ.IsTalkSequence())
			{
				if(LastTalkSequence != null && LastTalkSequence.IsSequenceRunning())
					LastTalkSequence.ResetSequence();
				LastTalkSequence = SEQ;
			}
			
		}
		else if(CurrentEvt.GetEventType() == BG_EVENT.EVENT_RANDOM_SELECT)
		{
			EventRandomSelect RandSel = (EventRandomSelect) CurrentEvt;
			RandSel.SetEvtMgr(this);
		}
		
		
		// The staged callback component and function name are attached to this event and then
		// cleared, so they never leak into the next triggered event.
		CurrentEvt.SetCharMgr(m_CharacterManager);
		CurrentEvt.SetCallbackComp(CallbackComp);
		
		if(!string.IsNullOrEmpty(strCallbackFunction))
			CurrentEvt.SetCallbackFunction(strCallbackFunction);
		
		CallbackComp = null;
		strCallbackFunction = "";
		
		if(CurrentEvt.GetEventType() == BG_EVENT.EVENT_SBUBBLE)
		{
			// Tutorial bubbles show a 1-based step and the total number of steps. For example,
			// step 0 of a 5-step sequence becomes 1 and 5.
			if(GetCurrentStep() >= 0)
			{
				EventSpeechBubble EvtSBubble = (EventSpeechBubble) CurrentEvt.GetComponent("EventSpeechBubble");
				if(EvtSBubble.m_bTutorialBubble)
				{
					EvtSBubble.m_strTutorialStepX = ( GetCurrentStep() + 1).ToString();
					EvtSBubble.m_strTutorialStepY = GetTotalSteps().ToString();
				}
			}
		}
		
		
		// Delayed events are still marked active and added to the list at once. Their countdown
		// then runs inside UpdateEvent.
		if(CurrentEvt.m_fDelayBeforeStart > 0.0f && bDelayPossible != false)
			CurrentEvt.StartEventDelayed();
		else
			CurrentEvt.StartEvent();
		CurrentEvt.SetActive(true);
		
		ActiveEvents.Add(CurrentEvt);

		return true;
	}
	
	
	
	
	public void ClearTBubbleEvents()
	{
		// Indices are inserted at the front, so removal runs from the highest index down and
		// earlier indices stay valid. For example, matches at 1 and 3 give the list 3, 1.
		List<int> RemoveList = new List<int>();
		
		for(int i = 0; i < ActiveEvents.Count; i++)
		{
			if(ActiveEvents[i].CheckForTBubble())
			{
				RemoveList.Insert(0, i);
			}
		}
		for(int i = 0; i < RemoveList.Count; i++)
		{
			ActiveEvents.RemoveAt(RemoveList[i]);
		}
	}
	
	public void RemoveAllEvents()
	{
		// Auto sequences also reset their inner sequence so their children stop, not just their
		// own timers.
		for(int i = 0; i < ActiveEvents.Count; i++)
		{
			ActiveEvents[i].ResetEvent();
			
			if(ActiveEvents[i].GetEventType() == BG_EVENT.EVENT_SEQUENCE_AUTO)
			{
				EventSequenceAuto Seq = (EventSequenceAuto) ActiveEvents[i];
				Seq.ResetSequence();
			}
		}
		
		ActiveEvents.Clear();
	}
	

	public void StartSequence(string strEvent, string strCallbackFunction)
	{
		StartSequence(strEvent, strCallbackFunction, true);
	}
	
	public void StartSequence(string strEvent)
	{
		StartSequence(strEvent, null, true);
	}
	
	public void StartSequence(string strEvent, string strCallbackFunction, bool bAutoStart)
	{
		EventBase FirstStep = null;
		
		for(int i = 0; i < m_EventList.Length; i++)
		{
			if(m_EventList[i] != null)
			{
				if(strEvent.ToLower() == m_EventList[i].m_strEventName.ToLower())
				{
					//check if its input sequence or non input sequence
					
					if( (m_EventList[i].GetEventType() == BG_EVENT.EVENT_SEQUENCE_INPUT) )
					{
						// Any running input sequence is stopped first, and this one becomes
						// CurrentSequence with its length recorded as the step count.
						EventSequenceInput Seq = (EventSequenceInput) m_EventList[i];
						
						if(bSequenceRunning)
							StopSequence();

						iMaxSteps = Seq.m_Events.Length;
						CurrentSequence = m_EventList[i];
						FirstStep = Seq.m_Events[0];
					}
					//if no input needed, just trigger event
					else if(m_EventList[i].GetEventType() == BG_EVENT.EVENT_SEQUENCE_AUTO)
					{
						// Auto sequences run as a single event that advances itself. The callback
						// name is staged for that trigger, and no step tracking is set up.
						this.strCallbackFunction = strCallbackFunction;
						this.TriggerEvent(m_EventList[i], true);
						return;
					}
					break;
				}
			}
		}
		
		
		//try to start sequence
		if(bAutoStart)
		{
			// The callback is staged only when a first step exists, so a missing sequence leaves
			// no stale callback behind.
			if(FirstStep != null)
				this.strCallbackFunction = strCallbackFunction;
			if(FirstStep != null && TriggerEvent(FirstStep, true))
			{
				this.bSequenceRunning = true;
				this.iSequenceStep = 0;
			}
			//sequence not found
			else
			{
				Debug.LogError("EVENTS: Sequence not found in Event List");
				return;
			}
		}
		else
		{
			// CurrentSequence and iMaxSteps are already set here, but bSequenceRunning stays
			// false, so SequenceStep refuses to step.
			Debug.Log("Sequence enabled but not automatically started");			
		}
	}
	
	//same as sequence step, but doesnt trigger event - sets only the step variable for  slide-show
	public int SkipStep(bool bForward)
	{
		// Keeps the step within 0 to iMaxSteps - 1. Moving past either end leaves the step
		// unchanged.
		if(bForward && iSequenceStep < iMaxSteps - 1)
			iSequenceStep++;
		else if(!bForward && iSequenceStep > 0)
			iSequenceStep--;
		
		return iSequenceStep;
	}
	
	public void JumpToStep(int iStep)
	{
		// Steps at or beyond the sequence length are rejected. A valid step is triggered
		// immediately, without its delay.
		if(iStep >= iMaxSteps){
			Debug.LogError("SEQUENCE ERROR: step invalid");
			return;
		}		
		iSequenceStep = iStep;
		TriggerEvent( ( (EventSequenceInput) CurrentSequence).m_Events[iSequenceStep], false );
		
	}
	
	public int SequenceStep(bool bForward)
	{
		return this.SequenceStep(bForward, null);
	}
	
	public int SequenceStep(bool bForward, string strCallbackFunction)
	{
		if(bSequenceRunning)
		{
			bool bError = true;
			// Same bounds as SkipStep, but a successful move also triggers the new step's event.
			if(bForward && iSequenceStep < iMaxSteps - 1)
			{
				iSequenceStep++;
				bError = false;
			}
			else if(!bForward && iSequenceStep > 0)
			{
				iSequenceStep--;
				bError = false;
			}
			
			if(!bError)
			{
				this.strCallbackFunction = strCallbackFunction;
				TriggerEvent(((EventSequenceInput)CurrentSequence).m_Events[iSequenceStep], false);
			}
			else
				Debug.Log("Step not possible");			
			
		}
		else
			Debug.Log("Sequence not running, cannot execute step");
		
		// Reports the position after the move: -1 at the first step, 1 at the last, 0 in between.
		// With 3 steps, step 0 gives -1, step 2 gives 1 and step 1 gives 0. A one-step sequence
		// gives -1, because the first check wins.
		if(iSequenceStep == 0)
			return -1;
		else if(iSequenceStep == iMaxSteps-1)
			return 1;
		else
			return 0;
	}
	
	
	
	public void StopSequence()
	{
		bSequenceRunning = false;
		CurrentSequence = null;
		
		iSequenceStep = 0;
		
	}
	
	public GameObject LoadResource(string strRes)
	{
		// Resources.Load returns null when no GameObject resource exists at that path.
		return (GameObject) Resources.Load(strRes,  typeof(GameObject));			
		
	}
}
