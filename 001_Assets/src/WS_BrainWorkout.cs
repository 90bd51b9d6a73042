/*
 * Runs a four-game brain workout: it picks one game from each of four categories, queues them in
 * the WS_GamesChainScript session, and collects per-game scores for a result screen.
 * StartBrainWorkout builds the session through Get4RandomGames, records each game's trophy status
 * and then starts the session. Callers alternate IsNextGame and NextBrainWorkout, and the
 * m_IsInResultScreenMode flag adds one extra step after the last game so NextBrainWorkout shows
 * the results instead of another game. Scores arrive through SetScore and feed both the results
 * and the best/worst category queries.
 */
using UnityEngine;
using System;

public class WS_BrainWorkout : MonoBehaviour {

	/// <summary>
	/// Per slot, the index of the chosen game within that slot's category; paired with iCategories
	/// for every ident and icon lookup.
	/// </summary>
	private int[] iGames = new int[4];
	/// <summary>
	/// Slot-to-category map, filled with 0..3 and passed to ShuffleArray in Get4RandomGames, so
	/// slot i draws from category iCategories[i].
	/// </summary>
	private int[] iCategories = new int[4];
	/// <summary>
	/// Scores indexed by session position, written by SetScore at the runtime script's current
	/// index.
	/// </summary>
	private int[] Score = new int[4];

	private const string WS_PROFILE_HANDLER = "WS_ProfileHandler";

	private const string WS_RUNTIME_SCRIP = "WS_GamesChainScript";

	private WS_GamesChainScript m_RuntimeScript = null;

	private WS_ProfileHandler m_ProfileHandler = null;

	private GameSetupDisplay m_GameSetupDisplay = null;

	private bool m_IsInResultScreenMode = false;

	/// <summary>
	/// Trophy status of each session game, captured before the session starts and passed to the
	/// results as m_oldTrophyStatus.
	/// </summary>
	int[] m_oldTrophies = new int[4];
	void Start () {

	}

	void Update () {
	
	}

	private void CallResultScreen()
	{
		ResultScreenScript s = null;
		GameObject ResultObj = GameObject.Find("ResultScreenRoot");
		if (ResultObj != null)
		{
			Transform ResultTransform = (Transform)ResultObj.GetComponent("Transform");
			s = (ResultScreenScript)ResultTransform.GetComponent("ResultScreenScript");
		}
		s.DisplayBrainWorkoutResults(CreateGameChainResults());
	}

	/// <summary>
	/// Slot order equals the order games were added to the session, so Score[i] and
	/// m_oldTrophies[i] line up with game i.
	/// </summary>
	private GamesChainResults CreateGameChainResults()
	{
		GamesChainResults Results = new GamesChainResults();
		for (int i=0; i<4; i++)
		{
			Results.m_GameIdent[i] = m_GameSetupDisplay.m_Categories[iCategories[i]].GetGameIdent(iGames[i]);
			Results.m_GameIcons[i] = m_GameSetupDisplay.m_Categories[iCategories[i]].GetGameIcon(iGames[i]);
			Results.m_GameScores[i] = Score[i];
			Results.m_oldTrophyStatus[i] = m_oldTrophies[i];
		}

		return Results;
	}

	private void Get4RandomGames()
	{
		// Scene references are looked up on the first call and cached for later workouts.
		if (m_RuntimeScript == null)
		{
			m_RuntimeScript = (WS_GamesChainScript)GameObject.Find(WS_RUNTIME_SCRIP).GetComponent(WS_RUNTIME_SCRIP);
		}
		if (m_ProfileHandler == null)
		{
			m_ProfileHandler = (WS_ProfileHandler)(GameObject.Find(WS_PROFILE_HANDLER).GetComponent(WS_PROFILE_HANDLER));
		}

		if (m_GameSetupDisplay == null)
		{
			m_GameSetupDisplay = (GameSetupDisplay)GameObject.Find("GamesListLogic").GetComponent("GameSetupDisplay");
		}

		// Clearing the flag makes a new workout take the normal next-game path.
		m_IsInResultScreenMode = false;
		m_RuntimeScript.ClearSession();
		for (int i=0; i<4; i++)
		{
			iCategories[i] = i;
		}
		HelperFunctions.ShuffleArray(ref iCategories);
		for (int i=0; i<4; i++)
		{
			// Draws repeat, with no retry limit, until the profile's "locked" value for the drawn
			// game is anything other than "0".
			do
			{
				iGames[i] = HelperFunctions.GetRandomNumber(0, 6);

				string strTest = m_GameSetupDisplay.m_Categories[iCategories[i]].GetGameIdent(iGames[i]);
				string strRes = m_ProfileHandler.GetGameData(strTest, "locked");
				if (strRes.Equals("0") == true)
				{
					continue;
				}
				break;
			} while (true);
		}

		// Adding games in slot order fixes the session index that GetGameIdent, GetIndex and the
		// results rely on.
		for (int i=0; i<4; i++)
		{
			string strGame = m_GameSetupDisplay.m_Categories[iCategories[i]].GetGameIdent(iGames[i]);
			string strCat = m_GameSetupDisplay.m_Categories[iCategories[i]].m_strCategoryName;
			int iCnt = (int)(m_GameSetupDisplay.m_Categories[iCategories[i]].GetGameQuantity(m_GameSetupDisplay.m_Categories[iCategories[i]].GetGameIdent(iGames[i])));
			int iLevel = (int)(m_GameSetupDisplay.m_Categories[iCategories[i]].GetGameDifficulty(m_GameSetupDisplay.m_Categories[iCategories[i]].GetGameIdent(iGames[i])));
			m_RuntimeScript.AddGameToSession(strGame, strCat, iLevel, iCnt);
		}
	}

	public void StartBrainWorkout()
	{
		Get4RandomGames();
		GameObject obj = GameObject.Find(WS_PROFILE_HANDLER);

		WS_ProfileHandler m_profileHandler = null;
		if (obj != null)
		{
			m_profileHandler = (WS_ProfileHandler) obj.GetComponent(WS_PROFILE_HANDLER);
		}
		if (m_profileHandler)
		{
			// Must follow Get4RandomGames, since GetGameIdent(i) reads the session just built, and
			// must precede StartSession so the statuses are from before any game is played.
			for (int i = 0; i < 4; i++) {
				m_oldTrophies[i] = m_profileHandler.getAchievedGameTrophy (m_RuntimeScript.GetGameIdent (i));
			}
		}

		m_RuntimeScript.StartSession(WS_STATE.WS_BRAIN_WORKOUT);
	}

	public void NextBrainWorkout()
	{
		Debug.Log("NextBrainWorkout with IsInResultScreenMode = "+m_IsInResultScreenMode.ToString());
		if (m_IsInResultScreenMode == true)
		{
			CallResultScreen();
		}
		else
		{
			m_RuntimeScript.NextGame(WS_STATE.WS_BRAIN_WORKOUT);
		}
	}

	public bool IsNextGame()
	{
		bool bRes = m_RuntimeScript.IsNextGame();
		Debug.Log("Is Next Game = "+bRes.ToString());

		// When the chain is exhausted this toggles: the first call enters result mode and returns
		// true so one more NextBrainWorkout shows the results; the following call leaves result
		// mode and returns false.
		if (bRes == false)
		{
			if (m_IsInResultScreenMode == true)
			{
				m_IsInResultScreenMode = false;
				return false;
			}
			else
			{
				m_IsInResultScreenMode = true;
				return true;
			}
		}

		return bRes;
	}

	public void SetScore(int iScore)
	{
		if (m_RuntimeScript != null)
		{
			Score[m_RuntimeScript.GetIndex()] = iScore;
		}
	}

	public string GetBestCat()
	{
		// Strict comparison keeps the earliest slot on ties, and slot 0 is returned when no score
		// exceeds 0; scores 3, 7, 7, 2 give index 1.
		int iBestScore = 0;
		int iBestIndex = 0;
		for (int i=0; i<4; i++)
		{
			if (Score[i] > iBestScore)
			{
				iBestScore = Score[i];
				iBestIndex = i;
			}
		}

		if (m_RuntimeScript != null){
			return m_RuntimeScript.GetCatString(iBestIndex);
		}
		return "";
	}

	public string GetWorstCat()
	{
		// Mirrors GetBestCat from a high start value; scores 3, 7, 7, 2 give index 3.
		int iWorstScore = 9999999;
		int iWorstIndex = 0;
		for (int i=0; i<4; i++)
		{
			if (Score[i] < iWorstScore)
			{
				iWorstScore = Score[i];
				iWorstIndex = i;
			}
		}

		if (m_RuntimeScript != null)
		{
			return m_RuntimeScript.GetCatString(iWorstIndex);
		}

		return "";
	}

}
