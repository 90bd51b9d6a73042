/*
 * Starts and ends tutorial sequences through the WS_EventMgr and the SequenceScript found on
 * "SequenceRoot". Tutorial start has two phases. StartTutorial(string), StartTutorial(string,
 * GameMgr) and StartScienceInfo each record a type 0, 1 or 2 and a sequence name, then trigger
 * "Tutorial_Start". StartTutorial(int) later starts the sequence stored for the type it is given,
 * and GetTutorialType exposes the recorded type. The leave methods stop the sequence, most of them
 * trigger "Tutorial_End", and they exit the sequence script, resuming the game when a GameMgr is
 * passed. The white-space tutorial and the online challenge intro have their own start and leave
 * pairs.
 */
using UnityEngine;

public class WS_TutorialScript : MonoBehaviour
{
    public WS_EventMgr m_EventMgr;

    /// <summary>
    /// Stays null until Update finds "SequenceRoot". Every start and leave method dereferences it,
    /// so it must exist before any of them is called.
    /// </summary>
    private SequenceScript m_SequenceScript;

    public WSTutorialScript m_WSTutorialScript;

    public WS_ControlCenter m_ControlCenter = null;

    public EventWinChange m_TutorialStartEvent;

    public Texture[] m_LoadingTextures = null;

    /// <summary>
    /// 0 is a plain tutorial event, 1 a game tutorial and 2 science info. This matches the cases in
    /// StartTutorial(int).
    /// </summary>
    int m_iStartType;

    string m_strTutorialEvent = null;

    string m_strGameIdent = null;

    string m_strInfo = null;

    // Use this for initialization
    void Start()
    {
        ChangeLoadingTextureToLoca();
    }

    void ChangeLoadingTextureToLoca()
    {
    }

    public SequenceScript GetSequenceScript()
    {
        return m_SequenceScript;
    }

    // Update is called once per frame
    void Update()
    {
        if (!m_SequenceScript)
        {
            GameObject sequenceRootObj = GameObject.Find("SequenceRoot");
            if (sequenceRootObj)
            {
                m_SequenceScript = (SequenceScript)sequenceRootObj.GetComponent("SequenceScript");
            }
        }
    }

    public void StartWSTutorial()
    {
        // Bubbles for both "Prof" and "Robo" are cleared before the sequence starts, so no earlier
        // speech stays visible during it.
        m_ControlCenter.m_CharacterManager.CleanUpBubbles("Prof");
        m_ControlCenter.m_CharacterManager.CleanUpBubbles("Robo");
        m_EventMgr.StartSequence("Tutorial_WhiteSpace");
        m_SequenceScript.ResetSequence(true);
        m_ControlCenter.m_CharacterManager.SetCharactersOccupied();
    }

    public void StartOnlineChallengeIntro()
    {
		// The quit menu is blocked at each tutorial or intro start. None of the leave methods here
		// lift the block.
		m_ControlCenter.BlockQuitMenu(true);
        m_ControlCenter.m_CharacterManager.SetCharactersOccupied();
        m_EventMgr.StartSequence("Chars_ChallengeIntro","",true);
        m_SequenceScript.StartChallengeIntro();
    }

    public void WSTutorialStep(bool bForward)
    {
        m_WSTutorialScript.TutorialStep(bForward);
    }

    public void StartTutorial(string strTutorialEvent)
    {
		m_ControlCenter.BlockQuitMenu(true);
        m_iStartType = 0;
        // The name is assigned after the trigger. So StartTutorial(0) has to run after this method
        // returns, or it would start the previously stored name.
        m_EventMgr.TriggerEvent("Tutorial_Start",m_SequenceScript);
        m_strTutorialEvent = strTutorialEvent;
    }

    public void StartTutorial(int iType)
    {
        // Example: after StartTutorial("X", mgr), a call with 1 starts sequence "X". Every valid
        // case resets the sequence with false, whereas StartWSTutorial uses true. Any other value
        // only logs and starts nothing.
        switch (iType)
        {
            case 0:
                m_EventMgr.StartSequence(m_strTutorialEvent);
                m_SequenceScript.ResetSequence(false);
                break;

            case 1:
                m_EventMgr.StartSequence(m_strGameIdent);
                m_SequenceScript.ResetSequence(false);
                break;

            case 2:
                m_EventMgr.StartSequence(m_strInfo);
                m_SequenceScript.ResetSequence(false);
                break;

            default:
                Debug.LogError("starttutorial error: itype :" + iType);
                return;
        }
    }

    public int GetTutorialType()
    {
        return m_iStartType;
    }

    public void StartTutorial(string strGameIdent, GameMgr gameMgrScript)
    {
		m_ControlCenter.BlockQuitMenu(true);
        // The null check makes the GameMgr optional here. StartScienceInfo and LeaveScienceInfo
        // call it without a check.
        if (gameMgrScript != null)
        {
            gameMgrScript.PauseGame();
        }
        m_iStartType = 1;
        m_EventMgr.TriggerEvent("Tutorial_Start", m_SequenceScript);
        m_strGameIdent = strGameIdent;
    }

	public void LeaveTutorial()
	{
		m_EventMgr.StopSequence();
        m_EventMgr.TriggerEvent("Tutorial_End");
        m_SequenceScript.Exit(true);
	}
	
    /// <summary>
    /// Unlike LeaveTutorial, this does not trigger "Tutorial_End". It only stops the sequence and
    /// exits.
    /// </summary>
    public void LeaveIntro()
    {
        m_EventMgr.StopSequence();
        m_SequenceScript.Exit(true);
    }

    public void LeaveTutorial(GameMgr gameMgrScript)
    {
        if (gameMgrScript != null)
        {
            // The game resumes before the sequence is stopped, which mirrors the pause done in
            // StartTutorial(string, GameMgr).
            gameMgrScript.ResumeGame();
        }
        m_EventMgr.StopSequence();
        m_EventMgr.TriggerEvent("Tutorial_End");
        m_SequenceScript.Exit(true);
    }

    public void LeaveWSTutorial()
    {
        // The white-space tutorial script exits before the sequence script, and no "Tutorial_End"
        // event is triggered.
        m_WSTutorialScript.Exit(true);
        m_SequenceScript.Exit(true);
    }

    public void LeaveOnlineChallengeIntro()
    {
        // Goes through the control center's event manager rather than m_EventMgr, and leaves the
        // sequence script without calling Exit.
        m_ControlCenter.m_CharacterManager.SetCharactersIdle();
        m_ControlCenter.m_EventMgr.StopSequence();
    }

    public void StartScienceInfo(string strGameIdent, GameMgr gameMgrScript)
    {
		m_ControlCenter.BlockQuitMenu(true);
        gameMgrScript.PauseGame();
        m_iStartType = 2;
        m_EventMgr.TriggerEvent("Tutorial_Start", m_SequenceScript);

        // The stored name is "Science_" followed by the value from GetScientificBG. If it returns
        // "Memory", StartTutorial(2) later starts "Science_Memory".
        string strScienceBG = "Science_";
        strScienceBG += HelperFunctions.GetScientificBG(strGameIdent);
        m_strInfo = strScienceBG;
    }

    public void LeaveScienceInfo(GameMgr gameMgrScript)
    {
        // gameMgrScript must not be null. Unlike LeaveTutorial(GameMgr), there is no check before
        // resuming.
        gameMgrScript.ResumeGame();
        m_EventMgr.StopSequence();
        m_EventMgr.TriggerEvent("Tutorial_End");
        m_SequenceScript.Exit(true);
    }
}
