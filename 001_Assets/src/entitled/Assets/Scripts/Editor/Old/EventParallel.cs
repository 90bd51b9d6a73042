/*
 * Composite event that passes each child event to the event manager in array order within one
 * call, so they start together. SetEvtMgr must be called before StartEvent.
 */
using UnityEngine; 

public class EventParallel : EventBase
{
  public EventBase[] m_Events;
  WS_EventMgr m_EventMgr;

  public override BG_EVENT GetEventType() { return BG_EVENT.EVENT_PARALLEL; }

  // Use this for initialization
  void Start()
  {
    m_EventType = BG_EVENT.EVENT_PARALLEL;

    
  }

  public override void StartEvent()
  {

    for (int i = 0; i < m_Events.Length; i++)
    {
      m_EventMgr.TriggerEvent(m_Events[i], false);
    }
  }

  public void SetEvtMgr(WS_EventMgr Mgr)
  {

    m_EventMgr = Mgr;
  }
}
