/*
 * Walks a workbench tutorial through step indices 0 to 9 and sets up the matching arrow hints for
 * each step. An arrow is shown by enabling its renderer together with its "Number" child. Its
 * position animation is then started, and it is added to the shared fade-in animation.
 * TutorialStep is the entry point: it occupies the characters, moves the index, and hands off to
 * CheckStepAnimations. For the step-6 arrows there is one pair per screen aspect ratio, and only
 * the pair for the current ratio is touched. Exit hides every arrow and resets the index.
 */
using UnityEngine;
using System.Xml.Serialization;

// This script realizes a help display on the workbench screen
public class WSTutorialScript : CBGInterface {

	#region variables

	/// <summary>
	/// Each arrow transform must have a child with this name, because its renderer is shown and
	/// hidden in step with the arrow's own renderer.
	/// </summary>
	private const string NUMBER_OBJECT = "Number";
	/// <summary>
	/// This is the highest index m_iTutorialStep can reach, so there are ten steps in all, numbered
	/// 0 through 9.
	/// </summary>
	private const int TUTORIALSTEPCOUNT = 9;
	
	public WS_ControlCenter m_ControlCenter;
	public Transform m_ArrowStep3;
	public Transform m_ArrowStep4;
	public Transform m_ArrowStep5;
	/// <summary>
	/// Step-6 arrows come in pairs, 01 and 02, with one pair for each of 5:4, 16:9 and 4:3.
	/// GetScreenResolution picks which pair is used.
	/// </summary>
	public Transform m_ArrowStep6_01_5_4;
	public Transform m_ArrowStep6_01_16_9;
	public Transform m_ArrowStep6_01_4_3;
	public Transform m_ArrowStep6_02_5_4;
	public Transform m_ArrowStep6_02_16_9;
	public Transform m_ArrowStep6_02_4_3;
	
	/// <summary>
	/// Each of these position animators belongs to the arrow of the same name, and
	/// CheckStepAnimations starts it whenever that arrow is shown.
	/// </summary>
	public AnimPosition m_ArrowStep3_PositionScript;
	public AnimPosition m_ArrowStep4_PositionScript;
	public AnimPosition m_ArrowStep5_PositionScript;
	public AnimPosition m_ArrowStep6_01_5_4_PositionScript;
	public AnimPosition m_ArrowStep6_01_16_9_PositionScript;
	public AnimPosition m_ArrowStep6_01_4_3_PositionScript;
	public AnimPosition m_ArrowStep6_02_5_4_PositionScript;
	public AnimPosition m_ArrowStep6_02_16_9_PositionScript;
	public AnimPosition m_ArrowStep6_02_4_3_PositionScript;
	/// <summary>
	/// This one fade-in animator is shared by all the arrows. Each arrow is added to it just before
	/// it is restarted.
	/// </summary>
	public AnimFading m_ArrowFadingInScript;
	public AnimFading m_ArrowFadingOutScript;
	
	
	private int m_iTutorialStep;						// 0 is first step, 9 is last step

	#endregion


	#region methods

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}


	// React to button release messages
	public override void ButtonRelease(string strIdent, string strParam) {

	}


	public override void ButtonDown(string strIdent, string strParam) {

	}


	/// <summary>
	/// Hides every arrow variant for every aspect ratio, not just the ones that were shown. Setting
	/// the index to 0 means the next forward step lands on step 1. bRegular is not read.
	/// </summary>
	public override void Exit(bool bRegular) {
		m_ArrowStep3.renderer.enabled = false;
		m_ArrowStep3.Find(NUMBER_OBJECT).renderer.enabled = false;
		
		m_ArrowStep4.renderer.enabled = false;
		m_ArrowStep4.Find(NUMBER_OBJECT).renderer.enabled = false;
		
		m_ArrowStep5.renderer.enabled = false;
		m_ArrowStep5.Find(NUMBER_OBJECT).renderer.enabled = false;

		m_ArrowStep6_01_5_4.renderer.enabled = false;
		m_ArrowStep6_01_5_4.Find(NUMBER_OBJECT).renderer.enabled = false;
		m_ArrowStep6_01_16_9.renderer.enabled = false;
		m_ArrowStep6_01_16_9.Find(NUMBER_OBJECT).renderer.enabled = false;
		m_ArrowStep6_01_4_3.renderer.enabled = false;
		m_ArrowStep6_01_4_3.Find(NUMBER_OBJECT).renderer.enabled = false;

		m_ArrowStep6_02_5_4.renderer.enabled = false;
		m_ArrowStep6_02_5_4.Find(NUMBER_OBJECT).renderer.enabled = false;
		m_ArrowStep6_02_16_9.renderer.enabled = false;
		m_ArrowStep6_02_16_9.Find(NUMBER_OBJECT).renderer.enabled = false;
		m_ArrowStep6_02_4_3.renderer.enabled = false;
		m_ArrowStep6_02_4_3.Find(NUMBER_OBJECT).renderer.enabled = false;
		
		m_iTutorialStep = 0;
	}


	/// <summary>
	/// Moves one step forward or back, clamped to the range 0 to TUTORIALSTEPCOUNT. At a limit the
	/// index stays the same, but CheckStepAnimations still runs. For example, a forward call at
	/// step 9 replays case 9. Characters are set to occupied on every call, including those calls.
	/// </summary>
	public void TutorialStep(bool bForward) {
		// stop all characters
		m_ControlCenter.m_CharacterManager.SetCharactersOccupied();

		if (bForward && m_iTutorialStep < TUTORIALSTEPCOUNT) {
			m_iTutorialStep++;
		} 
		else if (!bForward && m_iTutorialStep > 0) {
			m_iTutorialStep--;
		}
		CheckStepAnimations(m_iTutorialStep, bForward);
  }


	/// <summary>
	/// Each case shows its own arrow and hides the arrows of the neighbouring steps, so the result
	/// is the same from either direction. For example, going back from 4 to 3 hides arrow 4 and
	/// shows arrow 3 again. bForward is not read here.
	/// </summary>
	private void CheckStepAnimations(int iStep, bool bForward) {
		switch(iStep) {
		case 0:	// first step, do noting
			
			break;
			
		case 1:	// intro text, do nothing 
			break;
			
		case 2: 
			m_ArrowStep3.renderer.enabled = false;
			m_ArrowStep3.Find(NUMBER_OBJECT).renderer.enabled = false;
			break;
			
		case 3: 
			m_ArrowStep3.renderer.enabled = true;
			m_ArrowStep3.Find(NUMBER_OBJECT).renderer.enabled = true;
			m_ArrowStep3_PositionScript.StartAnimation();
			// Passing true adds the arrow only to the fade list, not to the fade object array.
			// AnimFading rebuilds that list from the array whenever it is not playing, so the
			// arrow drops out once the fade ends. The arrow is added before StartAnimation so that
			// StartAnimation also gives it the starting transparency.
			m_ArrowFadingInScript.AddAnimObj(m_ArrowStep3, true);
			m_ArrowFadingInScript.StartAnimation();
			
			m_ArrowStep4.renderer.enabled = false;
			m_ArrowStep4.Find(NUMBER_OBJECT).renderer.enabled = false;
			
			break;	
		
		case 4:
			// stop animation of robo
			m_ControlCenter.m_CharacterManager.CleanUpBubbles("Robo");
			m_ArrowStep4.renderer.enabled = true;
			m_ArrowStep4.Find(NUMBER_OBJECT).renderer.enabled = true;
			m_ArrowStep4_PositionScript.StartAnimation();
			m_ArrowFadingInScript.AddAnimObj(m_ArrowStep4, true);
			m_ArrowFadingInScript.StartAnimation();

			m_ArrowStep5.renderer.enabled = false;
			m_ArrowStep5.Find(NUMBER_OBJECT).renderer.enabled = false;

			m_ArrowStep3.renderer.enabled = false;
			m_ArrowStep3.Find(NUMBER_OBJECT).renderer.enabled = false;
			break;

		case 5:
			
			m_ArrowStep4.renderer.enabled = false;
			m_ArrowStep4.Find(NUMBER_OBJECT).renderer.enabled = false;

			m_ArrowStep5.renderer.enabled = true;
			m_ArrowStep5.Find(NUMBER_OBJECT).renderer.enabled = true;
			m_ArrowStep5_PositionScript.StartAnimation();
			m_ArrowFadingInScript.AddAnimObj(m_ArrowStep5, true);
			m_ArrowFadingInScript.StartAnimation();
			break;

		// Steps 6 and 7 only hide things. Hiding the step-6 pair here means stepping back from 7
		// or 8 leaves no step-6 arrow visible.
		case 6:
			// stop animation of robo
			m_ControlCenter.m_CharacterManager.CleanUpBubbles("Robo");
			m_ArrowStep5.renderer.enabled = false;
			m_ArrowStep5.Find(NUMBER_OBJECT).renderer.enabled = false;

			// Any ratio other than 5:4 or 4:3 falls through to the 16:9 arrows.
			if (HelperFunctions.GetScreenResolution() == HelperFunctions.SCREEN_RESOLUTION.SR_5_4) {
				m_ArrowStep6_01_5_4.renderer.enabled = false;
				m_ArrowStep6_01_5_4.Find(NUMBER_OBJECT).renderer.enabled = false;
				m_ArrowStep6_02_5_4.renderer.enabled = false;
				m_ArrowStep6_02_5_4.Find(NUMBER_OBJECT).renderer.enabled = false;
			} else if (HelperFunctions.GetScreenResolution() == HelperFunctions.SCREEN_RESOLUTION.SR_4_3) {
				m_ArrowStep6_01_4_3.renderer.enabled = false;
				m_ArrowStep6_01_4_3.Find(NUMBER_OBJECT).renderer.enabled = false;
				m_ArrowStep6_02_4_3.renderer.enabled = false;
				m_ArrowStep6_02_4_3.Find(NUMBER_OBJECT).renderer.enabled = false;
			} else {
				m_ArrowStep6_01_16_9.renderer.enabled = false;
				m_ArrowStep6_01_16_9.Find(NUMBER_OBJECT).renderer.enabled = false;
				m_ArrowStep6_02_16_9.renderer.enabled = false;
				m_ArrowStep6_02_16_9.Find(NUMBER_OBJECT).renderer.enabled = false;
			}
			break;
			
		case 7:
			if (HelperFunctions.GetScreenResolution() == HelperFunctions.SCREEN_RESOLUTION.SR_5_4) {
				m_ArrowStep6_01_5_4.renderer.enabled = false;
				m_ArrowStep6_01_5_4.Find(NUMBER_OBJECT).renderer.enabled = false;
				m_ArrowStep6_02_5_4.renderer.enabled = false;
				m_ArrowStep6_02_5_4.Find(NUMBER_OBJECT).renderer.enabled = false;
			} else if (HelperFunctions.GetScreenResolution() == HelperFunctions.SCREEN_RESOLUTION.SR_4_3) {
				m_ArrowStep6_01_4_3.renderer.enabled = false;
				m_ArrowStep6_01_4_3.Find(NUMBER_OBJECT).renderer.enabled = false;
				m_ArrowStep6_02_4_3.renderer.enabled = false;
				m_ArrowStep6_02_4_3.Find(NUMBER_OBJECT).renderer.enabled = false;
			} else {
				m_ArrowStep6_01_16_9.renderer.enabled = false;
				m_ArrowStep6_01_16_9.Find(NUMBER_OBJECT).renderer.enabled = false;
				m_ArrowStep6_02_16_9.renderer.enabled = false;
				m_ArrowStep6_02_16_9.Find(NUMBER_OBJECT).renderer.enabled = false;
			}
			break;

		// This is the only step that shows the step-6 arrows. Both arrows of the chosen pair start
		// moving and are added before a single fade-in starts, so they appear together.
		case 8:
			if (HelperFunctions.GetScreenResolution() == HelperFunctions.SCREEN_RESOLUTION.SR_5_4) {
				m_ArrowStep6_01_5_4.renderer.enabled = true;
				m_ArrowStep6_01_5_4.Find(NUMBER_OBJECT).renderer.enabled = true;
				m_ArrowStep6_01_5_4_PositionScript.StartAnimation();
				m_ArrowStep6_02_5_4.renderer.enabled = true;
				m_ArrowStep6_02_5_4.Find(NUMBER_OBJECT).renderer.enabled = true;
				m_ArrowStep6_02_5_4_PositionScript.StartAnimation();
				m_ArrowFadingInScript.AddAnimObj(m_ArrowStep6_01_5_4, true);
				m_ArrowFadingInScript.AddAnimObj(m_ArrowStep6_02_5_4, true);
				m_ArrowFadingInScript.StartAnimation();
			} else if (HelperFunctions.GetScreenResolution() == HelperFunctions.SCREEN_RESOLUTION.SR_4_3) {
				m_ArrowStep6_01_4_3.renderer.enabled = true;
				m_ArrowStep6_01_4_3.Find(NUMBER_OBJECT).renderer.enabled = true;
				m_ArrowStep6_01_4_3_PositionScript.StartAnimation();
				m_ArrowStep6_02_4_3.renderer.enabled = true;
				m_ArrowStep6_02_4_3.Find(NUMBER_OBJECT).renderer.enabled = true;
				m_ArrowStep6_02_4_3_PositionScript.StartAnimation();
				m_ArrowFadingInScript.AddAnimObj(m_ArrowStep6_01_4_3, true);
				m_ArrowFadingInScript.AddAnimObj(m_ArrowStep6_02_4_3, true);
				m_ArrowFadingInScript.StartAnimation();
			} else {
				m_ArrowStep6_01_16_9.renderer.enabled = true;
				m_ArrowStep6_01_16_9.Find(NUMBER_OBJECT).renderer.enabled = true;
				m_ArrowStep6_01_16_9_PositionScript.StartAnimation();
				m_ArrowStep6_02_16_9.renderer.enabled = true;
				m_ArrowStep6_02_16_9.Find(NUMBER_OBJECT).renderer.enabled = true;
				m_ArrowStep6_02_16_9_PositionScript.StartAnimation();
				m_ArrowFadingInScript.AddAnimObj(m_ArrowStep6_01_16_9, true);
				m_ArrowFadingInScript.AddAnimObj(m_ArrowStep6_02_16_9, true);
				m_ArrowFadingInScript.StartAnimation();
			}
			break;

		// The last step hides the step-6 pair again. Arrows 3 to 5 were already hidden by the
		// cases for the steps that followed them.
		case 9:
			if (HelperFunctions.GetScreenResolution() == HelperFunctions.SCREEN_RESOLUTION.SR_5_4) {
				m_ArrowStep6_01_5_4.renderer.enabled = false;
				m_ArrowStep6_01_5_4.Find(NUMBER_OBJECT).renderer.enabled = false;
				m_ArrowStep6_02_5_4.renderer.enabled = false;
				m_ArrowStep6_02_5_4.Find(NUMBER_OBJECT).renderer.enabled = false;
			} else if (HelperFunctions.GetScreenResolution() == HelperFunctions.SCREEN_RESOLUTION.SR_4_3) {
				m_ArrowStep6_01_4_3.renderer.enabled = false;
				m_ArrowStep6_01_4_3.Find(NUMBER_OBJECT).renderer.enabled = false;
				m_ArrowStep6_02_4_3.renderer.enabled = false;
				m_ArrowStep6_02_4_3.Find(NUMBER_OBJECT).renderer.enabled = false;
			} else {
				m_ArrowStep6_01_16_9.renderer.enabled = false;
				m_ArrowStep6_01_16_9.Find(NUMBER_OBJECT).renderer.enabled = false;
				m_ArrowStep6_02_16_9.renderer.enabled = false;
				m_ArrowStep6_02_16_9.Find(NUMBER_OBJECT).renderer.enabled = false;
			}			
			break;
			
		default:
			Debug.Log("CheckStepAnimations error: iStep");
			break;
		}

	}

		#endregion
	
}
