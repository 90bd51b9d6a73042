/*
 * Runs child events one after another on a timer. StartEvent triggers the first event and loads
 * its duration. Update then counts that duration down each frame and triggers the next event at
 * zero, using the m_Durations entry with the same index. After the last duration, the running flag
 * clears and the callback component, if set, receives EventFinished with this event's name. The
 * manager comes from SetEvtMgr.
 */
using UnityEngine;

public class EventSequenceAuto : EventBase
{
  public EventBase[] m_Events;
  public float[] m_Durations;
  public bool m_bTalkSequence;

  private WS_EventMgr m_EventMgr;

  private bool m_bSequenceRunning;
  private float m_fCurrentDuration;
  private int m_iCurrentEvent;

  public bool IsSequenceRunning() { return m_bSequenceRunning; }
  public bool IsTalkSequence() { return m_bTalkSequence; }

  public override BG_EVENT GetEventType() { return BG_EVENT.EVENT_SEQUENCE_AUTO; }


  // Use this for initialization
  void Start()
  {
    m_EventType = BG_EVENT.EVENT_SEQUENCE_AUTO;
  }

  // Update is called once per frame
  void Update()
  {
    if(m_bSequenceRunning)
    {
      m_fCurrentDuration -= (Time.deltaTime);

      // Example: durations {2, 1} trigger event 0 at start and event 1 after 2 s, then report
      // finished 1 s later. Overshoot time is not carried over.
      if(m_fCurrentDuration <= 0.0f)
      { 
        m_iCurrentEvent++;

        if(m_iCurrentEvent >= m_Events.Length)
        {
          m_bSequenceRunning = false;

          if(m_CallbackComp != null)
            m_CallbackComp.EventFinished(m_strEventName);
        }
        else
        {
          m_EventMgr.TriggerEvent(m_Events[m_iCurrentEvent], false);
          m_fCurrentDuration = m_Durations[m_iCurrentEvent];
        }
      }
    }
  }

  public override void StartEvent()
  {
    // Calling this again during a run restarts the sequence from the first event.
    ResetSequence();

    if (m_Events.Length == 0)
    {
      Debug.LogError("EVENTS: Auto sequence has no event queue");
      return; 
    }

    m_bSequenceRunning = true;

    if(m_EventMgr == null)
    {
      Debug.Log("EvtMgr null");
    }
    m_EventMgr.TriggerEvent(m_Events[0], false);
    m_fCurrentDuration = m_Durations[0];
  }

  public void ResetSequence()
  {
    m_bSequenceRunning  = false;
    m_iCurrentEvent     = 0;
    m_fCurrentDuration  = 0;
    m_iCurrentEvent     = 0;
  }

  public void SetEvtMgr(WS_EventMgr Mgr)
  {
    m_EventMgr = Mgr;
  }


}
