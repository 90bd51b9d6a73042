using UnityEngine;

/// <summary>
/// Marks itself EVENT_DELAY in Start. StartEvent does nothing.
/// </summary>
public class EventDelay : EventBase
{
  // Use this for initialization
  void Start()
  {
    m_EventType = BG_EVENT.EVENT_DELAY;
  }

  public override void StartEvent()
  {
  }
}
