/*
 * Runs the pre-game screen that shows title, category, icons and a wrapped description, then plays
 * a three-step number countdown before a game starts, with a "waiting for players" panel as an
 * alternative view. The screen is hidden by moving the object TRANSLATE_DISTANCE along x and
 * deactivating m_TransformRoot, and shown by moving it back. Translate is relative, so visibility
 * depends on show and hide steps alternating. StartCountdown sets a three-second timer, Update
 * swaps number textures and plays sounds as it passes 2 and 1 seconds and finishes at zero, and
 * callers poll IsFinished. The "_Mask" texture of the game window material is switched to match
 * whichever panel is visible.
 */
using UnityEngine;

public class GameCountdownScript : CBGInterface // for common countdown
{
    private const string STR_MASK = "_Mask";
    private const string STR_WHITESPACE_GAMEWINDOW = "a_whitespace_gamewindow";
    /// <summary>
    /// Width limit handed to HelperFunctions.SplitStringArray when the description is broken into
    /// lines.
    /// </summary>
    private const int STR_LENGTH = 45;
	public Texture[] NumberTextures ;
	public Transform NumberObj;
	private float m_fStartTime; 
	public AnimFading m_FadingScript;
	public AnimScaling m_ScalingScript;
	/// <summary>
	/// Next NumberTextures slot to show: 1 right after StartCountdown, up to 3 once all three
	/// numbers have appeared.
	/// </summary>
	private int index;
	private bool m_bIsActive;
	private bool m_bFinished;
    /// <summary>
    /// Set once the finished screen has been moved away, so Update hides it only once.
    /// </summary>
    private bool m_bTranslated;

    private const float TRANSLATE_DISTANCE = 100f;

    public TextMesh m_Title;
    public TextMesh m_Category;
    public Transform m_CatIcon;
    public Transform m_GameIcon;
    
    public TextMesh m_Description;
    public TextMesh m_Description2;
    public TextMesh m_Description3;
    public Texture m_AlphaTex ;

    public Transform m_Text1Anchor1;
    public Transform m_Text1Anchor2;
    public Transform m_Text2Anchor1;
    public Transform m_Text2Anchor2;
    
    public GameObject m_TransformRoot ;
    private GameObject m_GameWindow;

	public Transform m_WaitingForPlayers;

	public Transform m_CountdownWindow;
    public TextMesh m_WaitingText;
    public TextMesh m_WaitingHeader;

	private HotseatScript m_HotseatScript;
	private WS_ControlCenter m_ControlCenter;
	private bool m_bWaitingForPlayers;

	private const float COUNTDOWN = 3f;
    
    /// <summary>
    /// Starts off screen; ShowCountdownScreen moves it back by the same distance.
    /// </summary>
    void Start() {
        transform.Translate(TRANSLATE_DISTANCE, 0f, 0f);
    }

	/// <summary>
	/// If the waiting panel is up, the screen is already shown, so only the panels are swapped back
	/// and the mask is reset to the window's own main texture. Otherwise the screen is shown first.
	/// </summary>
	public void StartCountdown()
	{
        if(m_bWaitingForPlayers)
        {
			m_CountdownWindow.parent.localPosition = new Vector3(0f, 0f, -50f);
			m_WaitingForPlayers.parent.localPosition = new Vector3(TRANSLATE_DISTANCE, 0f, -50f); 
			m_GameWindow.renderer.material.SetTexture(STR_MASK, m_GameWindow.renderer.material.mainTexture);  
            m_bWaitingForPlayers = false;
        }
        else
        {
		    ShowCountdownScreen();
        }

        // m_ControlCenter is assigned only in SetDescription, so that call must come before this
        // one.
        m_ControlCenter.BlockQuitMenu(true);
		m_bIsActive = true;
		m_fStartTime = COUNTDOWN;
		
		NumberObj.renderer.material.mainTexture = NumberTextures[0];
		m_FadingScript.StartAnimation();
		m_ScalingScript.StartAnimation();
		// Slot 0 is shown just above, so stepping continues from 1.
		index = 1;
		m_bFinished = false; 
		
		SoundManager.Play("bg_sfx_11_ui_countdown");	
	}

	/// <summary>
	/// Shows the screen and brings the waiting panel forward, moving the countdown panel aside; a
	/// later StartCountdown then reuses the screen that is already shown.
	/// </summary>
	public void WaitingForPlayers()
	{
        m_bWaitingForPlayers = true;
        
		if(m_WaitingHeader != null)
			m_WaitingHeader.text = HelperFunctions.GetLocalization().GetLocalized("waiting_screen_section_name");

        ShowCountdownScreen();

		m_CountdownWindow.parent.localPosition = new Vector3(TRANSLATE_DISTANCE, 0f, -50f);
		m_WaitingForPlayers.parent.localPosition = new Vector3(0f, 0f, -50f); 
		m_GameWindow.renderer.material.SetTexture(STR_MASK, m_WaitingForPlayers.renderer.material.mainTexture);                
        m_WaitingText.text = HelperFunctions.GetLocalization().GetLocalized("waiting_screen_text");
	}

    /// <summary>
    /// The game window is found by name on the first call and cached; Exit and StartCountdown read
    /// it afterwards.
    /// </summary>
    private void ShowCountdownScreen()
    {
        if(m_GameWindow == null)
            m_GameWindow = GameObject.Find(STR_WHITESPACE_GAMEWINDOW);

        transform.Translate(-TRANSLATE_DISTANCE, 0f, 0f);
        m_TransformRoot.SetActiveRecursively(true);
		m_GameWindow.renderer.material.SetTexture(STR_MASK, m_AlphaTex);
    }

	/// <summary>
	/// Clearing m_bIsActive freezes the timer in Update. Resuming does not restart the animations;
	/// the next number step starts them.
	/// </summary>
	public void PauseCountdown(bool bPause)
	{
		m_bIsActive = !bPause;
		
		if (bPause) {
			m_FadingScript.StopAnimation();
			m_ScalingScript.StopAnimation();
		} 
	}

	public override void ButtonRelease(string param, string ident) 
	{

	}

	public override void ButtonDown(string ident, string param) 
	{

	}

    /// <summary>
    /// Setting m_bTranslated stops Update from moving the object a second time after this hide.
    /// </summary>
    public override void Exit(bool bRegular)
    {
		m_CountdownWindow.parent.localPosition = new Vector3(0f, 0f, -50f);
		m_WaitingForPlayers.parent.localPosition = new Vector3(TRANSLATE_DISTANCE, 0f, -50f); 
		m_GameWindow.renderer.material.SetTexture(STR_MASK, m_GameWindow.renderer.material.mainTexture);  
        m_bWaitingForPlayers = false;

		m_TransformRoot.SetActiveRecursively(false);
        transform.Translate(TRANSLATE_DISTANCE, 0f, 0f);
        m_bTranslated = true;
		m_ControlCenter.m_OnlineSession.LeaveOnlineSession(true);
    }

	void Update () 
	{
        // Hides the screen on the frame after CountdownFinished, since that method clears
        // m_bTranslated to arm this step.
        if(m_bFinished && !m_bTranslated)
        {
            m_TransformRoot.SetActiveRecursively(false);
            transform.Translate(TRANSLATE_DISTANCE, 0f, 0f);
            m_bTranslated = true;
        }

        if(!m_bIsActive)
			return; 

		// The timer does not advance while a level is loading.
		if(Application.isLoadingLevel)
			return;
		
		// Worked example: the timer starts at 3.0; below 2 with index 1 it shows slot 1 and index
		// becomes 2; below 1 with index 2 it shows slot 2 and index becomes 3; at 0 or below it
		// finishes. The below-1 test comes first, so one large frame step still shows the numbers
		// in order over the next frames.
		if(m_fStartTime <= 0f)
		{
			CountdownFinished();
			SoundManager.Play("bg_sfx_12_ui_countdownend");
		} 
		else if (m_fStartTime > 0f && m_fStartTime < 1f && index < 3)
		{
			NumberObj.renderer.material.mainTexture = NumberTextures[index];
			m_FadingScript.StartAnimation();
			m_ScalingScript.StartAnimation();
			SoundManager.Play("bg_sfx_11_ui_countdown");
			index++;
		}
		else if(m_fStartTime > 0f && m_fStartTime < 2f && index < 2)
		{
			NumberObj.renderer.material.mainTexture = NumberTextures[index];
			m_FadingScript.StartAnimation();
			m_ScalingScript.StartAnimation();
			SoundManager.Play("bg_sfx_11_ui_countdown");	
			index++;
		}
		
		m_fStartTime -= Time.deltaTime;
	}
	
	/// <summary>
	/// m_bIsActive is cleared so Update calls this only once; during an online session the quit
	/// menu stays blocked.
	/// </summary>
	void CountdownFinished()
	{
        m_bTranslated = false;
		m_bFinished = true;	
		m_bIsActive = false;
		if( m_ControlCenter.GetState() != WS_STATE.WS_ONLINE_SESSION)
            m_ControlCenter.BlockQuitMenu(false);
	}

	/// <summary>
	/// bTranslate lets the caller skip the move-away step; the root is deactivated and the
	/// countdown marked finished in both cases.
	/// </summary>
	public void KillCountdown(bool bTranslate)
	{
        if(bTranslate)
		    transform.Translate(TRANSLATE_DISTANCE, 0, 0);
		m_TransformRoot.SetActiveRecursively(false);
		m_bFinished = true;
		m_bIsActive = false;
	}
	
	public bool IsFinished()
	{
		return m_bFinished;
	}
	
	public void SetCountdownTitle(string strTitle)
	{
		if(m_Title)
			m_Title.text = strTitle;
	}
	
	public void SetCountdownCategory(string strCat)
	{
		if(m_Category)
			m_Category.text = strCat;
	}
	
	public void SetCategoryIcon( Texture tex )	
	{
		if(m_CatIcon)
			m_CatIcon.renderer.material.mainTexture = tex;
	}
	
	public void SetGameIcon( Texture tex ) 
	{
		if(m_GameIcon)
			m_GameIcon.renderer.material.mainTexture = tex;
	}
	
	/// <summary>
	/// The control center is looked up lazily and cached. In hotseat mode the middle line shows the
	/// localized "get ready" text followed by the current player's name. Otherwise the text is
	/// split: one piece goes on the middle line at the first anchor, two pieces use both lines at
	/// the second anchors, and three or more fill all three lines at the first anchors, with pieces
	/// beyond the third not shown.
	/// </summary>
	public void SetDescription (string strText)
	{
		if(m_ControlCenter == null)
		{
			GameObject obj = HelperFunctions.GetControlCenterObj();
			if(obj)
				m_ControlCenter = (WS_ControlCenter)obj.GetComponent("WS_ControlCenter");
		}
        if(m_ControlCenter != null)
        {
            if(m_ControlCenter.GetState() == WS_STATE.WS_HOTSEAT)
			{
			    if(m_HotseatScript == null)
                    m_HotseatScript = (HotseatScript)GameObject.Find("HotseatRoot").GetComponent("HotseatScript");

                string strTemp = HelperFunctions.GetLocalization().GetLocalized("get_ready_02");
                strTemp += " ";
                strTemp += m_HotseatScript.m_strPlayerNames[m_HotseatScript.m_iCurrentPlayer];

				m_Description2.text = strTemp;
				m_Description2.transform.position = m_Text2Anchor1.position ;

			    m_Description.renderer.enabled = false;
			    m_Description2.renderer.enabled = true;
			    m_Description3.renderer.enabled = false;
			 }
            else
            {
                string[] strList = HelperFunctions.SplitStringArray(strText, STR_LENGTH);
                
                if(strList.Length <= 1)
			    {
                    m_Description2.text = strList[0];
                    m_Description2.transform.position = m_Text2Anchor1.position ;

			        m_Description.renderer.enabled = false;
			        m_Description2.renderer.enabled = true;
			        m_Description3.renderer.enabled = false;
			    }
			    else if(strList.Length == 2)
			    {
                    m_Description.transform.position = m_Text1Anchor2.position ;
				    m_Description2.transform.position = m_Text2Anchor2.position ;
			        m_Description.renderer.enabled = true;
			        m_Description2.renderer.enabled = true;
			        m_Description3.renderer.enabled = false;

                    m_Description.text = strList[0];
                    m_Description2.text = strList[1];
			    }
			    else if(strList.Length > 2)
			    {
                    m_Description.transform.position = m_Text1Anchor1.position ;
				    m_Description2.transform.position = m_Text2Anchor1.position ;
			        m_Description.renderer.enabled = true;
			        m_Description2.renderer.enabled = true;
			        m_Description3.renderer.enabled = true;

			        m_Description.text = strList[0];
	                m_Description2.text = strList[1];
                    m_Description3.text = strList[2];
			    }
		    }
        }
		else
		{
			Debug.Log("m_ControlCenter is null");
		}
	}
}
