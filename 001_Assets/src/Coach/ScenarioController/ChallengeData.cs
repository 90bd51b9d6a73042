/*
 * Holds the data for one challenge: a name, From and To strings, an integer type, a difficulty
 * area, and two ArrayLists of games and texts, all read and written through properties. Callers
 * either pass every value to the full constructor or build an empty instance and fill it through
 * the setters.
 */
using System.Collections;
using UnityEngine;

/**
 * A class to save all the game data: challenge script, area, name, time to do and date. 
 */
public class ChallengeData {

	private ArrayList m_Games;
	private ArrayList m_Texts;
	private string m_strChName;
	private string m_strChFrom;
	private string m_strChTo;
	private int    m_iChType;
	private int m_iDifficultyArea;
	
	public ChallengeData(string strChName, string strFrom, string strTo, int iType, int iDA, ArrayList Games, ArrayList Texts)
	{
		try 
		{
			// The lists are kept as the same references the caller passed, so later changes to
			// them show up here, and a null argument stays null.
			m_Games = Games;
			m_Texts = Texts;
			m_strChName = strChName;
			m_strChFrom = strFrom;
			m_strChTo = strTo;
			m_iChType = iType;
			m_iDifficultyArea = iDA;
		}
		catch(System.Exception e) 
		{
			Debug.LogError("ChallengeData - Exception = " + e.InnerException.Message );
		}
	}
	
	/// <summary>
	/// The strings stay null and the integers stay zero until they are set, while both lists start
	/// empty.
	/// </summary>
	public ChallengeData() 
	{
		m_Games = new ArrayList() ;
		m_Texts = new ArrayList();
	}

	public ArrayList Games { 
		get {return m_Games;} 
		set {m_Games = value;}
	}
	public ArrayList Texts { 
		get {return m_Texts;}
		set {m_Texts = value; }
	}
	public string Name {
		get {return m_strChName;} 
		set {m_strChName = value; }
	}
	public string From {
		get {return m_strChFrom;} 
		set {m_strChFrom = value; }
	}
	public string To {
		get {return m_strChTo;} 
		set {m_strChTo = value; }
	}
	public int Type {
		get {return m_iChType;}
		set {m_iChType = value;}
	}
	public int DifficultyArea {
		get {return m_iDifficultyArea;}
		set {m_iDifficultyArea = value;}
	}
}
