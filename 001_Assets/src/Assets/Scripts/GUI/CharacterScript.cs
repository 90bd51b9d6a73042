using UnityEngine;

/// <summary>
/// A character of the whitespace (Prof, Robo): the component that WS_CharacterManager lists and MouseScript
/// finds as "CharacterControl". Clicks on it and on its thought bubbles (buttons calling back here) go to the
/// control center: a click on the character triggers the scene's event named after it; the duel bubble
/// ("DUELL") accepts the duel; any other bubble ident names the control center method to run, with the
/// bubble's param when it has one.
/// </summary>
public class CharacterScript : CharacterControl
{
	private const string DUEL_BUBBLE = "DUELL";

	public override void ButtonDown(string strIdent, string strCallbackParam)
	{
	}

	public override void ButtonRelease(string strIdent, string strCallbackParam)
	{
		if (strIdent == m_strCharacterIdent)
		{
			m_ControlCenter.TriggerEvent(strIdent);
		}
		else if (strIdent == DUEL_BUBBLE)
		{
			m_ControlCenter.m_OnlineSession.AcceptDuel();
		}
		else if (string.IsNullOrEmpty(strCallbackParam))
		{
			m_ControlCenter.SendMessage(strIdent);
		}
		else
		{
			m_ControlCenter.SendMessage(strIdent, strCallbackParam);
		}
	}

	public override void Exit(bool bRegular)
	{
		CleanUpBubbles();
	}
}
