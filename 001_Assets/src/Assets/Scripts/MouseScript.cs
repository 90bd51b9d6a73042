/*
 * Each frame, unless disabled, turns the mouse position into hover, press and release calls on
 * ButtonScript, CharacterControl and ToolTipScript components. A perspective ray and an
 * orthographic ray are cast, and the gap between their hit points shifts a third ray cast from a
 * render-texture camera. When the perspective ray lands on the render-texture plane, events go to
 * what that shifted ray hits; otherwise they go to the perspective hit, or to the shifted hit if
 * the perspective ray missed. m_Hovering carries the hovered collider between frames, and
 * m_bLastMouseDown carries the button state for press and release edges.
 */
using UnityEngine;

public class MouseScript : MonoBehaviour
{
    //hit variables
    const float RAYCAST_LENGTH = 10000.0f;
    /// <summary>
    /// Name of the object searched for when m_RenderTextureCam has not been assigned.
    /// </summary>
    const string RENDERCAM_NAME = "MouseRaycastCam";
	/// <summary>
	/// Subtracted from the vertical shift applied to the render-texture ray origin.
	/// </summary>
	const float RENDERTEXTURE_TO_SCENE_OFFSET = 2.5f;
    //pass through
    const string BUTTONSCRIPT = "ButtonScript";
    const string CHARACTERCONTROL = "CharacterControl";
    const string TOOLTIP = "ToolTipScript";
    
    /// <summary>
    /// raycastHit is the result of the last perspective attempt; raycastHit2 is the result of the
    /// shifted render-texture ray.
    /// </summary>
    bool raycastHit, raycastHit2;

    public Camera m_CamPerspective;
    public Camera m_CamOrthogonal;

    public Camera m_RenderTextureCam;
    public Transform m_RenderTexturePlane;

    /// <summary>
    /// Collider that last received an enter call; when the current target differs from it, it gets
    /// the leave calls before the new target gets enter.
    /// </summary>
    Collider m_Hovering = null;

    /// <summary>
    /// hitP receives the perspective hit and hitO the orthographic hit; currentHit is set from hitP
    /// each frame.
    /// </summary>
    RaycastHit hitO;
    RaycastHit hitP;
    RaycastHit lastHit;
    RaycastHit currentHit;

    /// <summary>
    /// Button state from the previous processed frame: false then true fires OnMouseDown, true then
    /// false fires OnMouseRelease, so each press and each release is reported once.
    /// </summary>
    bool m_bLastMouseDown = false;

    /// <summary>
    /// When false, a ButtonScript receives gated calls only if its GetOverrideBlock returns true.
    /// Press and release are gated on every path, but enter and leave are gated only on the
    /// render-texture path when the shifted ray hits.
    /// </summary>
    bool m_bAnswerButtonsActive = true;
    public void SetAnswerButtonsActive(bool b)
    {
        m_bAnswerButtonsActive = b;
    }

    /// <summary>
    /// While false, Update skips raycasting entirely, so hover and button state freeze and no
    /// enter, leave, press or release calls happen.
    /// </summary>
    bool m_bMouseEnabled = true; // variable to disable mouse while dialog from within VolumeManager
    public void SetMouseEnabled(bool bEnable)
    {
        m_bMouseEnabled = bEnable;
    }

    ToolTipScript m_TTScript;

    public WS_ControlCenter m_ControlCenter;

    // Use this for initialization
    public void Start()
    {
        hitO = new RaycastHit();
        hitP = new RaycastHit();
    }

    // Update is called once per frame
    void Update()
    {
        if (m_bMouseEnabled == false)
            return;

        PerformRaycast();
    }


    void PerformRaycast()
    {
        raycastHit = false;
        // The render-texture camera is looked up by name each frame until found; while it is null
        // the shifted ray is skipped and raycastHit2 stays false.
        if (m_RenderTextureCam == null)
        {
            if (GameObject.Find(RENDERCAM_NAME) != null)
            {
                m_RenderTextureCam = (Camera)(GameObject.Find(RENDERCAM_NAME).GetComponent("Camera"));
            }
        }

        ButtonScript b = null;
        CharacterControl cc = null;
        //perform normal raycast
		
		Vector3 tempMousePos = Input.mousePosition;
		
		// HACK FIX FOR WS LEVELS!! Why is the Y Position of the first mouse position 1 less than it supposed to be?!?!?!
		int i = 0;
		// Up to three perspective rays are cast, each one pixel further right and up, stopping at
		// the first hit. For example, from (100, 200) the tries are (100, 200), (101, 201) and
		// (102, 202). raycastHit and hitP keep the result of the last try.
		do
		{
        	raycastHit = Physics.Raycast(m_CamPerspective.ScreenPointToRay(tempMousePos), out hitP, RAYCAST_LENGTH);
			tempMousePos.x = tempMousePos.x + 1;
			tempMousePos.y = tempMousePos.y + 1;
			i++;
		}
		while( (i < 3) && (hitP.collider == null) );
		
        // The orthographic ray uses the unshifted mouse position, and only its hit point is used,
        // for the offset computed below.
        Physics.Raycast(m_CamOrthogonal.ScreenPointToRay(Input.mousePosition), out hitO, RAYCAST_LENGTH);

		float diffx = 0.0f;
        float diffy = 0.0f;

        // diffx and diffy are the horizontal and vertical distances from the orthographic hit
        // point to the perspective hit point; both stay 0 when the perspective ray missed.
        currentHit = hitP;
        if (currentHit.collider != null)
        {
            diffx = (currentHit.point.x - hitO.point.x);
            if (currentHit.point.y > m_CamPerspective.transform.localPosition.y)
                diffy = (currentHit.point.y - hitO.point.y);
            else
                diffy = -(hitO.point.y - currentHit.point.y);
        }

        raycastHit2 = false;
        Vector3 orig = new Vector3();
        RaycastHit hit2 = new RaycastHit();
        Ray ray;
        if (m_RenderTextureCam != null)
        {
            // The render-texture ray keeps its direction, but its origin moves by diffx
            // horizontally and by diffy minus RENDERTEXTURE_TO_SCENE_OFFSET vertically. For
            // example, diffx 1 and diffy 3 move it by 1 and 0.5.
            ray = m_RenderTextureCam.ScreenPointToRay(Input.mousePosition);
            orig = ray.origin;
            orig.x += diffx;
            orig.y += (diffy - RENDERTEXTURE_TO_SCENE_OFFSET);
            ray = new Ray(orig, ray.direction);

            raycastHit2 = Physics.Raycast(ray, out hit2, RAYCAST_LENGTH);
        }

        // If neither the perspective ray nor the shifted ray hit anything, control goes to the
        // final branch, which only ends the current hover.
        if (raycastHit || raycastHit2)
        {
            // The render-texture path needs the perspective hit to be the assigned plane and the
            // camera to exist. Anything else takes the scene path, including a perspective miss
            // with a shifted-ray hit.
            if (currentHit.transform == m_RenderTexturePlane && m_RenderTexturePlane != null && m_RenderTextureCam != null)
            {
                if (raycastHit2)
                {
                    // Returning here also skips the updates to hover and m_bLastMouseDown, so both
                    // keep their values until the state changes.
                    if (m_ControlCenter.GetState() == WS_STATE.WS_TUTORIAL ||
                        m_ControlCenter.GetState() == WS_STATE.WS_SCI_BG)
                        return; // don't allow clicking and hovering over buttons during tutorial and science background material

                    if (hit2.collider != m_Hovering)
                    {
                        #region Begin hover cycle
                        // The old hover gets OnMouseLeave through its own ButtonScript, or through
                        // its parent's when it has none or it is blocked. Then its own
                        // ToolTipScript is told to leave.
                        if (m_Hovering)
                        {
                            b = (ButtonScript)m_Hovering.GetComponent(BUTTONSCRIPT);
                            if (b && (m_bAnswerButtonsActive || b.GetOverrideBlock()))
                            {
                                b.OnMouseLeave();
                            }
                            else
                            {
                                Transform t = m_Hovering.transform.parent;
                                if (t)
                                {
                                    b = (ButtonScript)t.GetComponent(BUTTONSCRIPT);
                                }
                                if (b)
                                {
                                    if (m_bAnswerButtonsActive || b.GetOverrideBlock())
                                    {
                                        b.OnMouseLeave();
                                    }
                                }
                            }

                            m_TTScript = (ToolTipScript)m_Hovering.GetComponent(TOOLTIP);
                            if (m_TTScript)
                            {
                                m_TTScript.OnMouseLeave();
                                m_TTScript = null;
                            }

                            SetHoverToNull();
                        }

                        // The new target is resolved the same way for OnMouseEnter; the tooltip is
                        // looked for only on the collider itself, never on its parent.
                        b = (ButtonScript)hit2.collider.GetComponent(BUTTONSCRIPT);
                        if (b && (m_bAnswerButtonsActive || b.GetOverrideBlock()))
                        {
                            b.OnMouseEnter();
                        }
                        else
                        {
                            Transform t2 = hit2.transform.parent;
                            if (t2)
                            {
                                b = (ButtonScript)t2.GetComponent(BUTTONSCRIPT);
                            }
                            if (b)
                            {
                                if (m_bAnswerButtonsActive || b.GetOverrideBlock())
                                {
                                    b.OnMouseEnter();
                                }
                            }
                        }

                        // Stored even when no script accepted the enter call, so the same collider
                        // does not get enter again next frame.
                        m_Hovering = hit2.collider;
                        m_TTScript = (ToolTipScript)m_Hovering.GetComponent(TOOLTIP);
                        if (m_TTScript)
                        {
                            m_TTScript.OnMouseEnter();
                        }
                        #endregion
                    }

                    // Press and release go to the collider under the ray now, which may differ
                    // from the one that received the earlier press.
                    if (m_bLastMouseDown == false && Input.GetMouseButton(0))
                    {
                        b = (ButtonScript)hit2.collider.gameObject.GetComponent(BUTTONSCRIPT);
                        if (b && (m_bAnswerButtonsActive || b.GetOverrideBlock()))
                        {
                            b.OnMouseDown();
                        }
                        else
                        {
                            Transform t3 = hit2.transform.parent;
                            if (t3)
                            {
                                b = (ButtonScript)t3.GetComponent(BUTTONSCRIPT);
                            }
                            if (b)
                            {
                                if (m_bAnswerButtonsActive || b.GetOverrideBlock())
                                {
                                    b.OnMouseDown();
                                }
                            }
                        }
                    }
                    else if (m_bLastMouseDown == true && Input.GetMouseButton(0) == false)
                    {
                        b = (ButtonScript)hit2.collider.gameObject.GetComponent(BUTTONSCRIPT);
                        if (b && (m_bAnswerButtonsActive || b.GetOverrideBlock()))
                        {
                            b.OnMouseRelease();
                        }
                        else
                        {
                            Transform t4 = hit2.transform.parent;
                            if (t4)
                            {
                                b = (ButtonScript)t4.GetComponent(BUTTONSCRIPT);
                            }
                            if (b)
                            {
                                if (m_bAnswerButtonsActive || b.GetOverrideBlock())
                                {
                                    b.OnMouseRelease();
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The plane was hit but the shifted ray found nothing, so the hover ends; here
                    // OnMouseLeave is sent without checking m_bAnswerButtonsActive.
                    if (m_Hovering)
                    {
                        b = (ButtonScript)m_Hovering.GetComponent(BUTTONSCRIPT);
                        if (b)
                        {
                            b.OnMouseLeave();
                        }
                        else
                        {
                            Transform p = m_Hovering.transform.parent;
                            if (p)
                            {
                                b = (ButtonScript)p.GetComponent(BUTTONSCRIPT);
                            }
                            if (b)
                            {
                                b.OnMouseLeave();
                            }
                        }

                        m_TTScript = (ToolTipScript)m_Hovering.GetComponent(TOOLTIP);
                        if (m_TTScript)
                        {
                            m_TTScript.OnMouseLeave();
                            m_TTScript = null;
                        }

                        SetHoverToNull();
                    }

                }                m_bLastMouseDown = Input.GetMouseButton(0);
            }
            else //perform raycasting as usual
            {

                // Scene path: the target is the perspective hit when there is one, else the
                // shifted-ray hit; this branch is reached only when at least one ray hit.
                cc = null;

                if (currentHit.collider != m_Hovering)
                {

                    #region Begin hover cycle
                    if (m_Hovering)
                    {
                        // A CharacterControl is looked for only on the parent of the hovered
                        // collider, and it is told to leave before the ButtonScript and tooltip
                        // are.
                        if (m_Hovering.collider.transform.parent != null)
                        {
                            cc = (CharacterControl)m_Hovering.collider.transform.parent.GetComponent(CHARACTERCONTROL);
                        }
                        if (cc)
                        {
                            cc.OnMouseLeave();
                            cc = null;
                        }

                        b = (ButtonScript)m_Hovering.GetComponent(BUTTONSCRIPT);
                        if (b)
                        {
                            b.OnMouseLeave();
                        }
                        else
                        {
                            Transform t = m_Hovering.transform.parent;
                            if (t)
                            {
                                b = (ButtonScript)t.GetComponent(BUTTONSCRIPT);
                            }
                            if (b)
                            {
                                b.OnMouseLeave();
                            }
                        }

                        m_TTScript = (ToolTipScript)m_Hovering.GetComponent(TOOLTIP);
                        if (m_TTScript)
                        {
                            m_TTScript.OnMouseLeave();
                            m_TTScript = null;
                        }

                        SetHoverToNull();
                    }

                    // A missing perspective hit here means raycastHit2 was true, so hit2 supplies
                    // the target; CharacterControl is only looked for on perspective hits.
                    if (currentHit.collider == null)
                    {
                        b = (ButtonScript)hit2.collider.GetComponent(BUTTONSCRIPT);
                    }
                    else
                    {
                        b = (ButtonScript)currentHit.collider.GetComponent(BUTTONSCRIPT);
                        if (currentHit.collider.transform.parent != null)
                        {
                            cc = (CharacterControl)currentHit.collider.transform.parent.GetComponent(CHARACTERCONTROL);
                        }
                        if (cc)
                        {
                            cc.OnMouseEnter();
                            cc = null;
                        }
                    }
                    // Enter calls on this path are not gated by m_bAnswerButtonsActive.
                    if (b)
                    {
                        b.OnMouseEnter();
                    }
                    else
                    {
                        Transform t2 = null;
                        if (currentHit.collider != null)
                        {
                            t2 = currentHit.transform.parent;
                        }
                        else
                        {
                            t2 = hit2.transform.parent;
                        }

                        if (t2)
                        {
                            b = (ButtonScript)t2.GetComponent(BUTTONSCRIPT);
                        }
                        if (b)
                        {
                            b.OnMouseEnter();
                        }
                    }
                    if (currentHit.collider != null)
                    {
                        m_Hovering = currentHit.collider;
                    }
                    else
                    {
                        m_Hovering = hit2.collider;
                    }
                    m_TTScript = (ToolTipScript)m_Hovering.GetComponent(TOOLTIP);
                    if (m_TTScript)
                    {
                        m_TTScript.OnMouseEnter();
                    }
                    #endregion
                }
                // On a press edge, an allowed ButtonScript on the collider wins. Otherwise a
                // CharacterControl on the parent gets OnMouseDown. Otherwise the parent's
                // ButtonScript is tried with the same gate.
                if (m_bLastMouseDown == false && Input.GetMouseButton(0))
                {
                    if (currentHit.collider != null)
                    {
                        b = (ButtonScript)currentHit.collider.gameObject.GetComponent(BUTTONSCRIPT);
                        if (currentHit.collider.transform.parent != null)
                        {
                            cc = (CharacterControl)currentHit.collider.transform.parent.GetComponent(CHARACTERCONTROL);
                        }
                    }
                    else
                    {
                        b = (ButtonScript)hit2.collider.GetComponent(BUTTONSCRIPT);
                    }
                    if (b && (m_bAnswerButtonsActive || b.GetOverrideBlock()))
                    {
                        b.OnMouseDown();
                    }
                    else if (cc)
                    {
                        cc.OnMouseDown();
                    }
                    else
                    {
                        Transform p = null;
                        if (currentHit.collider != null)
                        {
                            p = currentHit.transform.parent;
                        }
                        else
                        {
                            p = hit2.transform.parent;
                        }
                        if (p)
                        {
                            b = (ButtonScript)p.GetComponent(BUTTONSCRIPT);
                        }
                        if (b)
                        {
                            if (m_bAnswerButtonsActive || b.GetOverrideBlock())
                            {
                                b.OnMouseDown();
                            }
                        }
                    }
                }
                else if (m_bLastMouseDown == true && Input.GetMouseButton(0) == false)
                {
                    if (currentHit.collider != null)
                    {
                        b = (ButtonScript)currentHit.collider.gameObject.GetComponent(BUTTONSCRIPT);
                        if (currentHit.collider.transform.parent != null)
                        {
                            cc = (CharacterControl)currentHit.collider.transform.parent.GetComponent(CHARACTERCONTROL);
                        }
                    }
                    else
                    {
                        b = (ButtonScript)hit2.collider.GetComponent(BUTTONSCRIPT);
                    }
                    if (b && (m_bAnswerButtonsActive || b.GetOverrideBlock()))
                    {
                        b.OnMouseRelease();
                    }
                    else if (cc)
                    {
                        cc.OnMouseRelease();
                    }
                    else
                    {
                        Transform p = null;
                        if (currentHit.collider != null)
                        {
                            p = currentHit.transform.parent;
                        }
                        else
                        {
                            p = hit2.transform.parent;
                        }
                        if (p)
                        {
                            b = (ButtonScript)p.GetComponent(BUTTONSCRIPT);
                        }
                        if (b)
                        {
                            if (m_bAnswerButtonsActive || b.GetOverrideBlock())
                            {
                                b.OnMouseRelease();
                            }
                        }
                    }
                }

                // Stored only here and on the render-texture path. The miss branch leaves it
                // unchanged, so a release made while pointing at nothing is reported as a release
                // on the next object hit with the button up.
                m_bLastMouseDown = Input.GetMouseButton(0);
            }
        }
        else
        {//Put all hover LeaveFunctions here and remove Hovering-constitent

            // Nothing was hit, so the current hover ends; the leave calls here are not gated.
            if (m_Hovering)
            {
                b = (ButtonScript)m_Hovering.GetComponent(BUTTONSCRIPT);
                if (b)
                {
                    b.OnMouseLeave();
                }
                else
                {
                    Transform p = m_Hovering.transform.parent;
                    if (p)
                    {
                        b = (ButtonScript)p.GetComponent(BUTTONSCRIPT);
                    }
                    if (b)
                    {
                        b.OnMouseLeave();
                    }
                }

                m_TTScript = (ToolTipScript)m_Hovering.GetComponent(TOOLTIP);
                if (m_TTScript)
                {
                    m_TTScript.OnMouseLeave();
                    m_TTScript = null;
                }

                SetHoverToNull();
            }

        }
    }

    /// <summary>
    /// Clears the hover without sending leave calls. A caller skips OnMouseLeave for the current
    /// object, and the next hit on that object sends enter again.
    /// </summary>
    public void SetHoverToNull()
    {
        m_Hovering = null;
    }
} //class
