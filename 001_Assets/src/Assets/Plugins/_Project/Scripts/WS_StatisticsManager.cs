/*
 * Shows and hides the player statistics panel from the additively loaded "PlayerStatistics" scene.
 * The PlayerStatistics component on the "PlayerStatisticsLogic" object is looked up by name and
 * cached. Update separately caches the WS_ControlCenter, whose fade and scale animations play on
 * the first display after each hide. LoadStatistics must run first, and DisplayStatistics only
 * after the scene objects and the control center have been found.
 */
using UnityEngine;

public class WS_StatisticsManager : MonoBehaviour
{
    private const string PLAYER_STATISTICS = "PlayerStatistics";
    private const string STATISTICS_PLANE = "PlayerStatisticsLogic";
    /// <summary>
    /// Set to true when the intro animations play, and reset by HideStatistics. It keeps the
    /// animations from replaying on repeated DisplayStatistics calls.
    /// </summary>
    private bool m_bInitialized = false;

    // Script and Fade/Animation - Components
    private PlayerStatistics m_PlayerStatisticsScript = null;

    private WS_ControlCenter m_ControlCenterScript = null;
    private Transform m_ControlCenter;

    /// <summary>
    /// Returns null until the statistics object exists in a loaded scene. After that it returns the
    /// cached component without searching again.
    /// </summary>
    public PlayerStatistics GetStatisticsScript()
    {
        if (m_PlayerStatisticsScript == null)
        {
            GameObject statisticsObj = GameObject.Find(STATISTICS_PLANE);
		    if (statisticsObj != null)
		    {
		        m_PlayerStatisticsScript = (PlayerStatistics)statisticsObj.GetComponent(PLAYER_STATISTICS);
		    }
        }
        return m_PlayerStatisticsScript;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (!m_ControlCenterScript)
        {
            GameObject controlCenterObj = GameObject.Find("WS_ControlCenter");
            if (controlCenterObj)
            {
                // Takes the Transform and then the WS_ControlCenter from the same object. The
                // Transform is kept only as an intermediate.
                m_ControlCenter = (Transform)controlCenterObj.GetComponent("Transform");
                m_ControlCenterScript = (WS_ControlCenter)m_ControlCenter.GetComponent("WS_ControlCenter");
            }
        }
    }

    public void DisplayStatistics()
    {
        // Unlike GetStatisticsScript, this searches again on every call and overwrites the cached
        // component. If the object is absent, nothing happens.
        GameObject statisticsObj = GameObject.Find(STATISTICS_PLANE);
		if (statisticsObj != null)
		{
			// Get Component
			m_PlayerStatisticsScript = (PlayerStatistics)statisticsObj.GetComponent(PLAYER_STATISTICS);
			m_PlayerStatisticsScript.ShowPlayerStatistics();
			
			if (!m_bInitialized)
			{
				// Needs m_ControlCenterScript to have been found by Update already, since it is
				// used here without a null check.
				m_ControlCenterScript.m_FadeInWindow.StartAnimation();
				m_ControlCenterScript.m_ScaleInWindow.StartAnimation();
			    m_bInitialized = true;
			}
		}
    }

    public void HideStatistics()
    {
        if (m_PlayerStatisticsScript == null)
		{
			// Get Component
			GameObject statisticsObj = GameObject.Find(STATISTICS_PLANE);
			// Needs the statistics object to exist whenever no component is cached yet, because
			// the Find result is used without a check.
			m_PlayerStatisticsScript = (PlayerStatistics)statisticsObj.GetComponent(PLAYER_STATISTICS);
		}
        m_PlayerStatisticsScript.HidePlayerStatistics();
        // Cleared so that the next DisplayStatistics plays the window fade and scale-in again.
        m_bInitialized = false;
    }

    public void LoadStatistics()
    {
        // Only adds the scene. Display or Get calls find its objects only once Unity has finished
        // loading it.
        Application.LoadLevelAdditive(PLAYER_STATISTICS);
    }
}
