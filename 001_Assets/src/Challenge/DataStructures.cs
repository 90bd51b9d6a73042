/*
 * Holds an online challenge's player rank, score and ident, plus a fixed array of five top-entry
 * records that each carry a name, an integer texture field and a score.
 */
using UnityEngine;

public class DataContainerOnlineChallenge
{
	public Top5ScreenData[]		m_T5_Data;
	public int					m_iPlayerRank;
	public int					m_iPlayerScore;
	public int					m_iChallengeIdent;

	public class Top5ScreenData
	{
		public string	  m_strEntryName;
		public int	      m_strTextureName;
		public int        m_iScore;

		public Top5ScreenData()
		{
			m_strEntryName			= "";
			m_strTextureName		= 0;
			m_iScore				= 0;
		}
	}

	public DataContainerOnlineChallenge()
	{
		m_iPlayerRank		= 0;
		m_iPlayerScore		= 0;
		m_iChallengeIdent	= 0;
		// This creates the five slots only. Each element stays null until a caller assigns a
		// Top5ScreenData.
		m_T5_Data			= new Top5ScreenData[5];
	}
	
	public Top5ScreenData[] GetTop5ScreenData()
	{
		// Returns the array itself, not a copy, so a caller's writes to it change this container.
		return m_T5_Data;
	}
}
