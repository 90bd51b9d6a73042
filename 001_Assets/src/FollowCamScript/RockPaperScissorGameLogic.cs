/*
 * Runs a rock-paper-scissors reaction challenge: each round draws a weighted win condition, shows
 * one or two hand icons and judges the player's rock, paper or scissors button against them.
 * NextChallenge reads nine weights for the current game ident and difficulty, picks
 * m_iWinCondition from -1 to 7, then calls SetDisplayIcons, SetWinConditionText and FadeInScene.
 * ButtonDown scores one press through CheckResult, which clears isActive so later presses are
 * ignored until the next round. Item ids 1, 2 and 3 stand for rock, paper and scissors, and
 * CompareItems settles every pairing; ShowAnswers reuses the same rules through
 * GetCorrectButtonIndex.
 */
using System;
using UnityEngine;

public class RockPaperScissorGameLogic : GameLogicBase
{
	/// <summary>
	/// The values -1, 0 and 1 ask the player to lose to, draw with or beat the single icon. The
	/// values 2 to 5 ask the player to beat the winner, beat the loser, lose to the winner or lose
	/// to the loser of two icons. The values 6 and 7 ask for a hand that beats neither icon or
	/// loses to neither.
	/// </summary>
	int m_iWinCondition;

	int m_iSymbolCount;

	int m_iIcon1ID;

	int m_iIcon2ID;

	/// <summary>
	/// Icons of the previous round, so the next draw can avoid repeating them; -2 never matches a
	/// real id.
	/// </summary>
	int m_iOldIconID1;

	int m_iOldIconID2;

	/// <summary>
	/// Zero-based index of the button pressed wrongly, or -1 when the answer was right or no answer
	/// has been given yet.
	/// </summary>
	int m_iFalseCorrectButtonIndex;

	/// <summary>
	/// Weights in the order lose, draw, win, win_winner, win_loser, lose_winner, lose_loser,
	/// lose_all, win_all; index i maps to win condition i - 1.
	/// </summary>
	int[] m_iChances = new int[9];

	bool isActive;

	public Texture mat1;

	public Texture mat2;

	public Texture mat3;

	public Texture[] mat_left;

	public Texture[] mat_right;

	public GameObject m_plane2;

	public GameObject m_plane1;

	public GameObject m_plane2_refl;

	public GameObject m_plane1_refl;

	public TextMesh m_txtAnnounceWinCondition;

	public Font m_DefaultFont;

	public AnimScaling m_ButtonScaleIn;

	public AnimScaling m_ButtonScaleOut;

	public AnimFading m_ButtonFadeIn;

	public AnimFading m_ButtonFadeOut;

	public AnimScaling m_TextScaleIn;

	public AnimScaling m_TextScaleOut;

	public AnimRotation m_LeftHandRotation;

	public AnimPosition m_HandLeftMoveIn;

	public AnimPosition m_HandLeftMoveInRefl;

	public AnimPosition m_HandLeftMoveOut;

	public AnimPosition m_HandLeftMoveOutRefl;

	public AnimRotation m_RightHandRotation;

	public AnimPosition m_HandRightMoveIn;

	public AnimPosition m_HandrightMoveInRefl;

	public AnimPosition m_HandrightMoveOut;

 	public AnimPosition m_HandRightMoveOutRefl;

	public ButtonScript[] m_ButtonScripts;
	
	private void Update ()
	{
		
	}
	
	public override void PrepareGame ()
	{	
	}
	
	public override void StartGame ()
	{
		m_iIcon2ID = 0;
		m_iIcon1ID = 0;
		m_iOldIconID2 = -2;
		m_iOldIconID1 = -2;
		// start the opening animation
		
		NextChallenge ();
	}
	
	public override void Pause ()
	{
	}
	
	public override void Resume ()
	{
	}
	
	public override void NextChallenge ()
	{
		// Only the first three button scripts are reset, one per hand.
		for (int n = 0; n < 3; n++) {
			m_ButtonScripts [n].SetNormalTex ();
		}
		
		isActive = true;
		
		m_iChances [0] = Convert.ToInt32 (HelperFunctions.GetGameplayParam (m_strGameIdent, m_iDifficulty, "lose"));
		
		m_iChances [1] = Convert.ToInt32 (HelperFunctions.GetGameplayParam (m_strGameIdent, m_iDifficulty, "draw"));
		
		m_iChances [2] = Convert.ToInt32 (HelperFunctions.GetGameplayParam (m_strGameIdent, m_iDifficulty, "win"));
		
		m_iChances [3] = Convert.ToInt32 (HelperFunctions.GetGameplayParam (m_strGameIdent, m_iDifficulty, "win_winner"));
		
		m_iChances [4] = Convert.ToInt32 (HelperFunctions.GetGameplayParam (m_strGameIdent, m_iDifficulty, "win_loser"));
		
		m_iChances [5] = Convert.ToInt32 (HelperFunctions.GetGameplayParam (m_strGameIdent, m_iDifficulty, "lose_winner"));
		
		m_iChances [6] = Convert.ToInt32 (HelperFunctions.GetGameplayParam (m_strGameIdent, m_iDifficulty, "lose_loser"));
		
		m_iChances [7] = Convert.ToInt32 (HelperFunctions.GetGameplayParam (m_strGameIdent, m_iDifficulty, "lose_all"));
		
		m_iChances [8] = Convert.ToInt32 (HelperFunctions.GetGameplayParam (m_strGameIdent, m_iDifficulty, "win_all"));
	
		int num1 = 0;

		for (int n = 0; n < m_iChances.Length; n++) {
			num1 += m_iChances [n];
		}

		// Weighted draw: ran is compared against running sums, and the first index whose sum
		// reaches it is chosen. With weights 2, 1 and 3 and the rest zero, a ran of 3 stops at
		// index 1 (sum 3), giving win condition 0.
		int ran = HelperFunctions.GetRandomNumber (0, num1) + 1;

		num1 = 0;
		
		for (int i = 0; i < m_iChances.Length; i++) {
			
			num1 += m_iChances [i];

			if (num1 >= ran) {
				
				m_iWinCondition = (i - 1);
				break;
			}
		}
		
		m_iSymbolCount = 1;
		
		// Conditions 2 to 7 compare against two icons, so a second icon is drawn.
		if (m_iWinCondition > 1) {
			m_iSymbolCount = 2;
		}
		
		m_iFalseCorrectButtonIndex = -1;
		
		SetDisplayIcons ();
		
		SetWinConditionText ();

		FadeInScene ();
	}

	/// <summary>
	/// HandleUserInput
	/// </summary>
	/// <param name="ident"><c>ident</c>.</param>
	/// <param name="strArg"><c>strArg</c>.</param>
	public override void ButtonDown (string ident, string strArg)
	{
		if (isActive) {
			
			// Button strings map to item ids 1, 2 and 3; any other string is ignored and leaves
			// the round active.
			if (strArg.Equals ("rock")) {
				
				ChallengeCompleted (CheckResult (1), true);
				
			} else if (strArg.Equals ("paper")) {
				
				ChallengeCompleted (CheckResult (2), true);
				
			} else if (strArg.Equals ("scissors")) {
				
				ChallengeCompleted (CheckResult (3), true);
				
			}
		}
	}

	public override void ButtonRelease (string strIdent, string strCallback)
	{	
	}

	/// <summary>
	/// CheckResults
	/// </summary>
	/// <returns>true or false</returns>
	bool CheckResult (int buttonState)
	{	
		// Every branch calls MyChallengeCompleted, so the round closes on the first recognised
		// press, whether it was right or wrong.
		bool isCorrect = false;

		int result = CompareItems (m_iIcon1ID, m_iIcon2ID);
		
		int iMyWin;
		int iMyLose;
		
		// In two-icon rounds the ids differ, so result is never 0 and iMyWin is the icon that
		// beats the other. For example, icons 1 and 3 give CompareItems -2, wrapped to 1, so rock
		// (1) is the winner.
		if (result > 0) {
			
			iMyWin = m_iIcon1ID;
			iMyLose = m_iIcon2ID;
			
		} else {
			
			iMyWin = m_iIcon2ID;
			iMyLose = m_iIcon1ID;
		}

		switch (m_iWinCondition) {
			
		case 2:
		
			if (CompareItems (buttonState, iMyWin) == 1) {
				
				MyChallengeCompleted (true);
				isCorrect = true;
				
			} else {
				
				m_iFalseCorrectButtonIndex = buttonState - 1;
				
				MyChallengeCompleted (false);
				isCorrect = false;
			}
			
			break;
			
		case 3:
		
			if (CompareItems (buttonState, iMyLose) == 1) {
				
				MyChallengeCompleted (true);
				isCorrect = true;
				
			} else {
				
				m_iFalseCorrectButtonIndex = buttonState - 1;
				
				MyChallengeCompleted (false);
				isCorrect = false;
			}
			
			break;
			
		case 4:
		
			if (CompareItems (buttonState, iMyWin) == -1) {
				
				MyChallengeCompleted (true);
				isCorrect = true;
				
			} else {
				
				m_iFalseCorrectButtonIndex = buttonState - 1;
				
				MyChallengeCompleted (false);
				isCorrect = false;
			}
			
			break;

		case 5:
		
			if (CompareItems (buttonState, iMyLose) == -1) {
				
				MyChallengeCompleted (true);
				isCorrect = true;
				
			} else {
				
				m_iFalseCorrectButtonIndex = buttonState - 1;
				
				MyChallengeCompleted (false);
				isCorrect = false;
			}
			
			break;
			
		case 6:
		
			if (CompareItems (buttonState, m_iIcon1ID) != 1 && CompareItems (buttonState, m_iIcon2ID) != 1) {
				
				MyChallengeCompleted (true);
				isCorrect = true;
				
			} else {
				
				m_iFalseCorrectButtonIndex = buttonState - 1;
				
				MyChallengeCompleted (false);
				isCorrect = false;
			}

			
			break;
			
		case 7:
		
			if (CompareItems (buttonState, m_iIcon1ID) != -1 && CompareItems (buttonState, m_iIcon2ID) != -1) {
				
				MyChallengeCompleted (true);
				isCorrect = true;
				
			} else {
				
				m_iFalseCorrectButtonIndex = buttonState - 1;
				
				MyChallengeCompleted (false);
				isCorrect = false;
			}
			
			break;
			
		// Conditions -1, 0 and 1 need CompareItems(button, icon1) to equal the condition itself:
		// with a rock icon and condition 1, only paper (2 - 1 = 1) succeeds.
		default:
		
			if (CompareItems (buttonState, m_iIcon1ID) == m_iWinCondition) {
				
				MyChallengeCompleted (true);
				isCorrect = true;
				
			} else {
				
				m_iFalseCorrectButtonIndex = buttonState - 1;
				
				MyChallengeCompleted (false);
				isCorrect = false;
			}
			
			break;
		}
		
		return isCorrect;
		
	}
	
	int GetCorrectButtonIndex ()
	{
		int result = CompareItems (m_iIcon1ID, m_iIcon2ID);
		
		int iMyWin = 0;
		int iMyLose = 0;
		int correctButtonIndex = 0;
		
		if (result > 0) {
			
			iMyWin = m_iIcon1ID;
			iMyLose = m_iIcon2ID;
			
		} else {
			
			iMyWin = m_iIcon2ID;
			iMyLose = m_iIcon1ID;
		}
		
		switch (m_iWinCondition) {
			
		case 2:

			// Checks all three buttons and keeps the last match; if none matches, the index stays
			// 0.
			for (int i = 1; i < 4; i++) {
				
				if (CompareItems (i, iMyWin) == 1) {
					
					correctButtonIndex = i - 1;
				}
			}
			
			break;
			
		case 3:
		
			for (int i = 1; i < 4; i++) {
				
				if (CompareItems (i, iMyLose) == 1) {
					
					correctButtonIndex = i - 1;
				}
			}
			
			break;
			
		case 4:
		
			for (int i = 1; i < 4; i++) {
				
				if (CompareItems (i, iMyWin) == -1) {
					
					correctButtonIndex = i - 1;
				}
			}
			
			break;
			
		case 5:
		
			for (int i = 1; i < 4; i++) {
				
				if (CompareItems (i, iMyLose) == -1) {
					
					correctButtonIndex = i - 1;
				}
			}
			
			break;
			
		case 6:
		
			for (int i = 1; i < 4; i++) {
				
				if (CompareItems (i, m_iIcon1ID) != 1 && CompareItems (i, m_iIcon2ID) != 1) {
					
					correctButtonIndex = i - 1;
				}
			}
			
			break;
			
		case 7:
		
			for (int i = 1; i < 4; i++) {
				
				if (CompareItems (i, m_iIcon1ID) != -1 && CompareItems (i, m_iIcon2ID) != -1) {
					
					correctButtonIndex = i - 1;
				}
			}
			
			break;
			
		default:
		
			// Here the loop stops at the first match, unlike the two-icon cases.
			for (int i = 1; i < 4; i++) {
				
				if (CompareItems (i, m_iIcon1ID) == m_iWinCondition) {
					
					correctButtonIndex = i - 1;
					break;
				}
			}
			
			break;
		}
		
		return correctButtonIndex;
	}

	void MyChallengeCompleted (bool flag)
	{
		// flag is ignored; the only effect is to stop ButtonDown from accepting further presses.
		isActive = false;
	}
	
	int CompareItems (int LHS, int RHS)
	{
		// Difference of the ids, folded into -1, 0 or 1, where 1 means LHS beats RHS. Paper minus
		// rock is 1, rock minus scissors is -2 and is wrapped to 1, and scissors minus rock is 2
		// and is wrapped to -1.
		int i = LHS - RHS;
		
		if (i == -2) {
			
			i = 1;
			
		} else if (i == 2) {
			
			i = -1;
		}
		
		return i;
	}
	
	void SetWinConditionText ()
	{
		// Japanese text swaps both the font and the renderer material, because a TextMesh draws
		// with its material's font texture.
		if (m_strLanguage == "JAP") {
			
			m_txtAnnounceWinCondition.font = HelperFunctions.GetJapFont ();
			m_txtAnnounceWinCondition.renderer.material = HelperFunctions.GetJapFont ().material;
		}
		
		switch (m_iWinCondition) {
			
		case -1:
		
			m_txtAnnounceWinCondition.text = HelperFunctions.GetLocalization ().GetLocalized ("lose", m_strGameIdent);
			
			break;
			
		case 0:
		
			m_txtAnnounceWinCondition.text = HelperFunctions.GetLocalization ().GetLocalized ("draw", m_strGameIdent);
			
			break;
			
		case 1:
		
			m_txtAnnounceWinCondition.text = HelperFunctions.GetLocalization ().GetLocalized ("win", m_strGameIdent);
			
			break;
			
		case 2:
		
			m_txtAnnounceWinCondition.text = HelperFunctions.GetLocalization ().GetLocalized ("win_win", m_strGameIdent);
			
			break;
			
		case 3:
		
			m_txtAnnounceWinCondition.text = HelperFunctions.GetLocalization ().GetLocalized ("win_lose", m_strGameIdent);
			
			break;
			
		case 4:
		
			m_txtAnnounceWinCondition.text = HelperFunctions.GetLocalization ().GetLocalized ("lose_win", m_strGameIdent);
			
			break;
			
		case 5:
		
			m_txtAnnounceWinCondition.text = HelperFunctions.GetLocalization ().GetLocalized ("lose_lose", m_strGameIdent);
			
			break;
			
		case 6:
		
			m_txtAnnounceWinCondition.text = HelperFunctions.GetLocalization ().GetLocalized ("no_win", m_strGameIdent);
			
			break;
			
		case 7:
		
			m_txtAnnounceWinCondition.text = HelperFunctions.GetLocalization ().GetLocalized ("no_lose", m_strGameIdent);
			
			break;
			
		}
	}
	
	void SetDisplayIcons ()
	{
		// Redraws until the id differs from the first icon of the last round; the + 1 shifts the
		// random value to an item id.
		do {
			
			m_iIcon1ID = HelperFunctions.GetRandomNumber (0, 3) + 1;
			
		} while (m_iIcon1ID == m_iOldIconID1);
		
		AssignIcon (m_iIcon1ID, m_plane1, -1);
		AssignIcon (m_iIcon1ID, m_plane1_refl, -1);
		
		// assign second item only if needed
		if (m_iSymbolCount == 2) {
			
			// The second icon must differ from the first, so two-icon rounds never show a draw
			// between the icons, and it must also differ from the second icon of the last round.
			do {
				
				m_iIcon2ID = HelperFunctions.GetRandomNumber (0, 3) + 1;
				
			} while (m_iIcon1ID == m_iIcon2ID || m_iIcon2ID == m_iOldIconID2);
			
			AssignIcon (m_iIcon2ID, m_plane2, 1);
			AssignIcon (m_iIcon2ID, m_plane2_refl, 1);
			
			m_plane2.renderer.enabled = true;
			m_plane2_refl.renderer.enabled = true;
			
		} else {									// only one item will be displayed
			
			// One-icon rounds hide the second plane and its reflection; m_iIcon2ID keeps its old
			// value and is still stored as m_iOldIconID2 below.
			m_plane2.renderer.enabled = false;
			m_plane2_refl.renderer.enabled = false;
		}
		
		m_iOldIconID1 = m_iIcon1ID;
		m_iOldIconID2 = m_iIcon2ID;
	}

	public void FadeInScene ()
	{
		//fade-in all the components
		m_ButtonScaleIn.StartAnimation ();
		
		m_ButtonFadeIn.StartAnimation ();
		
		m_LeftHandRotation.StartAnimation ();
		
		m_HandLeftMoveIn.StartAnimation ();
		
		m_HandLeftMoveInRefl.StartAnimation ();
		
		m_RightHandRotation.StartAnimation ();
		
		m_HandRightMoveIn.StartAnimation ();
		
		m_HandrightMoveInRefl.StartAnimation ();
		
		m_TextScaleIn.StartAnimation ();
	}

	public	void FadeOutScene ()
	{
		m_ButtonScaleOut.StartAnimation ();
		m_ButtonFadeOut.StartAnimation ();
		m_HandrightMoveOut.StartAnimation ();
		m_HandRightMoveOutRefl.StartAnimation ();
		
		m_HandLeftMoveOut.StartAnimation ();
		m_HandLeftMoveOutRefl.StartAnimation ();
		m_TextScaleOut.StartAnimation ();
	}

	/// <summary>
	/// fTime is not used; cleanup only plays the fade-out animations.
	/// </summary>
	public override void CleanupChallenge (float fTime)
	{
		FadeOutScene ();		//-anim scale and fade out
	}
	
	/// <summary>
	/// Hand -1 takes its texture from mat_left and hand 1 from mat_right, indexed by the id minus
	/// one, so each array needs at least three entries; hand 0 uses mat1 to mat3. Ids or hands
	/// outside these values leave the texture unchanged.
	/// </summary>
	void AssignIcon (int iconID, GameObject obj, int hand)
	{
		
		switch (iconID) {
		case 1:
			
			switch (hand) {
			case -1:
				obj.transform.renderer.material.mainTexture = mat_left [iconID - 1];
				break;
				
			case 0:
				obj.transform.renderer.material.mainTexture = mat1;
				break;
			
			case 1:
				obj.transform.renderer.material.mainTexture = mat_right [iconID - 1];
				break;
			}
			break;
			
		case 2:
		
			switch (hand) {
			case -1:
				obj.transform.renderer.material.mainTexture = mat_left [iconID - 1];
				break;
				
			case 0:
				obj.transform.renderer.material.mainTexture = mat2;
				break;
			
			case 1:
				obj.transform.renderer.material.mainTexture = mat_right [iconID - 1];
				break;
			}
			break;
			
		case 3:
		
			switch (hand) {
			case -1:
				obj.transform.renderer.material.mainTexture = mat_left [iconID - 1];
				break;
			
			case 0:
				obj.transform.renderer.material.mainTexture = mat3;
				break;
			
			case 1:
				obj.transform.renderer.material.mainTexture = mat_right [iconID - 1];
				break;
			}
			break;
			
		}
	}

	public override void ShowAnswers ()
	{
		int correctButtonIndex = GetCorrectButtonIndex ();
		
		// Marks the right button as true and, if a wrong button was pressed this round, marks that
		// one as false.
		m_ButtonScripts [correctButtonIndex].SetTrueFalseTex (true);
		
		if (m_iFalseCorrectButtonIndex >= 0) {
			m_ButtonScripts [m_iFalseCorrectButtonIndex].SetTrueFalseTex (false);
		}
		
	}
}
