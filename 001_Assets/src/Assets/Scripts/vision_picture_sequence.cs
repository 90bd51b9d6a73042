/*
 * Runs one round of a picture-memory game: it builds a row of distinct input pictures and a
 * display sequence drawn from them, hands both to PictureRenderer, and then checks button presses
 * against the sequence in order. NextChallenge builds a round, Update starts the round timer once
 * the renderer allows input, and OnInputPicture ends the round through ChallengeCompleted on the
 * first wrong press or after the last correct one.
 */
using UnityEngine;

public class vision_picture_sequence : GameLogicBase {
	
	public PictureRenderer	m_PicRenderScript; 
	/// <summary>
	/// Expected picture ids in the order the player must press them.
	/// </summary>
	private int[]			m_iDisplayPictures; 
	/// <summary>
	/// Picture ids on the input buttons, left to right, all distinct.
	/// </summary>
	private int[]			m_iInputPictures; 
	/// <summary>
	/// Position within m_iDisplayPictures of the next expected press.
	/// </summary>
	private int				m_iCurrentPicture; 
	private bool			m_bInputAllowed; 

	/// <summary>
	/// Pool of input picture ids not yet placed in the display sequence; each placement removes
	/// one.
	/// </summary>
	System.Collections.Generic.List<int> m_UsedInputPictures;
	
	/// <summary>
	/// Ensures the timer is started only once per round; NextChallenge clears it.
	/// </summary>
	private bool			m_bTimerStartedLocal;

	// Update is called once per frame
	void Update () {
		// Waits until the renderer has finished revealing and fading the sequence before the timer
		// fades in and starts.
		if(m_bTimerStartedLocal == false && m_PicRenderScript.InputAllowed() == true && m_TimerScript != null)
		{			
			m_bTimerStartedLocal = true;
			m_TimerScript.FadeTimerIn();
			StartTimer();
		}
	}
	
	// dont do anything
	public override void PrepareGame() {
	}
	
	// start game
	public override void StartGame() {
		// The default timer start is turned off, leaving Update to start the timer when input
		// becomes possible.
		m_bTimerDefaultStartUp = false; 
		NextChallenge( ); 
	}
	
	// pause
	public override void Pause(){
		m_PicRenderScript.Pause(); 
	}
	
	// resume
	public override void Resume(){
		m_PicRenderScript.Resume(); 
	}

	// end current challenge
	public override void CleanupChallenge(float fProgress){
		m_PicRenderScript.ClearDisplay(); 
	}
	
	public override void ButtonRelease(string strIdent, string strCallbackParam)
	{
		
	}
	
	/// <summary>
	/// A button's callback parameter is its picture id as a string.
	/// </summary>
	public override void ButtonDown(string strIdent, string strCallbackParam){
		OnInputPicture(strCallbackParam); 
	}


	// handle input
	public void OnInputPicture(string strParam) {

		// check wether to prevent Index out of Range -> maybe animation not finished yet
		if(m_iCurrentPicture >= m_iDisplayPictures.Length) { 
			// Fires if a press arrives after the index has run past the sequence.
			Debug.LogError("picture index out of range: " + m_iCurrentPicture); 
			return; 
		}
		
		// Both checks are needed: the renderer's flag blocks presses during the animation, and the
		// local flag blocks presses after the round has ended.
		if( m_PicRenderScript.InputAllowed() && m_bInputAllowed) {
			// chose correct picture - prove if display sequence is complete				
			if(strParam == m_iDisplayPictures[m_iCurrentPicture].ToString()) {
				// show correct image on the display sequence - possibly show correct images in alpha anim
				m_PicRenderScript.ShowDisplayButton(m_iCurrentPicture); 
				// proceed to next picture or indicate that all pictures were input correctly
				if(m_iCurrentPicture + 1 == m_iDisplayPictures.Length) {
					// Index and flag are reset before ChallengeCompleted, so no further press
					// counts for this round.
					m_iCurrentPicture = 0; 
					m_bInputAllowed = false; 
					ChallengeCompleted(true, true); 
				}
				else 
					m_iCurrentPicture++; 
			}
			// chose false picture
			else {
				// convert current pressed picture back to int
				int	iCurrentPressedPicture = System.Convert.ToInt32(strParam); 

				// get index of the pressed button and of the expected button within m_iInputPictures
				int iIndexOfFalse = 0; 
				// Both indices default to 0 if an id is not found in the button row.
				int iIndexOfCorrect = 0; 
				for(int i = 0; i < m_iInputPictures.Length; i++) {
					if(m_iInputPictures[i] == iCurrentPressedPicture) {
						iIndexOfFalse = i; 
					}
					if(m_iInputPictures[i] == m_iDisplayPictures[m_iCurrentPicture]) {
						iIndexOfCorrect = i; 
					}
				}

				// show false and true images in input sequence - will be alpha anm
				m_PicRenderScript.ShowFalseButton(iIndexOfFalse);
				m_PicRenderScript.ShowCorrectButton(iIndexOfCorrect);
				// Reveals the part of the sequence from the missed position onward, so the player
				// can see what was expected.
				m_PicRenderScript.ShowSequence(m_iCurrentPicture); 
				m_iCurrentPicture = 0; 
				m_bInputAllowed = false; 
				ChallengeCompleted(false, true); 
			}
		}
	}
	
	
	
	/// <summary>
	/// Draws iInputButtonCount different ids from 0..5 without replacement, so the count must not
	/// exceed 6.
	/// </summary>
	private void CreateInputButtons(int iInputButtonCount){
		System.Collections.Generic.List<int>	tmpList = new System.Collections.Generic.List<int>(); 
		for(int i = 0; i < 6; i++)
			tmpList.Add(i); 
		
		m_UsedInputPictures = new System.Collections.Generic.List<int>(); 
		m_iInputPictures = new int[iInputButtonCount]; 
		for(int i = 0; i < iInputButtonCount; i++)
		{
			int iRand = HelperFunctions.GetRandomNumber(0, tmpList.Count); 
			int iTmp = tmpList[iRand];
			tmpList.RemoveAt(iRand); 

			m_iInputPictures[i] = iTmp;
			m_UsedInputPictures.Add(iTmp); 
		}
	}
	
	/// <summary>
	/// Fills the sequence in order: triples first, then doubles, each only if the remaining slots
	/// can hold all of them; then single pictures until the sequence is full or the pool is empty;
	/// finally a shuffle. For example, length 5, one double and four input pictures: 2 slots hold
	/// one picture, and 3 more distinct pictures fill the rest.
	/// </summary>
	private void CreateDisplayButtons(ref int iIndex, int iTwiceCount, int iThirdCount)
	{
		if(iThirdCount > 0 && m_iDisplayPictures.Length-iIndex >= iThirdCount*3)
			for(int i = 0; i < iThirdCount; i++) {
				FillWithRepeatingPicture(3, ref iIndex); 
			}
		
		if(iTwiceCount > 0 && m_iDisplayPictures.Length-iIndex >= iTwiceCount*2)
			for(int i = 0; i < iTwiceCount; i++) {
				FillWithRepeatingPicture(2, ref iIndex); 
		}
		
		int iCount = 0; 
		while (iIndex < m_iDisplayPictures.Length && m_UsedInputPictures.Count>0) {
			int iRand = HelperFunctions.GetRandomNumber(0, m_UsedInputPictures.Count); 
			m_iDisplayPictures[iIndex] = m_UsedInputPictures[iRand]; 
			m_UsedInputPictures.RemoveAt(iRand); 
			iIndex++; iCount++; 
		}
		HelperFunctions.ShuffleArray(ref m_iDisplayPictures); 
	}
	
	private void FillWithRepeatingPicture(int iRepeatingPictureCount, ref int iIndex )
	{
		int iRand = HelperFunctions.GetRandomNumber(0, m_UsedInputPictures.Count); 
		// If too few slots remain, nothing is written and the chosen picture stays in the pool.
		if(iRepeatingPictureCount > 0 && iRepeatingPictureCount <= (m_iDisplayPictures.Length-iIndex) )
		{
			for(int i = 0; i < iRepeatingPictureCount; i++)
			{
				m_iDisplayPictures[iIndex] = m_UsedInputPictures[iRand]; iIndex++; 
			}
			// Each picture is used only once, either as a repeated group or as a single.
			m_UsedInputPictures.RemoveAt(iRand); 
		}
	}
	
	
	
	// starts challenge -> buttons are made up,
	public override void NextChallenge(){
		// randomize category
		m_PicRenderScript.ChangeCategory(); 
		
		m_bTimerStartedLocal = false;
		
		// divide counting
		int iDoubleCount = System.Convert.ToInt32(HelperFunctions.GetGameplayParam(m_strGameIdent, m_iDifficulty, "double_count")); 
		int iTripleCount = System.Convert.ToInt32(HelperFunctions.GetGameplayParam(m_strGameIdent, m_iDifficulty, "triple_count")); 
		int iDisplaySequenceLength = System.Convert.ToInt32(HelperFunctions.GetGameplayParam(m_strGameIdent, m_iDifficulty, "disp_seq_length")); 
		int iButtonSequenceLength = System.Convert.ToInt32(HelperFunctions.GetGameplayParam(m_strGameIdent, m_iDifficulty, "btn_seq_length")); 

		// Capped at 6 because each category holds only six pictures.
		if(iDisplaySequenceLength > 6)
			iDisplaySequenceLength = 6; 
		if(iButtonSequenceLength > 6)
			iButtonSequenceLength = 6; 
		
		CreateInputButtons(iButtonSequenceLength); 
		
		m_iDisplayPictures = new int[iDisplaySequenceLength]; 
		int iCurrentDisplayIndex = 0; 
		// The number of doubles and triples actually used is picked at random for each round.
		int iRandDouble = HelperFunctions.GetRandomNumber(0, iDoubleCount+1); 
		int iRandThird = HelperFunctions.GetRandomNumber(0, iTripleCount+1); 
		

		switch(m_iDifficulty)
		{
		
		case 1:  
			// Difficulty 1 replaces the parameters read above with three buttons and a display
			// that is a shuffled copy of them, so each button appears exactly once.
			CreateInputButtons(3);
			m_iDisplayPictures = new int[3]; 
				
			System.Array.Copy(m_iInputPictures, m_iDisplayPictures, m_iInputPictures.Length); 
			HelperFunctions.ShuffleArray(ref m_iDisplayPictures);

			break; 
		case 2: 
			CreateDisplayButtons(ref iCurrentDisplayIndex, iRandDouble, 0); 
			break; 
		case 3: 
			CreateDisplayButtons(ref iCurrentDisplayIndex, iRandDouble, 0); 
			break; 
		case 4: 
			CreateDisplayButtons(ref iCurrentDisplayIndex, iRandDouble, iRandThird); 
			break; 
		case 5: 
			CreateDisplayButtons(ref iCurrentDisplayIndex, iRandDouble, 0); 
			break; 
			
		}
		
		// set correct texture for picture 
		m_PicRenderScript.SetDA(m_iDifficulty); 
		// render buttons
		m_PicRenderScript.RenderInputButtons(m_iInputPictures); 
		// create the display sequence
		m_PicRenderScript.RenderDisplay(m_iDisplayPictures); 
		
		// Input only counts after the renderer's timers have also finished.
		m_bInputAllowed = true; 
	}
	
	/// <summary>
	/// Shows the rest of the sequence from the current position, the same way a wrong press does.
	/// </summary>
	public override void ShowAnswers()
	{
		m_PicRenderScript.ShowSequence(m_iCurrentPicture); 
	}
}
