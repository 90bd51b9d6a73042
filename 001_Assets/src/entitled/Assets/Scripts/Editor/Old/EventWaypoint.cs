/*
 * Moves a character to the end point over m_fDuration, passing the slide flag, the final rotation
 * angle and the animation script. If a start point is set, the call includes it; otherwise the
 * overload without one is used. If an animation name is set, that animation then plays looped.
 */
using UnityEngine; 

public class EventWaypoint : EventBase
{
  public enum ANIMSCRIPT
  {
    ANIM_NORMAL,
    ANIM_ACCEL,
  }

  public string               m_strCharIdent;
  public Transform            m_Opt_StartPoint;
  public Transform            m_EndPoint;
  public float                m_fEndRotationAngle;
  public string               m_strAnim;
  public bool                 m_bSlide = true;
  /// <summary>
  /// Passed to MoveCharacter as an int: ANIM_NORMAL is 0 and ANIM_ACCEL is 1.
  /// </summary>
  public ANIMSCRIPT           m_AnimationScriptUsed;


  // Use this for initialization
	void Start () 
  {
    m_EventType = BG_EVENT.EVENT_WAYPOINT;
	}

  public override void StartEvent()
  {
    CharacterControl cc = null;
    m_CharacterManager.GetCharacterControl(m_strCharIdent, ref cc);

    if(m_Opt_StartPoint != null)
      cc.MoveCharacter(m_Opt_StartPoint, m_EndPoint, m_fDuration, m_bSlide, m_fEndRotationAngle, (int)m_AnimationScriptUsed);
    else
      cc.MoveCharacter(m_EndPoint, m_fDuration, m_bSlide, m_fEndRotationAngle, (int)m_AnimationScriptUsed);


    if (m_strAnim != "")
    {
      // The animation always loops here; no other flag is offered.
      cc.PlayAnimation(m_strAnim, ANIM_FLAG.ANIMFLAG_LOOP);
    }
  }
}
