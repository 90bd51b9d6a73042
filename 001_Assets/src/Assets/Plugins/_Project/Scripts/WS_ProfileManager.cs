/*
 * Provides the profile-selection step, with the profile data coming from a ProfileDisplayScript in
 * an additively loaded "profile_display" scene. InitScene loads that scene at most once, and
 * Update keeps searching for the "script_object" object until it can cache the component. The
 * getters then read name, gender and birthday straight from that component. ReleaseScene sends the
 * control center the "LeaveProfileSelection" message.
 */
using UnityEngine;

public class WS_ProfileManager : MonoBehaviour
{
    private const string PROFILE_DISPLAY = "profile_display";
    private const string LEAVE_PROFILE_SELECTION = "LeaveProfileSelection";
    private const string START_DAILY_TEST = "EnterDailyTest";
    /// <summary>
    /// Set only after the additive load has been requested, and never cleared here. So each
    /// instance loads the scene at most once.
    /// </summary>
    private bool m_bInitialized;

    public WS_ControlCenter m_ControlScript;
    public ProfileDisplayScript m_ProfileDisplayScript;

    // Use this for initialization
    void Start()
    {
        
    }
	
	// Update is called once per frame
	void Update ()
	{
        // The lookup repeats every frame until the object exists, which covers the frames before
        // the additive scene has finished loading.
        if (!m_ProfileDisplayScript)
        {
	        GameObject profileRootObj = GameObject.Find("script_object");
	        if (profileRootObj)
	        {
                m_ProfileDisplayScript = (ProfileDisplayScript)profileRootObj.GetComponent("ProfileDisplayScript");
	        }
        }
	}

    public void SetCurrentPlayerName(string strNewName)
    {

    }

    public void SetCurrentPlayerGender(string strNewGender)
    {

    }

    public void SetCurrentPlayerBirthday(string strNewBirthday)
    {

    }

    /// <summary>
    /// All three getters dereference the cached component without a check, so they must not run
    /// before Update has found it.
    /// </summary>
    public string GetCurrentPlayerName()
    {
        return m_ProfileDisplayScript.m_strPlayerName;
    }

    public string GetCurrentPlayerGender()
    {
        return m_ProfileDisplayScript.m_strGender;
    }

    public string GetCurrentPlayerBirthday()
    {
        return m_ProfileDisplayScript.m_strBirthday;
    }

    public void InitScene()
    {
        if (m_bInitialized)
	    {
            return;
	    }

        // Returns without setting m_bInitialized, so a later InitScene call can still start the
        // load.
        if (Application.isLoadingLevel)
        {
            Debug.LogError("warning: level is allready loading");
            return;
        }

        Application.LoadLevelAdditive(PROFILE_DISPLAY);
        m_bInitialized = true;
    }

    public void SetNewProfile(bool flag)
    {

    }

    public void ReleaseScene(GameObject RootObj, bool bNewProfile)
    {
        GameObject controlObj = HelperFunctions.GetControlCenterObj();
        if (controlObj)
        {
            // Uses Unity's name-based SendMessage, so the message only reaches a component on the
            // control center object that has a method with exactly this name.
            controlObj.SendMessage(LEAVE_PROFILE_SELECTION);
        }
    }
}
