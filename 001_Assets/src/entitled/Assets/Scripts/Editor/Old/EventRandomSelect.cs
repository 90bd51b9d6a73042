/*
 * Composite event that triggers one child chosen at random through the event manager, which
 * SetEvtMgr must supply first.
 */
using UnityEngine;

public class EventRandomSelect : EventBase
{
  public EventBase[] m_Events;
  WS_EventMgr m_EventMgr;


  // Use this for initialization
  void Start()
  {
    m_EventType = BG_EVENT.EVENT_RANDOM_SELECT;
  }

  public override void StartEvent()
  {
    int RandomNr = HelperFunctions.GetRandomNumber(0, m_Events.Length);

    m_EventMgr.TriggerEvent(m_Events[RandomNr], false);
  }

  public void SetEvtMgr(WS_EventMgr Mgr)
  {
    m_EventMgr = Mgr;
  }
}
