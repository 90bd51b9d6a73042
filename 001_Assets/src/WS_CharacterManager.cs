/*
 * Looks up scene characters by case-insensitive identifier and builds speech, thought and chat
 * bubbles for them from prefab transforms. Text first goes through the control center's ParseText,
 * then HelperFunctions splits it at a per-bubble letter limit, and the resulting line count picks
 * the prefab, background texture and text line to fill. The finished bubble is handed to the
 * matching CharacterControl, which takes over display and cleanup. The control center is found
 * lazily in Update, so the bubble methods depend on an earlier frame having found it.
 */
using UnityEngine;
using System;

public class WS_CharacterManager : MonoBehaviour {

	private WS_ControlCenter			m_ControlCenter;

	public CharacterControl[] m_CharacterList;

	public Transform[] m_SBubbleAncor = new Transform[3];

	/// <summary>
	/// Letters per line passed to the split helpers for narrow, broad and thought bubbles.
	/// </summary>
	private const int NARROW_LETTER_CNT = 38;
	private const int BROAD_LETTER_CNT = 48;
	private const int THOUGHT_LETTER_CNT = 26;

	public Transform[] m_SpeechBubblesLeft;
	public Transform[] m_SpeechBubblesRight;

	public Transform[] m_ThoughtBubbleLeft;
	public Transform[] m_ThoughtBubbleRight;

	public Transform m_ChatBubbleRight;
	public Transform[] m_ChatBubbleSmileys = new Transform[12];

	public Transform[] m_SpeechBubbleAncorsLeft;
	public Transform[] m_SpeechBubbleAncorsRight;
	public Transform m_ChatBubbleAncorRight;

	public Texture[] m_SpeechBubbleTexturesNarrow;
	public Texture[] m_SpeechBubbleTexturesBroad;
	public Texture m_ChatBubbleTexture;

	void Start () {
	
	}

	// Update is called once per frame
	void Update () {

		// Retries every frame until the control center object exists, then stops searching.
		if (!m_ControlCenter)
		{
			GameObject obj = HelperFunctions.GetControlCenterObj();
			if (obj)
			{
				m_ControlCenter = (WS_ControlCenter)obj.GetComponent("WS_ControlCenter");
			}
		}

	}

	/// <summary>
	/// Keeps scanning after a match, so the last matching character wins; CharacterCtrl stays
	/// unchanged when none matches.
	/// </summary>
	public void GetCharacterControl(string strCharacterIdent, ref CharacterControl CharacterCtrl)
	{
		for (int i=0; i<m_CharacterList.Length; i++)
		{
			if (m_CharacterList[i].m_strCharacterIdent.ToLower() == strCharacterIdent.ToLower())
			{
				CharacterCtrl = m_CharacterList[i];
			}
		}
	}

	public CharacterControl GetCharacterControl(string strCharacterIdent)
	{
		for (int i=0; i<m_CharacterList.Length; i++)
		{
			if (m_CharacterList[i].m_strCharacterIdent.ToLower() == strCharacterIdent.ToLower())
			{
				return m_CharacterList[i];
			}
		}

		return null;
	}

	private float CalculateBubbleDuration(string strText)
	{
		// Reading time of 24 characters per second plus a one-second buffer: a 48-character text
		// stays 3 seconds.
		float fLengthPerSecond = ((float)(strText.Length) / 24);
		return fLengthPerSecond + 1.0f; // plus one sec standing buffer
	}

	public void CreateSpeechBubble(string strCharacterIdent, string strText, bool bLeft, bool bNarrow, bool bPersistent, EventSpeechBubble.Pos PositionAncor)
	{
		string strAdaptedText = m_ControlCenter.ParseText(strText); 
		
		// A bubble is built for every character whose identifier matches, each with its own
		// instance.
		for (int i=0; i<m_CharacterList.Length; i++)
		{
			if (m_CharacterList[i].m_strCharacterIdent.ToLower() == strCharacterIdent.ToLower())
			{
				float fDuration = CalculateBubbleDuration(strAdaptedText);
				Transform SBubble = CreateFittingSBubble(strAdaptedText, bNarrow, bLeft);
				if (SBubble == null)
				{
					Debug.LogError("speechbubble null!");
					return;
				}

				m_CharacterList[i].AddSpeechBubble(SBubble, bPersistent, fDuration, PositionAncor);

			}
		}
	}

	public void CreateThoughtBubble(string strCharacterIdent, string strText, bool bLeft, string strIdent, string strParam, Texture tBubbleIcon)
	{
		string strAdaptedText = m_ControlCenter.ParseText(strText); 

		for (int i=0; i<m_CharacterList.Length; i++)
		{
			if (m_CharacterList[i].m_strCharacterIdent.ToLower() == strCharacterIdent.ToLower())
			{
				Transform TBubble = CreateFittingTBubble(strAdaptedText, bLeft);

				// The line count passed on is computed from the full text, uncapped, while the
				// bubble itself shows at most two lines; a null bubble from CreateFittingTBubble
				// is passed through as is.
				m_CharacterList[i].AddThoughtBubble(TBubble, strIdent, strParam, HelperFunctions.SplitBubbleStringArray(strAdaptedText, THOUGHT_LETTER_CNT).Length, tBubbleIcon);
			}
		}

	}

	public bool DestroyDuelBubble()
	{
		// Duel and chat bubbles always go to the character at index 1 of m_CharacterList.
		return m_CharacterList[1].DestroyDuelBubble();
	}

	public void CreateChatBubble(string strBuddyName, int iSmileyIndex)
	{
		Transform ChatBubble = (Transform)Instantiate(m_ChatBubbleRight, m_ChatBubbleRight.position, m_ChatBubbleRight.rotation);
		ChatBubble.position = m_ChatBubbleAncorRight.position;
		// iSmileyIndex must lie within m_ChatBubbleSmileys; the smiley is parented to the chat
		// bubble instance.
		Transform Smiley = (Transform)Instantiate(m_ChatBubbleSmileys[iSmileyIndex], m_ChatBubbleRight.position, m_ChatBubbleSmileys[iSmileyIndex].rotation);
		Smiley.parent = ChatBubble;
		m_CharacterList[1].AddChatBubble(strBuddyName, ChatBubble, Smiley);
	}

	public void CleanUpBubbles(string strCharacterIdent)
	{
		for (int i=0; i<m_CharacterList.Length; i++)
		{
			if (m_CharacterList[i].m_strCharacterIdent.ToLower() == strCharacterIdent.ToLower())
			{
				m_CharacterList[i].CleanUpBubbles();

			}
		}
	}

	public void CleanUpPersistenBubbles()
	{
		for (int i=0; i<m_CharacterList.Length; i++)
		{
			m_CharacterList[i].CleanUpOnlyPersistentBubbles();
		}
	}

	private Transform CreateFittingTBubble(string strText, bool bLeft)
	{
		string[] strLinesArr = HelperFunctions.SplitBubbleStringArray(strText, THOUGHT_LETTER_CNT);
		int iLineCnt = strLinesArr.Length;

		// Three or more lines are cut to two, so only TextLine1 and TextLine2 get filled; a
		// zero-line text falls to the default case and yields null.
		if (iLineCnt >= 3)
		{
			iLineCnt = 2;
		}

		Transform TBubble = null;

		switch (iLineCnt)
		{
		case 1:
		case 2:
			if (bLeft)
			{
				TBubble = (Transform)Instantiate(m_ThoughtBubbleLeft[0], m_ThoughtBubbleLeft[0].position, m_ThoughtBubbleLeft[0].rotation);
			}
			else
			{
				TBubble = (Transform)Instantiate(m_ThoughtBubbleRight[0], m_ThoughtBubbleRight[0].position, m_ThoughtBubbleRight[0].rotation);
			}
			break;
		default:
			Debug.Log("createfittingtbubble error: iLinecnt: "+iLineCnt);
			return null;
		}

		for (int i=0; i<iLineCnt; i++)
		{
			string strLine = "TextLine" + Convert.ToString(i+1);
			Transform t = TBubble.Find(strLine);
			if (t != null)
			{
				TextMesh text = (TextMesh)t.GetComponent("TextMesh");
				text.text = strLinesArr[i];
				text.renderer.enabled = true;
			}
		}

		return TBubble;
	}

	/// <summary>
	/// strLines holds the whole split text for one TextMesh, while iCnt counts its lines to choose
	/// prefab, texture and text child; narrow bubbles use prefab slot 0, broad ones slot 1.
	/// </summary>
	private Transform CreateFittingSBubble(string strText, bool bNarrow, bool bLeft)
	{
		string strLines = null;
		if (bNarrow)
		{
			strLines = HelperFunctions.SplitBubbleString(strText, NARROW_LETTER_CNT);
		}
		else
		{
			strLines = HelperFunctions.SplitBubbleString(strText, BROAD_LETTER_CNT);
		}

		int iCnt = 0;
		if (bNarrow){
			iCnt = (HelperFunctions.SplitBubbleStringArray(strText, NARROW_LETTER_CNT)).Length;
		}
		else{
			iCnt = (HelperFunctions.SplitBubbleStringArray(strText, BROAD_LETTER_CNT)).Length;
		}

		Transform SpeechBubble = null;
		if (bNarrow)
		{
			if (bLeft)
			{
				SpeechBubble = (Transform)Instantiate(m_SpeechBubblesLeft[0], m_SpeechBubblesLeft[0].position, m_SpeechBubblesLeft[0].rotation);
			}
			else
			{
				SpeechBubble = (Transform)Instantiate(m_SpeechBubblesRight[0], m_SpeechBubblesRight[0].position, m_SpeechBubblesRight[0].rotation);
			}
		}
		else
		{
			if (bLeft)
			{
				SpeechBubble = (Transform)Instantiate(m_SpeechBubblesLeft[1], m_SpeechBubblesLeft[1].position, m_SpeechBubblesLeft[1].rotation);
			}
			else
			{
				SpeechBubble = (Transform)Instantiate(m_SpeechBubblesRight[1], m_SpeechBubblesRight[1].position, m_SpeechBubblesRight[1].rotation);
			}
		}

		if (SpeechBubble == null)
		{
			Debug.LogError("speechbubble null!");
			return null;
		}

		int iLines = 0;
		Texture SPBubbleTexture;

		if (bNarrow)
		{
			// Line counts beyond the texture list are clamped: with 5 narrow textures and 7 lines,
			// iCnt becomes 4, giving texture index 3 and child "TextLine4".
			if (iCnt > m_SpeechBubbleTexturesNarrow.Length)
			{
				iCnt = m_SpeechBubbleTexturesNarrow.Length - 1;
			}

			SPBubbleTexture = m_SpeechBubbleTexturesNarrow[iCnt-1];
			iLines = iCnt;
		}
		else
		{
			// Broad bubbles accept at most 9 lines; 1 to 3 lines share texture 0 and "TextLine0",
			// and more lines step up, so 5 lines use texture 2 and "TextLine2".
			if (iCnt >= 10) 
			{
				Debug.Log("CreateFittingSBubble error: iLineCnt:"+iCnt);
				return null;
			}

			if (iCnt < 4)
			{
				iLines = 0;
			}
			else
			{
				iLines = iCnt - 3;
			}

			SPBubbleTexture = m_SpeechBubbleTexturesBroad[iLines];
		}

		SpeechBubble.renderer.material.mainTexture = SPBubbleTexture;

		// A missing text child only logs an error; the bubble is still returned without text.
		Transform t = SpeechBubble.Find("TextLine"+iLines.ToString());
		if (t != null)
		{
			TextMesh text = (TextMesh)t.GetComponent("TextMesh");
			text.text = strLines;
			text.renderer.enabled = true;
		}
		else{Debug.LogError("Textline not found: "+iLines);	}

		return SpeechBubble;
	}

	public void StoreJacket()
	{
		if (GetCharacterControl("Prof") == null)
		{
			return;
		}
		
		// The color is stored only when the "Prof" character exists and reports a non-null,
		// non-empty jacket color.
		if ((GetCharacterControl("Prof").GetJacketColor() != null) &&
						(GetCharacterControl("Prof").GetJacketColor() != ""))
		{
			m_ControlCenter.m_ProfileHandler.StoreJacketColor(GetCharacterControl("Prof").GetJacketColor());
		}
	}

	public void SetCharactersOccupied()
	{
		for (int i=0; i<m_CharacterList.Length; i++)
		{
			m_CharacterList[i].SetCharacterToOccupied();
		}
	}

	public void SetCharactersIdle()
	{
		for (int i=0; i<m_CharacterList.Length; i++)
		{
			m_CharacterList[i].SetCharacterToIdle();
		}
	}
}
