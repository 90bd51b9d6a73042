/*
 * Looks up a character by its ident and plays the named animation on it, looped if m_bLoop is set.
 * It can also play one randomly chosen clip from the sound selection.
 */
using UnityEngine;

public class EventAnimation : EventBase
{
  public string m_strCharIdent;
  public string m_strAnim;
  public bool m_bLoop;
  public AudioClip[] m_SoundSelection;
  public bool m_bLoopSound;
  public float m_fVolume = 1;

  public override BG_EVENT GetEventType() { return BG_EVENT.EVENT_ANIM; }

  // Use this for initialization
	void Start () {
    // Also stored in m_EventType, with the same value that GetEventType returns.
    m_EventType = BG_EVENT.EVENT_ANIM;
	}

  public override void StartEvent()
  {

    CharacterControl cc = null;
    m_CharacterManager.GetCharacterControl(m_strCharIdent, ref cc);

    int iFlag = 0;

    if(m_bLoop)
      iFlag += ANIM_FLAG.ANIMFLAG_LOOP;

    cc.PlayAnimation(m_strAnim, iFlag);

    // Sound is optional; an empty selection skips it.
    if(m_SoundSelection.Length != 0)
    {
      int soundnumber = HelperFunctions.GetRandomNumber(0,m_SoundSelection.Length);
      
      SoundManager.Play(m_SoundSelection[soundnumber], m_bLoopSound, m_fVolume);
    }
  }
}
