using System;
using UnityEngine;

/// <summary>
/// Number pad of a calculation game, placed in the game's hierarchy. A digit comes from a numpad
/// button (ButtonScript with callback param "0".."9") or from a number key. After each digit the
/// whole input goes to the game as "NumpadInputHandling"(int); the game blocks the pad when it is
/// the correct result. The answer is wrong ("NumpadTimeOutHandling") when the input has as many
/// digits as the correct result, or when the player types no further digit within the time-out.
/// </summary>
public class NumpadScript : CBGInterface
{
	private const string INPUT_MESSAGE = "NumpadInputHandling";
	private const string TIMEOUT_MESSAGE = "NumpadTimeOutHandling";

	private string m_strInput = "";
	private int m_iCorrectResult;
	private float m_fTimeOut;

	/// <summary>
	/// Seconds left until the input times out, below zero while no input waits
	/// </summary>
	private float m_fTimeLeft = -1.0f;

	private bool[] m_bKeyBlocked = new bool[10];

	/// <summary>
	/// Sets the result of the current task
	/// </summary>
	/// <param name="iResult">Correct result</param>
	/// <param name="iTimeOut">Seconds the player has for the next digit</param>
	public void SetCorrectResult(int iResult, int iTimeOut)
	{
		m_iCorrectResult = iResult;
		m_fTimeOut = iTimeOut;
	}

	/// <summary>
	/// Blocks or unblocks the number keys
	/// </summary>
	/// <param name="bBlock">True to block</param>
	/// <param name="iKey">The digit to (un)block, -1 for all</param>
	public void SetBlock(bool bBlock, int iKey)
	{
		for (int i = 0; i < m_bKeyBlocked.Length; i++)
		{
			if (iKey < 0 || iKey == i)
			{
				m_bKeyBlocked[i] = bBlock;
			}
		}
		if (bBlock && iKey < 0)
		{
			m_fTimeLeft = -1.0f;
		}
	}

	/// <summary>
	/// Clears the input of the last task
	/// </summary>
	public void ResetInput()
	{
		m_strInput = "";
		m_fTimeLeft = -1.0f;
	}

	public override void ButtonDown(string strIdent, string strCallbackParam)
	{
		int iDigit;
		if (int.TryParse(strCallbackParam, out iDigit))
		{
			AddDigit(iDigit);
		}
	}

	public override void ButtonRelease(string strIdent, string strCallbackParam)
	{
	}

	public override void Exit(bool bRegular)
	{
	}

	void OnGUI()
	{
		char c = HelperFunctions.HandelInput(Event.current);
		if (c >= '0' && c <= '9')
		{
			AddDigit(c - '0');
		}
	}

	void Update()
	{
		if (m_fTimeLeft < 0.0f)
		{
			return;
		}
		m_fTimeLeft -= Time.deltaTime;
		if (m_fTimeLeft < 0.0f)
		{
			SendToGame(TIMEOUT_MESSAGE, null);
		}
	}

	private void AddDigit(int iDigit)
	{
		if (m_bKeyBlocked[iDigit])
		{
			return;
		}
		m_strInput += iDigit;
		m_fTimeLeft = m_fTimeOut;
		SendToGame(INPUT_MESSAGE, Convert.ToInt32(m_strInput));

		// the game blocks the pad when the input is correct
		if (!m_bKeyBlocked[iDigit] && m_strInput.Length >= m_iCorrectResult.ToString().Length)
		{
			m_fTimeLeft = -1.0f;
			SendToGame(TIMEOUT_MESSAGE, null);
		}
	}

	/// <summary>
	/// Sends a message to every script of the game's hierarchy
	/// </summary>
	private void SendToGame(string strMessage, object value)
	{
		Transform root = transform;
		while (root.parent != null)
		{
			root = root.parent;
		}
		root.gameObject.BroadcastMessage(strMessage, value);
	}
}
