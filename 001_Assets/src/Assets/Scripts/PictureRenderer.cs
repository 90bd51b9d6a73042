/*
 * Builds and animates a picture-sequence screen: a row of display icons is revealed one at a time,
 * then faded away and replaced by a row of clickable input buttons drawn from the same category of
 * six pictures. Start groups the 24 button textures into four category lists, and the game logic
 * calls SetDA, RenderInputButtons and RenderDisplay in that order to build a round. Update then
 * drives two timers that reveal the icons and, once all are shown, swap them for the buttons.
 * InputAllowed reports when both timers are off, and ClearDisplay queues every created object on
 * the fade and scale animators for removal.
 */
using UnityEngine;

public class PictureRenderer : MonoBehaviour {
	private const int	MAX_BUTTONS = 5;
	
	/// <summary>
	/// Four blocks of six textures; Start assigns index 6k to 6k+5 to category k.
	/// </summary>
	public Texture[]	m_ButtonPictures = new Texture[24];
	/// <summary>
	/// Indexed as category*6 + picture id, so it needs all 24 entries in the same category order as
	/// m_ButtonPictures.
	/// </summary>
	public Texture[]	m_IconPictures = new Texture[24];
	public Texture[]	m_WindowTextures = new Texture[10];
	public Transform	m_InstanzeButton;
	public Transform	m_Icon; 
	public Transform	m_RootObj; 

	public Transform    m_GameWndForeground;
	public Transform    m_GameWndBackground;
	
	public Transform	m_AncorLeftIcons; 
	public Transform	m_AncorRightIcons; 
	/// <summary>
	/// Horizontal step between neighbouring display icons, the anchor span divided by the current
	/// icon count.
	/// </summary>
	private float		m_fTranslateXIcons; 
	
	public Transform	m_AncorLeftButtons; 
	public Transform	m_AncorRightButtons; 
	/// <summary>
	/// Horizontal step between input buttons, the anchor span divided by MAX_BUTTONS rather than by
	/// the button count.
	/// </summary>
	private float		m_fTranslateXButtons; 
	public vision_picture_sequence m_PictureSeqScript; 
	
	/// <summary>
	/// Length of the sequence passed to RenderDisplay, the upper bound for every display-icon loop.
	/// </summary>
	private int			m_iCurPictureCount; 
	/// <summary>
	/// Index into m_arTextureLists, chosen by ChangeCategory and used by both render methods.
	/// </summary>
	private int			m_iCurrentCategory; 
	/// <summary>
	/// Index of the next icon Update will reveal; reset to 0 after the last icon is shown.
	/// </summary>
	private	int			m_iCurBtnShow; 
	/// <summary>
	/// Icons below this index go to the first fade script and the rest to the second; RenderDisplay
	/// sets it to the full count and ShowSequence lowers it.
	/// </summary>
	private int 		m_iSequenceSeparator;
	
	private bool		m_bDisplayTimerEnabled; 
	private bool		m_bInputTimerEnabled; 
	
	private float		m_fButtonStarting; 
	private float		m_fInputBtnDistance = 2.0f; 
	private float 		m_fDisplayBtnDistance = 2.0f;
	
	/// <summary>
	/// Shared by both timers; it is reset to 0 when control passes from the display timer to the
	/// input timer.
	/// </summary>
	private float		m_fTimeCounter; 
	private const float	m_fDisplayTimer = 0.75f; 
	private const float	m_fInputTimer = 1.5f; 
	
	private Transform[]	m_arDisplayIcons; 
	private Transform[]	m_arInputButtons; 
	
	
	private System.Collections.Generic.List<Texture>[] m_arTextureLists = new System.Collections.Generic.List<Texture>[4]; 
	private System.Collections.Generic.List<Texture>[] m_arIconTextureLists; 
	private System.Collections.Generic.List<Texture> 	m_AnimList = new System.Collections.Generic.List<Texture>(); 
	private System.Collections.Generic.List<Texture> 	m_FruitList = new System.Collections.Generic.List<Texture>();  
	private System.Collections.Generic.List<Texture> 	m_LeafList = new System.Collections.Generic.List<Texture>(); 
	private System.Collections.Generic.List<Texture> 	m_OfficeList = new System.Collections.Generic.List<Texture>(); 
	
	public AnimFading m_FadeOutScript2_Buttons; 
	public AnimFading m_FadeOutScript_Buttons; 
	public AnimScaling m_ScaleOutScript_Buttons; 
	
	public AnimFading m_FadeOutScript_Icons;
	public AnimScaling m_ScaleOutScript_Icons;
	
	public bool	m_bPause; 
	// Use this for initialization
	void Start () {
		// Only Update reads this flag, so pausing freezes both timers without resetting them.
		m_bPause = false; 
		
		m_AnimList.Add(m_ButtonPictures[0]); 
		m_AnimList.Add(m_ButtonPictures[1]); 
		m_AnimList.Add(m_ButtonPictures[2]); 
		m_AnimList.Add(m_ButtonPictures[3]); 
		m_AnimList.Add(m_ButtonPictures[4]); 		
		m_AnimList.Add(m_ButtonPictures[5]); 		
		
		m_FruitList.Add(m_ButtonPictures[6]); 
		m_FruitList.Add(m_ButtonPictures[7]); 
		m_FruitList.Add(m_ButtonPictures[8]);
		m_FruitList.Add(m_ButtonPictures[9]);
		m_FruitList.Add(m_ButtonPictures[10]);
		m_FruitList.Add(m_ButtonPictures[11]);
		
		m_LeafList.Add(m_ButtonPictures[12]);
		m_LeafList.Add(m_ButtonPictures[13]); 
		m_LeafList.Add(m_ButtonPictures[14]);
		m_LeafList.Add(m_ButtonPictures[15]); 
		m_LeafList.Add(m_ButtonPictures[16]);
		m_LeafList.Add(m_ButtonPictures[17]); 
		
		m_OfficeList.Add(m_ButtonPictures[18]);
		m_OfficeList.Add(m_ButtonPictures[19]);
		m_OfficeList.Add(m_ButtonPictures[20]);
		m_OfficeList.Add(m_ButtonPictures[21]);
		m_OfficeList.Add(m_ButtonPictures[22]);
		m_OfficeList.Add(m_ButtonPictures[23]);		
		
		// The category index picked by ChangeCategory selects one of these four lists, and the
		// picture ids passed to the render methods index into it, so ids must lie in 0..5.
		m_arTextureLists[0] = m_AnimList; 
		m_arTextureLists[1] = m_FruitList; 
		m_arTextureLists[2] = m_LeafList; 
		m_arTextureLists[3] = m_OfficeList; 
	}
	
	// check wether input is allowed -> pictures were shown and are not flying around anymore
	public bool InputAllowed()
	{
		if(!m_bInputTimerEnabled && !m_bDisplayTimerEnabled)
			return true; 
		return false; 
	}
	
	// pause animations
	public void Pause()
	{
		m_bPause = true; 
	}
	
	// resume animations
	public void Resume()
	{
		m_bPause = false; 
	}
	
	// set difficulty properties
	public void SetDA(int iDifficultyArea)
	{
		// Values outside 1..5 leave the background texture and the spacing fields unchanged.
		switch (iDifficultyArea) {
			case 1: 
				m_GameWndBackground.renderer.material.SetTexture("_MainTex", m_WindowTextures[0]);
				// need also set the GameWindow alpha mask for properly alphaclipping the display buttons while flying
				m_PictureSeqScript.SetAlphaMask(m_WindowTextures[0]); 
				m_fButtonStarting = 10; 
				m_fInputBtnDistance = 10; 
				m_fDisplayBtnDistance = 10; 
				break; 
			case 2: 
				m_GameWndBackground.renderer.material.SetTexture("_MainTex", m_WindowTextures[1]);
				m_PictureSeqScript.SetAlphaMask(m_WindowTextures[1]); 
				m_fButtonStarting = 15; 
				m_fInputBtnDistance = 10; 
				m_fDisplayBtnDistance = 10; 
				break; 
			case 3: 
				m_GameWndBackground.renderer.material.SetTexture("_MainTex", m_WindowTextures[2]);
				m_PictureSeqScript.SetAlphaMask(m_WindowTextures[2]); 
				m_fButtonStarting = 20; 
				m_fInputBtnDistance = 10; 
				m_fDisplayBtnDistance = 10; 
				break; 
			case 4:
				m_GameWndBackground.renderer.material.SetTexture("_MainTex", m_WindowTextures[2]);
				m_PictureSeqScript.SetAlphaMask(m_WindowTextures[2]); 
				m_fButtonStarting = 20; 
				m_fInputBtnDistance = 10; 
				m_fDisplayBtnDistance = 10; 
				break; 
			case 5: 
				m_GameWndBackground.renderer.material.SetTexture("_MainTex", m_WindowTextures[3]);
				m_PictureSeqScript.SetAlphaMask(m_WindowTextures[3]); 
				m_fButtonStarting = 25; 
				m_fInputBtnDistance = 10; 
				m_fDisplayBtnDistance = 10; 
				break; 
		}
	}
	

	/// <summary>
	/// Loops until the helper returns a category different from the current one, so two rounds in a
	/// row never use the same category.
	/// </summary>
	public void ChangeCategory()
	{
		int tempCategory = m_iCurrentCategory; 
		while(tempCategory == m_iCurrentCategory)
		{
			m_iCurrentCategory = HelperFunctions.GetRandomNumber(0, 4); 
		}
	}
	
	
	// render the input buttons
	public void RenderInputButtons(int[] iPictures)
	{
		// Any buttons from the previous round are destroyed first, so only the current set of
		// buttons exists.
		float fTmp = m_fButtonStarting; 
		// delete existing input buttons
		if(m_arInputButtons == null)
		{
			m_arInputButtons = new Transform[iPictures.Length]; 
		}
		else 
		{
			if(m_arInputButtons.Length>0) for(int i = 0; i < m_arInputButtons.Length; i++)
				Destroy(m_arInputButtons[i].gameObject); 
			m_arInputButtons = new Transform[iPictures.Length]; 
		}
		
		for(int i = 0; i < iPictures.Length; i++)
		{
			// Each button is cloned at the root position and only moved into its row slot in the
			// second loop.
			Transform tmp = (Transform) Instantiate(m_InstanzeButton, m_RootObj.transform.position, m_InstanzeButton.transform.rotation); 
			ButtonScript bScript = null; 
			bScript = (ButtonScript) tmp.GetComponent("ButtonScript"); 
			tmp.transform.parent = m_RootObj.transform; 
			// The picture id goes back through the button callback as a string and is compared
			// with the expected id by the game logic.
			bScript.m_strCallbackParam = iPictures[i].ToString(); 
			bScript.SetButtonIconTex(m_arTextureLists[m_iCurrentCategory][iPictures[i]]);
			// Buttons stay hidden until ShowInputButtons runs after the display sequence.
			bScript.SetVisible(false, false); 
			m_arInputButtons[i] = tmp; 
			fTmp -= m_fInputBtnDistance; 
		}
			
		// Fixed step for up to five buttons. With MAX_BUTTONS = 5, the same spacing applies
		// whether two or five buttons are shown.
		m_fTranslateXButtons = (m_AncorLeftButtons.position.x-m_AncorRightButtons.position.x)/MAX_BUTTONS; 
		// position pictures
		for(int i = 0; i < m_arInputButtons.Length; i++)
		{

			// Centres the row on the root. With 4 buttons the offsets are -1.5, -0.5, 0.5 and 1.5
			// steps; with 3, integer division gives 3/2 = 1, so the offsets are -1, 0 and 1.
			if(m_arInputButtons.Length%2 == 0)
				m_arInputButtons[i].Translate(
					m_fTranslateXButtons* (i - m_arInputButtons.Length/2 + 0.5f), 
					m_AncorLeftButtons.localPosition.y, 
					-1.0f*m_AncorLeftButtons.localPosition.z ); 
			else 
				m_arInputButtons[i].Translate(
					m_fTranslateXButtons* (i - m_arInputButtons.Length/2), 
					m_AncorLeftButtons.localPosition.y, 
					-1.0f *m_AncorLeftButtons.localPosition.z ); 
			
		}
	}
	
	// render the display sequence
	public void RenderDisplay(int[] iPictures)
	{
		m_iCurPictureCount = iPictures.Length; 
		m_iSequenceSeparator = m_iCurPictureCount;
		// Unlike the buttons, the icon step depends on the count: three icons split the anchor
		// span into thirds.
		m_fTranslateXIcons = (m_AncorLeftIcons.position.x-m_AncorRightIcons.position.x)/m_iCurPictureCount; 
		
		float fTmp = m_fButtonStarting; 
		
		// delete existing display buttons
		if(m_arDisplayIcons == null)
		{
			m_arDisplayIcons = new Transform[m_iCurPictureCount]; 
		}
		else 
		{
			if(m_arDisplayIcons.Length>0) for(int i = 0; i < m_arDisplayIcons.Length; i++)
				Destroy(m_arDisplayIcons[i].gameObject); 
			m_arDisplayIcons = new Transform[m_iCurPictureCount]; 
		}
		
		
		// instantiate pictures
		for(int i = 0; i < m_iCurPictureCount; i++)
		{
			// instantiate and position picture
			Transform tmp = (Transform) Instantiate(m_Icon, m_RootObj.transform.position, m_Icon.transform.rotation); 
			tmp.transform.parent = m_RootObj.transform; 
			// Same centring as the input buttons, with the odd case relying on integer division of
			// the count.
			if(m_iCurPictureCount%2 == 0)
				tmp.transform.Translate(
					m_fTranslateXIcons* (i - m_iCurPictureCount/2 + 0.5f), 
					m_AncorLeftIcons.localPosition.y, 
					-1.0f*m_AncorLeftIcons.localPosition.z ); 
			else 
				tmp.transform.Translate(
					m_fTranslateXIcons* (i - m_iCurPictureCount/2), 
					m_AncorLeftIcons.localPosition.y, 
					-1.0f *m_AncorLeftIcons.localPosition.z ); 
			
			// apply texture
			Material instanceMat = (Material) Instantiate(tmp.transform.renderer.material);
			instanceMat.SetTexture("_MainTex", m_arTextureLists[m_iCurrentCategory][iPictures[i]]);

			tmp.transform.renderer.material = instanceMat;
			tmp.transform.renderer.enabled = false; 
			
			m_arDisplayIcons[i] = tmp; 
			
			// iterate the pictures children to provide them with textures 
			Component[] m_MoreChilds = m_arDisplayIcons[i].GetComponentsInChildren(typeof(Transform)); 
			
			foreach(Transform trans in m_MoreChilds)
			{
				if(trans.renderer != null)
				{
					// Child renderers take the icon texture from the flat 24-entry array; for
					// example, category 2 and picture 4 give index 2*6+4 = 16.
					trans.renderer.material.SetTexture("_MainTex", m_IconPictures[m_iCurrentCategory*6+iPictures[i]]); 
					trans.renderer.enabled = false; 
				}
			}
			
			// Icon and children start disabled, and Update reveals them one by one once the
			// display timer is switched on.
			fTmp -= m_fDisplayBtnDistance; 
		}
		// start timer
		m_bDisplayTimerEnabled = true; 
	}
	
	// fade out the input/display pictures (including childrens)
	public void FadeOutSequence()
	{		
		// fade out the first part and move it up, the second part needs to be faded on its own
		for(int i = 0; i < m_iSequenceSeparator; i++)
		{			
			// Only icons below the separator are faded here; the rest are left for ClearDisplay to
			// handle with the second fade script.
			m_FadeOutScript_Icons.AddAnimObj(m_arDisplayIcons[i], true); 
			m_ScaleOutScript_Icons.AddAnimObj(m_arDisplayIcons[i], true); 
		}
		m_FadeOutScript_Icons.StartAnimation(); 
		m_ScaleOutScript_Icons.StartAnimation(); 
	}

	// remove the display buttons
	public void ClearDisplay()
	{
		// fade out the first part and move it up, the second part needs to be faded on its own
		for(int i = 0; i < m_iSequenceSeparator; i++)
		{			
			m_FadeOutScript_Icons.AddAnimObj(m_arDisplayIcons[i], true); 
			m_ScaleOutScript_Icons.AddAnimObj(m_arDisplayIcons[i], true); 
		}
		
		// These are the icons from the separator onward, made half transparent by ShowSequence.
		for(int i = m_iSequenceSeparator; i < m_iCurPictureCount; i++)
		{
			m_FadeOutScript2_Buttons.AddAnimObj(m_arDisplayIcons[i], true); 
			m_ScaleOutScript_Icons.AddAnimObj(m_arDisplayIcons[i], true); 
		}
		
		// also fade out all button 
		for(int i = 0; i < m_arInputButtons.Length; i++)
		{
			m_FadeOutScript_Buttons.AddAnimObj(m_arInputButtons[i], true); 
			m_ScaleOutScript_Buttons.AddAnimObj(m_arInputButtons[i], true); 
		}
		
		// start fading
		m_FadeOutScript_Buttons.StartAnimation(); 
		m_FadeOutScript2_Buttons.StartAnimation(); 
		m_ScaleOutScript_Buttons.StartAnimation(); 
		m_FadeOutScript_Icons.StartAnimation(); 
		m_ScaleOutScript_Icons.StartAnimation(); 
	}
	
	// fade in the input buttons
	public void ShowInputButtons() {
		
		// Requires that RenderInputButtons has run, since it iterates m_arInputButtons directly.
		for (int  i = 0; i < m_arInputButtons.Length; i++)
		{	
			ButtonScript bScript = (ButtonScript) m_arInputButtons[i].GetComponent("ButtonScript"); 
			bScript.SetVisible(true, true); 
			// also start animating
			m_arInputButtons[i].BroadcastMessage("StartAnimation"); 
		}
	}
	
	// show a reference image - might be put into updateloop if used with alpha pics
	public void ShowDisplayButton(int iDisplayButtonNr) {
		
		// Reveals one icon on demand, the same way Update reveals them in sequence.
		m_arDisplayIcons[iDisplayButtonNr].renderer.enabled = true; 
		m_arDisplayIcons[iDisplayButtonNr].BroadcastMessage("StartAnimation"); 
	
		Component[] m_MoreChilds = m_arDisplayIcons[iDisplayButtonNr].GetComponentsInChildren(typeof(Transform)); 
		foreach(Transform trans in m_MoreChilds)
		{
			if(trans.renderer != null)
				trans.renderer.enabled = true; 
		}
	}
	
	/// <summary>
	/// Reveal schedule: icon k appears once the counter exceeds k*0.75 s, so with three icons they
	/// appear on the first frame and after 0.75 s and 1.5 s. Then the counter restarts, and after a
	/// further 1.5 s the icons fade out and the buttons appear.
	/// </summary>
	void Update() {
		if(m_bPause) return;

		// first show the hidden pictures
		if(m_bDisplayTimerEnabled) {
			
			m_fTimeCounter += Time.deltaTime; 
			
			if(m_fTimeCounter > m_iCurBtnShow*m_fDisplayTimer) {
				
				m_arDisplayIcons[m_iCurBtnShow].renderer.enabled = true; 
				
				Component[] m_MoreChilds = m_arDisplayIcons[m_iCurBtnShow].GetComponentsInChildren(typeof(Transform)); 
				foreach(Transform trans in m_MoreChilds) {
					if(trans.renderer != null)
						trans.renderer.enabled = true; 
				}		
				
				m_arDisplayIcons[m_iCurBtnShow].BroadcastMessage("StartAnimation"); 
				
				// After the last icon, control passes to the input timer, and counter and index
				// reset so the next RenderDisplay starts from icon 0.
				if(m_iCurBtnShow == m_arDisplayIcons.Length-1) {
					m_bDisplayTimerEnabled = false; 
					m_bInputTimerEnabled = true; 
					
					m_fTimeCounter = 0; 
					m_iCurBtnShow = 0; 
				}
				else 
					m_iCurBtnShow++; 				
			}
		}
		if(m_bInputTimerEnabled) {
			
			m_fTimeCounter += Time.deltaTime; 
			
			// FadeOutSequence runs before the input timer flag is cleared, so InputAllowed stays
			// false until the buttons are shown.
			if(m_fTimeCounter > m_fInputTimer) {
				
				m_fTimeCounter = 0; 
			
				FadeOutSequence(); 
				ShowInputButtons(); 
				m_bInputTimerEnabled = false; 
			}
		}
	}
	
	
	/// <summary>
	/// Shows the icons from iSequenceStart onward at half opacity. Because it also moves the
	/// separator, ClearDisplay sends these icons to the second fade script.
	/// </summary>
	public void ShowSequence(int iSequenceStart)
	{
		m_iSequenceSeparator = iSequenceStart;
		// show the remaining pictures half transparent
		for(int i = iSequenceStart; i < m_arDisplayIcons.Length; i++)
		{
			m_arDisplayIcons[i].renderer.enabled = true; 
			// The icons are forced to full size here, presumably restoring any scale the scale-out
			// animator changed.
			m_arDisplayIcons[i].localScale = new Vector3(100, 100, 100); 
			
			// use default alpha-value for fading in
			Color tmp = m_arDisplayIcons[i].renderer.material.color; 
			tmp.a = 0.5f; 
			m_arDisplayIcons[i].renderer.material.color = tmp; 
			
			Component[] m_MoreChilds = m_arDisplayIcons[i].GetComponentsInChildren(typeof(Transform)); 
			for(int j = 0; j < m_MoreChilds.Length; j++) {
				Transform trans = (Transform) m_MoreChilds[j]; 
				if(trans.renderer != null)
				{
					trans.renderer.enabled = true; 
					Color tmp2 = m_MoreChilds[j].renderer.material.color; 
					tmp2.a = 0.5f; 
					trans.renderer.material.color = tmp2; 
				}
			}
		}
	}

	// highlight correct button
	public void ShowCorrectButton(int i)
	{
		// The index is a position in the button row, not a picture id.
		ButtonScript bScript = (ButtonScript) m_arInputButtons[i].GetComponent("ButtonScript"); 
		bScript.SetTrueFalseTex(true); 
	}

	// highlight false button
	public void ShowFalseButton(int i)
	{
		ButtonScript bScript = (ButtonScript) m_arInputButtons[i].GetComponent("ButtonScript"); 
		bScript.SetTrueFalseTex(false); 
	}
}
