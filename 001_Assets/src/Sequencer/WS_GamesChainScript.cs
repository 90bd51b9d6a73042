/*
 * Keeps the ordered list of games for one play session and hands them one at a time to
 * WS_GameSetup. The caller clears the session, adds games, and calls StartSession. Each NextGame
 * call advances the index, chooses the difficulty according to the play mode, stores the settings
 * in WS_GameSetup, and asks it to load the game. NextGame calls within one second of the previous
 * advance are ignored, and exceptions are logged rather than passed on.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


/// <summary>
/// Settings for one queued game. m_iDA holds the difficulty passed to WS_GameSetup, and NextGame
/// may overwrite it.
/// </summary>
public class GameStartInfo
{
	public string m_strIdent;
	public string m_strCat;
	public int m_iDA;
	public int m_iQuantity;
	
	public Texture m_GameIcon;
	public Texture m_CatIcon;
	
	public GameStartInfo(string Ident, string cat, int DA, int Quant, Texture GameIcon, Texture CatIcon){
		m_strIdent = Ident;
		m_strCat = cat;
		m_iDA = DA;
		m_iQuantity = Quant;
		m_GameIcon = GameIcon;
		m_CatIcon = CatIcon;
	}
}


public class WS_GamesChainScript : MonoBehaviour {

	
	private const string WS_GAME_SETUP = "WS_GameSetup";
	
	private const string GAME_SETUP_DISPLAY = "GameSetupDisplay";
	
	private const string GAME_SETUP_DISPLAY_ROOT_OBJ = "GamesListLogic";
	
	private const string CAT_LOGIC = "cat_logic";
	private const string CAT_MEMORY = "cat_memory";
	private const string CAT_CALC = "cat_calculations";
	private const string CAT_VISION = "cat_vision";
	private const string CAT_DAILY = "cat_daily";
	
	
	private WS_GameSetup m_GameSetupScript;
	private GameSetupDisplay m_GameSetupDisplayScript;
	
	public WS_ProfileHandler m_ProfileHandler;

	/// <summary>
	/// Difficulty per hotseat player, indexed by m_iPlayerNum. ClearSession resets all four entries
	/// to 2.
	/// </summary>
	public int[] m_iPlayerDAs = new int[4];
	public int m_iPlayerNum = 0;
	
	private List<GameStartInfo> GamesToPlay = new List<GameStartInfo>();
	
	/// <summary>
	/// Time before which NextGame does nothing. Each successful advance sets it one second ahead.
	/// </summary>
	private float timeOffset = 0;
	
	/// <summary>
	/// Index of the game currently played. StartSession sets it to -1, so the first NextGame moves
	/// it to 0.
	/// </summary>
	private int m_GameIndex = 0;
	
	public void ClearSession(){
		GamesToPlay.Clear();

		m_iPlayerNum = 0;
		for(int iPlayer = 0; iPlayer < 4; iPlayer++)
			m_iPlayerDAs[iPlayer] = 2;
	}
	
	public void AddGameToSession(string strIdent, string cat, int DA , int Quant){
		try{
			if(m_GameSetupDisplayScript == null){
				m_GameSetupDisplayScript = (GameSetupDisplay) GameObject.Find(GAME_SETUP_DISPLAY_ROOT_OBJ).GetComponent(GAME_SETUP_DISPLAY);
			}
			
			
			
			int iCategory = 0;
			
			// Unknown category strings fall back to index 0.
			if(cat.Equals(CAT_LOGIC)){
				iCategory = 0;
			} else if(cat.Equals(CAT_MEMORY)){
				iCategory = 1;
			} else if(cat.Equals(CAT_CALC)){
				iCategory = 2;
			} else if(cat.Equals(CAT_VISION)){
				iCategory = 3;
			} else if(cat.Equals(CAT_DAILY)){
				iCategory = 4;
			}
			
			
			
			// Icons are looked up once, when the game is queued. If any lookup throws, the
			// exception is logged and the game is not added.
			Texture GameIcon = m_GameSetupDisplayScript.m_Categories[iCategory].GetGameIcon(strIdent);
			Texture CatIcon = m_GameSetupDisplayScript.m_Categories[iCategory].GetCategoryIcon();
			
			
			GameStartInfo info = new GameStartInfo(strIdent, cat, DA, Quant, GameIcon, CatIcon);
			
			GamesToPlay.Add(info);
			
		}catch(Exception ex){
			Debug.LogError(ex);
		}
	}
	
	public int GetIndex(){
		return m_GameIndex;
	}
	
	public void StartSession(WS_STATE state){
		
		try{
			if(GamesToPlay.Count == 0)
				return;
			
			// The first NextGame call below increments the index to 0 before reading the list.
			m_GameIndex = -1;
			
			if(m_GameSetupScript == null){
				m_GameSetupScript = (WS_GameSetup) GameObject.Find(WS_GAME_SETUP).GetComponent(WS_GAME_SETUP);	
			}
			NextGame(state);
			
		}catch(Exception ex){
			Debug.LogError(ex);
		}
		
	}
	
	
	public bool NextGame(WS_STATE state) {
		
		try{
			// Calls that arrive before timeOffset return false without advancing.
			if(timeOffset < Time.time){
				m_GameIndex++;
				if(m_GameIndex >= GamesToPlay.Count){
					return false;
				}
			
				GameStartInfo info = GamesToPlay[m_GameIndex];
			
				timeOffset = Time.time + 1;
			
				// Outside online challenges and hotseat, the difficulty comes from the profile.
				// Online challenges keep the value given when the game was queued.
				if(state != WS_STATE.WS_ONLINE_CHALLENGE && state != WS_STATE.WS_HOTSEAT)
					info.m_iDA = m_ProfileHandler.GetDifficultyArea(info.m_strIdent);
			
			
				// Hotseat uses the current player's own difficulty instead.
				if(state == WS_STATE.WS_HOTSEAT)
					info.m_iDA = m_iPlayerDAs[m_iPlayerNum];
				
				m_GameSetupScript.StoreGameSettings(info.m_strCat, info.m_strIdent, info.m_iDA, info.m_iQuantity, info.m_GameIcon, info.m_CatIcon);
				m_GameSetupScript.LoadGame(info.m_strIdent);
				
				return true;
			}
		}catch(Exception ex){
			Debug.LogError(ex);
		}	
		return false;	
	}
	
	public bool IsNextGame() {
		// True while a game follows the current one. For example, with 4 games, index 2 gives true
		// and index 3 gives false.
		return m_GameIndex + 1 < GamesToPlay.Count;
	}
	
	public string GetGameIdent(int index){
		GameStartInfo info = GamesToPlay[index];
		return info.m_strIdent;
	}
	
	public int GetNumTasks(int index){
		return GamesToPlay[index].m_iQuantity;
	}
	
	public string GetCatString(int index)
	{
		return GamesToPlay[index].m_strCat;
	}
}
