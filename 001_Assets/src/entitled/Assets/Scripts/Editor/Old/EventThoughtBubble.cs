/*
 * Creates a thought bubble with localized text, the callback ident and parameter, and an icon.
 * This happens only for a character ident of prof or robo, case ignored; any other ident creates
 * nothing.
 */
using System;
using UnityEngine;


public class EventThoughtBubble : EventBase
{
	public string m_strCharIdent;
  public string m_strBubbleLocaIdent;
  public string m_strCallbackIdent;
  public string m_strCallbackParam;
  public Texture m_TBubbleIcon			     = null;



	// Use this for initialization
	void Start () 
  {
    m_EventType = BG_EVENT.EVENT_TBUBBLE;    
	}

  public override void StartEvent()
  {
    CharacterControl cc = null;
    m_CharacterManager.GetCharacterControl(m_strCharIdent, ref cc);

    if (m_strCharIdent.ToLower() == "prof")
    {
      // The fourth argument is true for prof and false for robo.
      m_CharacterManager.CreateThoughtBubble(m_strCharIdent, HelperFunctions.GetLocalization().GetLocalized(m_strBubbleLocaIdent), true, m_strCallbackIdent, m_strCallbackParam, m_TBubbleIcon);
    }
    else if (m_strCharIdent.ToLower() == "robo")
    {
      m_CharacterManager.CreateThoughtBubble(m_strCharIdent, HelperFunctions.GetLocalization().GetLocalized(m_strBubbleLocaIdent), false, m_strCallbackIdent, m_strCallbackParam, m_TBubbleIcon);
    }
  }
}
