/*
 * Event that swaps the texture on one area of a character, Head by default, for a texture picked
 * at random from its list.
 */
using UnityEngine;


public class EventCharTexChange : EventBase
{
  public string  m_strCharIdent;
  public string  m_strArea              = "Head"; 
  public Texture[] m_Textures;
 
  public override BG_EVENT GetEventType() { return BG_EVENT.EVENT_CHAR_TEXCHANGE; }


  // Use this for initialization
  void Start()
  {
    m_EventType = BG_EVENT.EVENT_CHAR_TEXCHANGE;
  }

  public override void StartEvent()
  {
    int iTexSelection = HelperFunctions.GetRandomNumber(0, m_Textures.Length);


    CharacterControl cc = null;
    m_CharacterManager.GetCharacterControl(m_strCharIdent, ref cc);

    // If no character matches the ident, nothing changes.
    if (cc != null)
      cc.ChangeCharacterTexture(m_strArea, m_Textures[iTexSelection]);
  }
}
