/// <summary>
/// Loads the "hotseat" scene additively, then forwards session and game calls to the HotseatScript
/// found on its HotseatRoot object. LoadScene only sets two flags; Update polls each frame until
/// that object exists, caches its component, and then starts the session once. EndScene,
/// IsNextGame, NextGame and SetScore call the cached script without a null check, so they need it
/// to have been found first.
/// </summary>
public class WS_HotSeat : UnityEngine.MonoBehaviour
{
	private const string LEAVE_HOTSEAT_MSG	= "LeaveHotseat";
	private const string HOTSEAT			= "hotseat";
	
	bool		m_bSceneLoaded;
	bool		m_bStartSession;	
	HotseatScript	m_HotseatScript;
	
	// Use this for initialization
	void Start () 
	{	
	}
	
	public HotseatScript GetHSScript()
	{
		return m_HotseatScript;
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Retries every frame after LoadScene until Find returns the root.
		if(null == m_HotseatScript && m_bSceneLoaded)
		{
			UnityEngine.GameObject obj = UnityEngine.GameObject.Find("HotseatRoot");
			if(null != obj)
			{
				m_HotseatScript = (HotseatScript) obj.GetComponent("HotseatScript");
			}
		}
		
		// Hack! wait for the scene to settle...
		if(null != m_HotseatScript && m_bStartSession)
		{
			StartSession();
			// Clearing the flag keeps the session to one start per LoadScene.
			m_bStartSession = false;	
		}
	}
	
	public void Quit()
	{
		UnityEngine.GameObject obj = HelperFunctions.GetControlCenterObj();
		if(obj)
		{
			obj.SendMessage(LEAVE_HOTSEAT_MSG);
		}
	}

	public void EndScene()
	{
		m_HotseatScript.EndSession();
		m_HotseatScript.Activate(false);	
	}

	public void LoadScene()  
	{
		UnityEngine.Application.LoadLevelAdditive(HOTSEAT);
		m_bSceneLoaded 	= true;
		// Update consumes both flags.
		m_bStartSession	= true;	
	}
	
	public void StartSession()
	{
		if(null != m_HotseatScript)
		{
			m_HotseatScript.Activate(true);
			m_HotseatScript.StartSession();
		}
	}
	
	public bool IsNextGame()
	{
		return m_HotseatScript.IsNextGame();
	}
	
	public void NextGame()
	{
		m_HotseatScript.NextGame();
	}
	
	public void SetScore(int iScore)
	{
		m_HotseatScript.SetScore(iScore);
	}
}
