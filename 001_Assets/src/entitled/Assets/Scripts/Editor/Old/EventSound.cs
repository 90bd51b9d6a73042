/*
 * Event that plays one clip picked at random from its selection, with the set loop flag and
 * volume. If the sound ident is not empty, it only logs an error instead.
 */
using UnityEngine;

public class EventSound : EventBase
{

  public string m_strSoundIdent;
  public bool m_bLoop;
  public AudioClip[] m_SoundSelection;
  public float m_fVolume = 1;

  // Use this for initialization
	void Start () {
    m_EventType = BG_EVENT.EVENT_SOUND;
	}


  public override void StartEvent()
  {
    if (m_strSoundIdent != "")
    {
      Debug.LogError("EVENT ERROR: Sound ident feature not available");
    }
    else
    {
      int iSoundSelection = HelperFunctions.GetRandomNumber(0, m_SoundSelection.Length);

      SoundManager.Play(m_SoundSelection[iSoundSelection], m_bLoop, m_fVolume);
    }
  }

  
}
