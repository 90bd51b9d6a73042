using UnityEngine;

/// <summary>
/// Moves m_AnimationObject along a straight line from m_StartPos to m_EndPos, weighted by SCurve.
/// It waits m_fDelay first, plays optional sounds, and fires a one-shot callback.
/// </summary>
public class AnimPosition : MonoBehaviour {

  // Public members
  // Duration of the whole animation
  public float m_fDuration;
  // Intermediate delay
  public float m_fDelay;
  // Immediately play animation when the scene has loaded (using this script as a component)
  public bool m_bPlayAnim;
  // If TRUE the animation will be endlessly repeated
  public bool m_bLoop;
  // The transform to animate
  public Transform m_AnimationObject;
  // Start position
  public Transform m_StartPos;
  // End position
  public Transform m_EndPos;

  // Extended sound handling
  // At the end of each animation cycle the animation sound is played
  public string[] m_strEndSound;
  // Begin sound
  public string m_strStartSound;
  // Private members
  private bool m_bStartSoundPlayed; 
  // Sound offset timer
  public bool m_bSoundTimer;
  private bool m_bSoundTimerSoundPlayed;
  public float m_fSoundTimerPercentage;
  private float m_fSoundTimer;

  // Animation curve
  public AnimationCurve SCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);

  // Internal parameters and callback information
  private Vector3 m_vecStartPos;
  private Vector3 m_vecDist;
  private float m_fSteps;
  private float m_fDurationPassed;
  private float m_fInternDelay;
  public MonoBehaviour m_CallbackScript  = null;
  public string m_strCallbackIdent = null;
  public string m_strCallbackParam = null;

  void Start () { 
    if (m_bPlayAnim == true) {
      StartAnimation();
    }
  }

  void Update () {

    // If a new level is loading this script does not have to do anything here:
    if (Application.isLoadingLevel) { 
      return;
    }

    // Losing the target stops playback, so the position write below never runs on a missing
    // object.
    if ((m_AnimationObject == null)) {
      StopAnimation();
    }

    // If animation loop runs
    if (m_bPlayAnim == true) {

      // Wait until intermediate delay has passed
      if (m_fInternDelay > 0) {
        // No time counts and no sound plays until the delay has run out.
        m_fInternDelay -= Time.deltaTime;
        return;
      }

      // Play something at start of the animation
      if (m_strStartSound != null && m_strStartSound != "") {
        if (!m_bStartSoundPlayed) {
          SoundManager.Play(m_strStartSound);
          m_bStartSoundPlayed = true;
        }
      }

      // Set time
      m_fDurationPassed += Time.deltaTime;

      // Check if sound timer is reached
      if (m_fDurationPassed >= m_fSoundTimer) {
        if (!m_bSoundTimerSoundPlayed) {
          if (m_strEndSound != null) {
            if (m_strEndSound.Length > 0) {
              if (m_bSoundTimer) { 
                SoundManager.Play(m_strEndSound[0]);
                m_bSoundTimerSoundPlayed = true;
              }
            }
          }
        }
      }

      // Execute animation
      float fWeight = SCurve.Evaluate(m_fSteps*m_fDurationPassed);
      // With the default linear curve the weight runs from 0 to 1. A curve leaving 0..1 overshoots
      // the end points.
      m_AnimationObject.position = m_vecStartPos+fWeight*m_vecDist;

      // Check if animation has completed
      if (m_fDuration <= m_fDurationPassed) {

        m_bPlayAnim = false;

          // Play randomized sound at the end of the animation
          if (m_strEndSound != null) {
            if (m_strEndSound.Length > 0) {
              // If the sound offset timer is used, the sound was already played there
              if (!m_bSoundTimer) { 
                int iRandom = HelperFunctions.GetRandomNumber(0, m_strEndSound.Length);
                if (m_strEndSound[iRandom] != null && m_strEndSound[iRandom] != "") { 
                  SoundManager.Play(m_strEndSound[iRandom]);
                }
              }
            }
          }

        // Do callback if there is one
        if (m_CallbackScript) {
          m_CallbackScript.SendMessage(m_strCallbackIdent, m_strCallbackParam);
          // The callback is cleared, so looping runs do not fire it again.
          m_CallbackScript = null;
        }

        // Restart animation
        if (m_bLoop) { 
          // A loop restarts with no delay and keeps the captured start and distance. The start and
          // timer sound flags stay set, so those sounds play only in the first cycle.
          m_fDurationPassed = 0.0f;
          m_bPlayAnim = true;
        }
      }
    }  
  }
		
  // This function can be used to animate an object which was not initially assigned in the editor (no preconfigured animation)
  public void SetAnimObject(Transform Obj) {
    m_AnimationObject = Obj;
  }

  // Starts the animation
  public void StartAnimation() {
    // Start and distance are captured here; moving m_StartPos or m_EndPos later does not affect a
    // running animation.
    m_vecStartPos = m_StartPos.position;
    m_vecDist = m_EndPos.position-m_StartPos.position;
    m_bPlayAnim = true;
    m_bStartSoundPlayed = false;
    m_bSoundTimerSoundPlayed = false;
    m_fDurationPassed = 0.0f;
    m_fSteps = 1f/m_fDuration;
    m_fInternDelay = m_fDelay;
    // Calculate sound time: Time is in %, e.g. 80%
    m_fSoundTimer = m_fDuration*(m_fSoundTimerPercentage/100.0f);
  }
	
  // Returns TRUE as long as the animation is running.
  public bool IsAnimating() {
    return m_bPlayAnim;
  }

  // Sets a new animation duration time and recalculates the step width
  public void SetNewDuration(float fNewTime) {
    m_fDuration = fNewTime;
    // The sound time is not recalculated here, only at StartAnimation.
    m_fSteps = 1f/m_fDuration;
  }

  // Starts a new function callback. Make sure this script uses a unique function identifier - recommended syntax: SCRIPTNAME_FUNCTIONNAME
  public void SetCallback(MonoBehaviour Script, string strIdent, string strParam) {
    m_CallbackScript = Script;
    m_strCallbackIdent = strIdent;
    m_strCallbackParam = strParam;
  }


  // Stops the animation
  public void StopAnimation() {
    m_bPlayAnim = false;
  }
}
