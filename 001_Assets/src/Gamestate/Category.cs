/*
 * Builds, for one category, parallel lists of game identifiers, display-order numbers and
 * localized titles, plus its icon textures, all filled once in the constructor from the static
 * GameConfigContainer tables. The three lists share indexes, so index i in each refers to the same
 * game. The game count is fixed at construction, while the unlocked count is recomputed from the
 * player profile on every request. Lookups by identifier scan the list from the start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

// containter class for game-related info of each category
public class Category
{
    private const string GAMESLIST = "/Assets/Games/GamesList.xml";
    
    private int m_iGameCnt;
    private int m_iUnlockedIndex;

    public string               m_strCategoryName;			// real category name

    public List<string>         m_strGameIdentsList;		// game identifier

    public List<string>         m_strGameNamesList;		// real game name

    public List<int> m_iGameOrderList;  // num display order

    public Texture[]            m_GameIcon;				// list of picture of each games (returns colored icon image)

    public Texture              m_CategoryIcon;			// category's picture (returns colored icon image)
       
    /// <summary>
    /// GameConfigContainer.Init must already have filled its arrays, because reading identifiers
    /// walks every array slot and reads its identifier.
    /// </summary>
    public Category( string strCatName, Texture[] IconArray, Texture CategoryIcon )
    {
        m_strGameIdentsList = new List<string>();

        m_iGameOrderList = new List<int>();

        m_strGameNamesList = new List<string>();

        m_strCategoryName = strCatName;
        m_GameIcon = IconArray;
        m_CategoryIcon = CategoryIcon;
        
        // Identifiers are read first because the order and title readers loop over
        // m_strGameIdentsList by index.
        ReadGameIdents();
        ReadGameOrder();
        ReadRealNames();

        // The order list has one entry per identifier, so this equals the number of games in the
        // category.
        m_iGameCnt = m_iGameOrderList.Count;
    }

    private void ReadRealNames()
    {
        for (int i = 0; i < m_strGameIdentsList.Count; i++)
        {
            // Titles come from the "title" localization section, keyed by identifier, so slot i
            // matches identifier slot i.
            m_strGameNamesList.Add(HelperFunctions.GetLocalization().GetLocalized("title", m_strGameIdentsList[i]));
        }
    }

    private void ReadGameIdents()
    {
        // An unrecognized category name gives an empty list, and the empty string gives every game
        // from all categories.
        m_strGameIdentsList = GameConfigContainer.ReadGameIdents(m_strCategoryName);
    }

    private void ReadGameOrder()
    {
        for (int i = 0; i < m_strGameIdentsList.Count; ++i)
        {
            // The attribute comes back as a decimal string such as "5"; an unmatched game returns
            // "", which Convert.ToInt32 rejects with a FormatException.
            m_iGameOrderList.Add(Convert.ToInt32(GameConfigContainer.GetAttibute(m_strCategoryName, GetGameIdent(i), "listnumber")));
        }
    }

    /// <summary>
    /// Reaches the profile through the control center object and its profile handler; if any link
    /// is missing it logs and leaves the count at 0.
    /// </summary>
    private void ReadUnlockedGames()
    {
        m_iUnlockedIndex = 0;

        GameObject controlObj = HelperFunctions.GetControlCenterObj();
        WS_ControlCenter ws = null;

        if (controlObj != null)
            ws = (WS_ControlCenter) controlObj.GetComponent("WS_ControlCenter");

        WS_ProfileHandler profile = null;

        if (ws != null)
            profile = ws.m_ProfileHandler;

        if (profile == null)
        {
            Debug.LogError("readunlockedgames error");
            return;
        }

        for (int i = 0; i < m_strGameIdentsList.Count; i++)
        {
            int IsUnlocked = Convert.ToInt32(profile.GetGameData(GetGameIdent(i), "locked"));
            if (IsUnlocked == 1)
                m_iUnlockedIndex++;
        }
    }

    public string               GetGameIdent( int iGameNumber )
    {
        return m_strGameIdentsList[ iGameNumber ];
    }

    public string               GetGameRealName( int iGameNumber )
    {
        return m_strGameNamesList[ iGameNumber ];
    }

    /// <summary>
    /// Returns null when the identifier is not in this category.
    /// </summary>
    public string               GetGameRealName( string strGameIdent )
    {
        for( int i = 0; i < m_strGameIdentsList.Count; ++i )
        {
            if (m_strGameIdentsList[i].Equals(strGameIdent))
                return GetGameRealName(i);
        }
		
        return null;
    }

    /// <summary>
    /// Maps each of the six known category keys to its localized text; any other name is logged and
    /// yields an empty string.
    /// </summary>
    public string               GetCategoryRealName()
    {
        switch(m_strCategoryName)
        {
            case "cat_logic":
                return HelperFunctions.GetLocalization().GetLocalized("cat_logic");
            case "cat_calculations":
                return HelperFunctions.GetLocalization().GetLocalized("cat_calculations");
            case "cat_vision":
                return HelperFunctions.GetLocalization().GetLocalized("cat_vision");
            case "cat_memory":
                return HelperFunctions.GetLocalization().GetLocalized("cat_memory");
            case "cat_daily":
                return HelperFunctions.GetLocalization().GetLocalized("cat_daily");
            case "cat_casual":
                return HelperFunctions.GetLocalization().GetLocalized("cat_casual");
        }

        Debug.Log("category not recognized");
        return "";
    }
	
	public int GetGameDifficulty(string strGameIdent)
	{
		return 0;
	}

    /// <summary>
    /// For example "01_calc_simple_calc" in "cat_calculations" gives the string "35", which becomes
    /// 35.
    /// </summary>
    public int GetGameQuantity(string strGameIdent)
    {
        string attrib = GameConfigContainer.GetAttibute(m_strCategoryName, strGameIdent, "quant");
        return Convert.ToInt32(attrib);
    }
	
    public int                 GetGameCnt()
    {
        return m_iGameCnt;
    }

    /// <summary>
    /// Re-reads the profile on each call, so the result follows the current profile data.
    /// </summary>
    public int GetUnlockedGameCnt()
    {
        ReadUnlockedGames();
        return m_iUnlockedIndex;
    }

    /// <summary>
    /// Returns null and logs when the array or the slot is empty.
    /// </summary>
    public Texture             GetGameIcon( int iGameNumber ) 
    {
        if(    m_GameIcon != null
            && m_GameIcon[ iGameNumber ] != null )
        {
            return m_GameIcon[ iGameNumber ];
        }
        
        Debug.Log("GetGameIcon error: game icons null!");
        return null;
    }

	/// <summary>
	/// Without a break the loop keeps the last matching index; with unique identifiers that is the
	/// only match.
	/// </summary>
	public Texture GetGameIcon(string strGameIdent)
	{
		int iIndex = -1;
		for (int i = 0; i < m_strGameIdentsList.Count; i++)
		{
			if(strGameIdent.Equals(m_strGameIdentsList[i]))
				iIndex = i;
		}
		return GetGameIcon(iIndex);
	}
	
    public Texture             GetCategoryIcon() 
    {
        if( m_CategoryIcon != null )
        {
            return m_CategoryIcon;
        }
        
        Debug.Log("no category icon");
        return null;
    }
}
