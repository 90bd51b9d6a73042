using UnityEngine;

/// <summary>
/// Picks GAMESTOPLAY distinct daily games out of AVAILABLEGAMECNT, queues them in the games chain,
/// and keeps score and old trophy state per slot.
/// </summary>
public class WS_DailyTest : MonoBehaviour {

	
	private const string WS_RUNTIME_SCRIP = "WS_GamesChainScript";
	private WS_GamesChainScript m_RuntimeScript;

	private const string WS_PROFILE_HANDLER   = "WS_ProfileHandler";
	private const string CAT_DAILY = "cat_daily";
	private Category m_Categories;

	private const int AVAILABLEGAMECNT = 6;
	private const int GAMESTOPLAY = 4;
	private int [] Games = new int[GAMESTOPLAY];
	private int [] Score = new int[GAMESTOPLAY];
	private int [] m_oldTrophies = new int[GAMESTOPLAY];

	public int m_iGameIdent = -1;

	public Texture [] m_GameIcons;
	public Texture m_CatIcon;
	

	bool m_IsInResultScreenMode = false;
	bool m_bDailyTestActive = false;

	int m_PlayerRankWhenTestStarted;

	public void AbortDailyTest(){
		m_bDailyTestActive = false;	
	}

	void CallResultScreen(){
		ResultScreenScript resultScreenScript = null;
		
		GameObject resultScreenRoot = GameObject.Find("ResultScreenRoot");
		
		if(resultScreenRoot != null){
			Transform resultScreenRootTransform = (Transform) resultScreenRoot.GetComponent(typeof (Transform));
			resultScreenScript          = (ResultScreenScript) resultScreenRootTransform.GetComponent("ResultScreenScript");
		}

		// ResultScreenRoot must exist and carry a ResultScreenScript; otherwise resultScreenScript
		// stays null and this call throws.
		resultScreenScript.DisplayDailyTestResults(CreateGameChainResults(), m_PlayerRankWhenTestStarted);
	}

	
	GamesChainResults CreateGameChainResults() {
		
		GamesChainResults result = new GamesChainResults();
	
		for(int i = 0;  i < GAMESTOPLAY; i++) {

			// Games[i] is an index into the daily category and into m_GameIcons, so both must have
			// the same order.
			result.m_GameIdent[i] =  m_Categories.GetGameIdent( Games[i]);
			result.m_GameIcons[i] = m_GameIcons[Games[i]];
			result.m_GameScores[i] = Score[i];
			result.m_oldTrophyStatus[i] = m_oldTrophies[i];
		}
		
		return result;
	}
	
	void Get4RandomGames(){

		if(m_RuntimeScript == null) {

			GameObject gameChainTemp = GameObject.Find(WS_RUNTIME_SCRIP);
			m_RuntimeScript = (WS_GamesChainScript) gameChainTemp.GetComponent(WS_RUNTIME_SCRIP);

		}
		
		m_IsInResultScreenMode = false;
		// The session is cleared first; otherwise games from an earlier test would stay queued
		// ahead of the new ones.
		m_RuntimeScript.ClearSession();

		m_Categories = new Category( CAT_DAILY, m_GameIcons, m_CatIcon);

		for(int i = 0; i < GAMESTOPLAY; i++){
			
			int temp = -1;
			// Redraws until the index is not in an earlier slot. This only ends if GetRandomNumber
			// can return at least GAMESTOPLAY different values.
			do{
				temp = HelperFunctions.GetRandomNumber(0, AVAILABLEGAMECNT);
			}while(!NumberIsUnique(i, temp) );

			// The forced game overwrites slot 0 after the draw. Later slots are checked against
			// Games[0], so the forced game is not picked twice.
			if(m_iGameIdent != -1) {

				if(i == 0) { 
	                  temp = m_iGameIdent;
				}
					
			}

			Games[i] = temp;

			m_RuntimeScript.AddGameToSession(m_Categories.GetGameIdent( Games[i]), CAT_DAILY, m_Categories.GetGameDifficulty( m_Categories.GetGameIdent(Games[i])), m_Categories.GetGameQuantity( m_Categories.GetGameIdent(Games[i]) ) );
		}
	}

	public void SetScore(int iScore){
		if(m_RuntimeScript != null)
		{
			// The slot is the chain's current index. StartSession sets it to -1 and NextGame
			// raises it, so only scores set after a game has started land in 0..3.
			Score[m_RuntimeScript.GetIndex()] = iScore;
		}
	}

	/// <summary>
	/// Returns the sum of all GAMESTOPLAY slots.
	/// </summary>
	public int GetAvgScore(){
		int iSum = 0;
		for(int i = 0; i < Score.Length; i++){
			iSum += Score[i];
		}
		return iSum;
	}
	

	
	public void StartDailyTest(){
		
		// A second start while the test is active moves on to the next game and does not draw new
		// games.
		if(m_bDailyTestActive)
		{
			UnityEngine.Debug.LogError("WARNING: daily test already active, starting next game");
			NextDailyTest();
			return;
		}

		Get4RandomGames();
		GameObject pHandler = GameObject.Find(WS_PROFILE_HANDLER);
		
		WS_ProfileHandler ProfileHandlerScript = null;
		
		if(pHandler != null){
			ProfileHandlerScript = (WS_ProfileHandler) pHandler.GetComponent(WS_PROFILE_HANDLER);
		}
		// Without a profile handler, rank and old trophies keep the values from the previous test.
		if(ProfileHandlerScript)
		{
			m_PlayerRankWhenTestStarted = ProfileHandlerScript.GetRank();

			for(int i = 0; i < GAMESTOPLAY; i++)
			{
				// This must run after Get4RandomGames, because GetGameIdent(i) reads the session
				// list that call filled.
				m_oldTrophies[i] = ProfileHandlerScript.getAchievedGameTrophy(m_RuntimeScript.GetGameIdent(i));
			}
		}


		m_RuntimeScript.StartSession(WS_STATE.WS_DAILY_TEST);
	}

	/// <summary>
	/// In result screen mode this shows the results instead of loading another game.
	/// </summary>
	public void NextDailyTest(){
		if(m_IsInResultScreenMode) {
			CallResultScreen();
		} else
            m_RuntimeScript.NextGame(WS_STATE.WS_DAILY_TEST);

		if (!m_RuntimeScript.IsNextGame()) 
			m_bDailyTestActive = false;
	}

	/*
	 *
	 * Method looks if there is another game to play.
	 * After each game, there is a call to the result screen so it returns
	 * true after each game.
	 * This method is used to determine if the game is finished already.
	 *
	 */
	public bool IsNextGame(){
		
		bool bIsNextGame = m_RuntimeScript.IsNextGame();

		//If there was no other result screen, there is something left to play
		//Result screen itself will be shwon in the next game
		//and results screen will be tested another time with true result
		if(!bIsNextGame)
		{
			if(m_IsInResultScreenMode) { //last result screen is done already
										 //last call is this method and we return false
				m_IsInResultScreenMode = false;
				return false;
			} else { 
				m_IsInResultScreenMode = true;

				return true;
			}
		}

		return bIsNextGame;
	}
	
	/// <summary>
	/// Only slots below compareTill are compared, because those are the ones filled during the
	/// current draw.
	/// </summary>
	private bool NumberIsUnique(int compareTill, int number) {

		for(int i = 0; i < compareTill; i++)
			if(number == Games[i]) return false;

		return true;
	}
}
