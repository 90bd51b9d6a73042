/*
 * Finds the game window and its reflection by name in the scene. It puts the new texture on the
 * window as both base and mask, and on the reflection as base. Without an assigned texture, it
 * loads one from Resources inside a language-tag folder. Afterwards it always sends
 * WindowTexChanged with the alpha flag to the control center object.
 */
using UnityEngine;

public class EventWinChange : EventBase
{
  private const string WS_GAME_WINDOW = "a_whitespace_gamewindow";
  private const string WS_GAME_WINDOW_REFL = "Gamewindow_Refl";
  private const string BASE = "_MainTex";
  private const string MASK = "_Mask";
  public Texture m_NewTexture;
  public string m_TexName;
  public bool m_bAlpha;


  // Use this for initialization
	void Start () {
    m_EventType = BG_EVENT.EVENT_WINDOWTEXCHANGE;
	}

  public override void StartEvent()
  {
    GameObject go = GameObject.Find(WS_GAME_WINDOW);
    GameObject refl = GameObject.Find(WS_GAME_WINDOW_REFL);
    
    Texture tex = m_NewTexture;

    // An assigned texture takes priority. For example, language tag X and name Y load the resource
    // path "X/Y".
    if(m_NewTexture == null && m_TexName != "")
    {
      string n = HelperFunctions.GetLanguageTag() + "/" + m_TexName;
      tex = LoadResource(n);
    }


    if(go != null && refl != null)
    {
      go.renderer.material.SetTexture(BASE,tex);
       go.renderer.material.SetTexture(MASK,tex);
      refl.renderer.material.SetTexture(BASE, tex);
    }
    else
    {
      // The control center is notified even when this branch runs.
      Debug.LogError("gamewindow or reflection missing!");
    }

    HelperFunctions.GetControlCenterObj().SendMessage("WindowTexChanged", m_bAlpha);

  }

  public Texture LoadResource(string strRes)
  {
    // Resources.Load returns null when no Texture exists at that path.
    return (Texture)Resources.Load(strRes, typeof(Texture));
  }
  
}
