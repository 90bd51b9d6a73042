/*
 * Event that holds a list of child events; its StartEvent has an empty body, so starting it
 * triggers none of them.
 */
using UnityEngine;

public class EventSequenceInput : EventBase
{
  public EventBase[] m_Events;

  public override BG_EVENT GetEventType() { return BG_EVENT.EVENT_SEQUENCE_INPUT; }

  // Use this for initialization
  void Start()
  {
    m_EventType = BG_EVENT.EVENT_SEQUENCE_INPUT;
  }

  public override void StartEvent()
  {
  }
}
