using System;
using UnityEngine;

/// <summary>
/// A class that controls the movement through intro and default tutorial sequences.
/// </summary>
public class SequenceScript : CBGInterface 
{
	private const string BACKBUTTON = "BackButton";
	private const string FORWARDBUTTON = "ForwardButton";
	private const string CLOSEBUTTON = "CloseButton";

	private const float TRANSLATION_DISTANCE = 1000f;

	private bool m_bWSTutorial;
	private bool m_bOnlineChallengeIntro;

	private WS_ControlCenter m_ControlCenter;
	private WS_EventMgr m_EventMgr;
	/// <summary>
	/// The <c>ButtonScript</c> component of the "backward" button at the bottom of the screen.
	/// </summary>
	public ButtonScript m_BackButton;
	/// <summary>
	/// The <c>ButtonScript</c> component of the "forward" button at the bottom of the screen.
	/// </summary>
	public ButtonScript m_ForwardButton;
	/// <summary>
	/// The <c>ButtonScript</c> component of the "close" button at the bottom of the screen.
	/// </summary>
	public ButtonScript m_CloseButton;
	/// <summary>
	/// The <c>Transform</c> component of the <c>GameObject</c> hierarchy of the sequence GUI.
	/// </summary>
	public Transform m_Root;
	/// <summary>
	/// An array of textures for the icons on the <c>m_ForwardButton</c> when hovering, pressing it and releasing.
	/// </summary>
	public Texture[] m_TexContinue;
	/// <summary>
	/// An array of textures for the icons on the <c>m_ForwardButton</c> when hovering, pressing it and releasing, when the sequence has ended and the text says "Finish".
	/// </summary>
	public Texture[] m_TexReturn;
	private bool m_bActive;
	/// <summary>
	/// A boolean that stores whether the end of the sequence was reached.
	/// </summary>
	private bool m_bSequenceEnd;
	/// <summary>
	/// A boolean that stores whether a sound was yet played.
	/// </summary>
	private bool m_bEndSoundPlayed;

	// Use this for initialization
	void Start () 
	{
		
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The control center is searched for each frame until found, since it may not exist yet
		// when this GUI starts. ButtonRelease uses both references without checks, so buttons must
		// not fire before this succeeds.
		if(!m_ControlCenter && !m_EventMgr)
		{
			GameObject objControlCenter = GameObject.Find("WS_ControlCenter");
			if(objControlCenter)
			{
				m_ControlCenter = objControlCenter.GetComponent("WS_ControlCenter") as WS_ControlCenter;
				m_EventMgr = m_ControlCenter.m_EventMgr;
			}
		}
	}
	/// <summary>
	/// Handles the button events in this GUI.
	/// </summary>
	/// <param name="strIdent">The identifier of the button.</param>
	/// <param name="strParam">A suggested float value to use as a value.</param>
    public override void ButtonRelease(string strIdent, string strParam) // param might be NULL
    {
		if (strIdent == BACKBUTTON) 
		{
			if(m_bWSTutorial)
			{
				m_ControlCenter.m_TutorialScript.WSTutorialStep(false);
			}
			// A step result of -1 marks the first page and blocks the back button; any other
			// result unblocks it. Going back always leaves the last page, so the forward button
			// returns to its continue look.
			if (m_EventMgr.SequenceStep(false) == -1) m_BackButton.SetBlockTex(true);
			else m_BackButton.SetBlockTex(false);
			m_ForwardButton.ChangeTextureSet(m_TexContinue[0], m_TexContinue[1], m_TexContinue[2]);
			m_ForwardButton.m_strToolTipIdent = "page_counter_tooltip_next";
			m_bSequenceEnd = false;
		}
		else if (strIdent == FORWARDBUTTON) 
		{
			// On the last page the forward button closes the sequence instead of stepping.
			if(m_bSequenceEnd == true)
			{
				ButtonRelease(CLOSEBUTTON, null);
				SoundManager.Play("bg_sfx_10_ui_gamestart");
				m_bEndSoundPlayed = true;
				return;
			}
			else
			{
				if(m_bWSTutorial)
				{
					m_ControlCenter.m_TutorialScript.WSTutorialStep(true);
				}
				// A step result of 1 marks the last page. The forward button becomes the finish
				// button, and the tooltip on screen is replaced with the end text.
				if (m_EventMgr.SequenceStep(true) == 1)
				{
					m_ForwardButton.ChangeTextureSet(m_TexReturn[0], m_TexReturn[1], m_TexReturn[2]);
					m_ForwardButton.m_strToolTipIdent = "tutorial_end_button_tooltip";
					m_ControlCenter.DestroyToolTip();
					m_ControlCenter.ShowToolTip("tutorial_end_button_tooltip", "");
					m_bSequenceEnd = true;
				}
				else
				{
					m_ForwardButton.ChangeTextureSet(m_TexContinue[0], m_TexContinue[1], m_TexContinue[2]);
					m_ForwardButton.m_strToolTipIdent = "page_counter_tooltip_next";
					m_bSequenceEnd = false;
				}
				 
				m_BackButton.SetBlockTex(false);
			}
		}
		else if (strIdent == CLOSEBUTTON) 
		{
			// Guards against a second close. Only ResetSequence and StartChallengeIntro set the
			// flag again.
			if (!m_bActive) return;
			m_bActive = false;

			if(!m_bEndSoundPlayed)
			{
				SoundManager.Play("bg_sfx_07_ui_closewindow");
			}

			// Exactly one leave call runs, chosen by the mode flags. The mode flag is cleared, so
			// the next open takes the mode its setup method sets.
			if(m_bWSTutorial == false && m_bOnlineChallengeIntro == false)
			{
				m_ControlCenter.LeaveSequence();
			}
			else if(m_bWSTutorial == true)
			{
				m_ControlCenter.LeaveWSTutorial();
				m_bWSTutorial = false;
			}
			else if(m_bOnlineChallengeIntro == true)
			{
				m_ControlCenter.LeaveOnlineChallengeIntro();
				m_bOnlineChallengeIntro = false;
			}
		}
	}
	/// <summary>
	/// Is called whenever the button is pressed. Not used, yet.
	/// </summary>
	/// <param name="strIdent">String ident.</param>
	/// <param name="strParam">String param.</param>
	public override void ButtonDown(string strIdent, string strParam)
    {
    }
    /// <summary>
    /// Callback method whenever the sequence scene is left.
    /// </summary>
    /// <param name="bRegular">If set to <c>true</c> the leaving was regular. Otherwise it is set to <c>false</c>.</param>
	public override void Exit(bool bRegular)
	{
		// Moves the root back by the distance the setup methods moved it. Each open must be
		// matched by exactly one Exit, or the GUI drifts from its place.
		m_Root.Translate(TRANSLATION_DISTANCE, 0, 0);
	}
	
	public void StartChallengeIntro()
	{
		m_BackButton.SetBlockTex(true);
		m_bWSTutorial = false;

		m_bActive = true;
		m_bSequenceEnd = false;
		m_bOnlineChallengeIntro = true;
		m_Root.Translate(-TRANSLATION_DISTANCE, 0, 0);
		
		m_ForwardButton.ChangeTextureSet(m_TexContinue[0], m_TexContinue[1], m_TexContinue[2]);
	}
	/// <summary>
	/// A method to give the default tutorial its values and setup.
	/// </summary>
	/// <param name="bWSTutorial">If set to <c>true</c> the method handles the workspace tutorial. Otherwise it handles the default tutorial.</param>
	public void ResetSequence(bool bWSTutorial)
	{
		m_ForwardButton.m_strToolTipIdent = "page_counter_tooltip_next";

		m_BackButton.SetBlockTex(true);
		m_bWSTutorial = bWSTutorial;

		m_bActive = true;
		m_bSequenceEnd = false;
		m_bOnlineChallengeIntro = false;
		m_bEndSoundPlayed = false;
		m_Root.Translate(-TRANSLATION_DISTANCE, 0, 0);
		
		m_ForwardButton.ChangeTextureSet(m_TexContinue[0], m_TexContinue[1], m_TexContinue[2]);
	}
	
	/// <summary>
	/// The tutorial is started for every finished event. The quit menu is unblocked only after
	/// Tutorial_Start, and only when the tutorial does not run before a game.
	/// </summary>
	public override void EventFinished(string strIdent)
	{
		if(strIdent.Equals("Tutorial_Start") && m_ControlCenter.m_bTutorialBeforeGame == false)
		{
			m_ControlCenter.BlockQuitMenu(false);
		}
		m_ControlCenter.m_TutorialScript.StartTutorial(m_ControlCenter.m_TutorialScript.GetTutorialType());
	}
}
