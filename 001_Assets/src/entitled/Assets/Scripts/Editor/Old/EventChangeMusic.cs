/*
 * Event that carries a music clip list, a volume and a two-second default fade time; its
 * StartEvent has an empty body.
 */
using UnityEngine; 

public class EventChangeMusic : EventBase
{
  public AudioClip[] m_MusicList;
  public float m_fVolume      = 1.0f;
  public float m_fFadeTime    = 2.0f;

  // Use this for initialization
  void Start()
  {
    m_EventType = BG_EVENT.EVENT_CHANGE_MUSIC;
  }

  public override void StartEvent()
  {
  }
}
