/*
 * Shows a speech bubble for a character through the character manager. It can also play an
 * animation on that character and a randomly picked sound. The bubble text comes from localization
 * when a localization ident is set; otherwise it is whatever SetBubbleText stored last.
 */
using System;
using UnityEngine;

public class EventSpeechBubble : EventBase
{
  
  public enum Pos
  {
    IDLE,
    TUTORIAL,
    CREATION,
    ROBO
  }

  public string   m_strCharIdent;
  public string   m_strBubbleLocaIdent;
  public bool     m_bNarrowBubble;
  public Pos      m_PosAncor    = Pos.IDLE;
  public bool     m_bPersistent;
  public AudioClip[]  m_SoundSelection;
  public string   m_strAnim;
  public bool     m_bLoopAnim;
  public string   m_strSoundIdent;
  public bool     m_bLoopSound;
  public float    m_fVolume = 1;

  string          m_strBubbleText;

  public string   m_strTutorialStepX;
  public string   m_strTutorialStepY;
  public bool     m_bTutorialBubble;


  // Use this for initialization
	void Start () {
    m_EventType = BG_EVENT.EVENT_SBUBBLE;
	}

  public override void StartEvent()
  {
    CharacterControl cc = null;
    m_CharacterManager.GetCharacterControl(m_strCharIdent, ref cc);

    // The flag is true only for the ident "prof" (case ignored) and is passed straight to
    // CreateSpeechBubble.
    bool tmpBool = false;

    if (m_strCharIdent.ToLower() == "prof")
        tmpBool = true;
    else if (m_strCharIdent.ToLower() == "robo")
    {
      tmpBool = false;
      // The ROBO anchor is written into the field, so it stays in place for later runs of this
      // event.
      m_PosAncor = Pos.ROBO;
    }

    // A null or empty ident keeps the text set earlier through SetBubbleText.
    if (m_strBubbleLocaIdent != null && !m_strBubbleLocaIdent.Equals(""))
      m_strBubbleText = HelperFunctions.GetLocalization().GetLocalized(m_strBubbleLocaIdent);

    m_CharacterManager.CreateSpeechBubble(m_strCharIdent, m_strBubbleText, tmpBool, m_bNarrowBubble, m_bPersistent, m_PosAncor);

    if (m_strAnim != "")
    {
      int iFlag = 0;

      if (m_bLoopAnim)
        iFlag += ANIM_FLAG.ANIMFLAG_LOOP;

      // Unity's object-to-bool conversion is false for both null and destroyed objects.
      if (!cc)
        Debug.Log("no CC");
      else
        cc.PlayAnimation(m_strAnim, iFlag);
    }

    // Sound plays only when the ident is empty and at least one clip is assigned.
    if (m_strSoundIdent != "")
    {
      Debug.LogError("EVENT ERROR: Sound ident feature not available");
    }
    else if (m_SoundSelection != null && m_SoundSelection.Length > 0)
    {
      int iSoundSelection = HelperFunctions.GetRandomNumber(0, m_SoundSelection.Length);

      SoundManager.Play(m_SoundSelection[iSoundSelection], m_bLoopSound, m_fVolume);
    }
  }

  public void SetBubbleText(string strText)
  {
    m_strBubbleText = strText;
  }
}
