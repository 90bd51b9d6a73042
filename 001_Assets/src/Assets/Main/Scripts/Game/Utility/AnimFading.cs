using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Fades the alpha of every listed transform and all of its children along SCurve, from
/// m_fStartTransp to m_fEndTransp over m_fDuration. With m_fDelay above zero, each object starts
/// later than the one before it.
/// </summary>
public class AnimFading : MonoBehaviour {

  // Public members
  public float m_fDuration;
  public AnimationCurve SCurve = AnimationCurve.Linear(0.0f, 0.0f, 1.0f, 1.0f);
  public Transform[] m_FadeObjects;
  public bool m_bPlayAnim = false;
  public float m_fStartTransp = 0f;
  public float m_fEndTransp = 1f;
  public Color m_TextColor = Color.black;
  // Optional: Delay between the single objects
  public float m_fDelay;

  // Internal parameters and callback information
  private float m_fSteps;
  private float m_fDurationPassed = 0;
	private float m_fTranspFactor; 
  private Color m_FadeColor;
  // This boolean switches between the fade objects animation and the intermediate delay
  private bool m_bDelay;
  public MonoBehaviour m_CallbackScript  = null;
  public string m_strCallbackIdent = null;
  public string m_strCallbackParam = null;
  private List<Transform> m_FadeObjectsList = new List<Transform>();

 

  void Update() {

    // If a new level is loading this script does not have to do anything here:
    if (Application.isLoadingLevel) { 
      return;
    }
    // Time keeps adding up even while not playing, so ResumeAnimation continues at the total time
    // since StartAnimation, including the stopped span.
    m_fDurationPassed += Time.deltaTime;
    // Update color
    if (m_bPlayAnim == true) {
      for (int i=0; i<m_FadeObjectsList.Count; i++) {

        float fTime = m_fDurationPassed;
        if (m_bDelay) { 
          // With a delay, object i starts m_fDelay*i later. For example, a delay of 0.2 with i=3
          // starts that object at 0.6 s.
          fTime -= m_fDelay*i;
          if (fTime < 0) { 
            fTime = 0;
          }
        }

        if (fTime >= m_fDuration) {
          fTime = m_fDuration;
          // When on last fade object: run callback stuff
          if (m_bDelay) {
            // The last object starts last, so only its completion stops the animation and fires
            // the callback.
            if (i == m_FadeObjectsList.Count-1) { 
              m_bPlayAnim = false;
              if (m_CallbackScript) {
                m_CallbackScript.SendMessage(m_strCallbackIdent, m_strCallbackParam);
                // Clearing the script makes the callback fire once per SetCallback-style
                // assignment.
                m_CallbackScript = null;
              }
            }
          }
          else {
            m_bPlayAnim = false;
            if (m_CallbackScript) {
              m_CallbackScript.SendMessage(m_strCallbackIdent, m_strCallbackParam);
              m_CallbackScript = null;
            }
          }
        }


        // m_fSteps is 1/m_fDuration, so this maps time to 0..1 for the curve. For example, a
        // duration of 2 at fTime 1 evaluates the curve at 0.5.
        float fFade = SCurve.Evaluate(m_fSteps*fTime);
        // For example, start 0, end 1 and a curve value of 0.5 give alpha 0.5.
        m_FadeColor.a = m_fStartTransp+fFade*m_fTranspFactor;

        // Apply color
        if(m_FadeObjectsList[i] != null) {
          foreach(Transform child in m_FadeObjectsList[i].GetComponentsInChildren(typeof(Transform))) {

            // Transform child is either a TextMesh (we differentiate here)
            TextMesh text = null;
            text = (TextMesh)child.gameObject.GetComponent(typeof(TextMesh));

            // Prepare fad color
            Color tempColor = m_FadeColor;

            // A TextMesh keeps its own RGB and only takes the fade alpha. m_FadeColor is swapped
            // for this child and restored below, so the next child gets the plain fade color
            // again.
            if (text != null) {
              // We make here a difference: It was safer not to use the color at all. Instead we take the set fading value BUT
              // with the color of the textmesh
              Color newcolor = text.renderer.material.color;
              newcolor.a = m_FadeColor.a;
              m_FadeColor = newcolor;
            }

            // Apply color
            if(child.renderer != null) {						
              child.renderer.material.color = m_FadeColor;
            }

            // Restore color
            if (text != null) {
              m_FadeColor = tempColor;
            }
          }
        }
      }
    }

    // While idle, the working list is rebuilt from m_FadeObjects every frame. Temporary objects
    // from AddAnimObj therefore survive only if StartAnimation is called before the next Update.
    if (m_bPlayAnim == false) {
      m_FadeObjectsList.Clear();
      for (int i=0; i<m_FadeObjects.Length; i++) {
        m_FadeObjectsList.Add(m_FadeObjects[i]);
      }
    }
  }


  // Starts the animation
  public void StartAnimation() {

    m_fDurationPassed = 0f;
		m_fTranspFactor = m_fEndTransp - m_fStartTransp;
    m_bDelay = m_fDelay > 0f;
    m_bPlayAnim = true;
    // m_fDuration is expected to be above zero here.
    m_fSteps = 1f/m_fDuration;
    // Non-text children start white at the start alpha; text children keep their current color.
    Color colorStart = new Color(1, 1, 1, m_fStartTransp);

    // Set color of all fade objects
    for (int i=0; i<m_FadeObjectsList.Count; i++) {
      if (m_FadeObjectsList[i] == null) continue;

      foreach(Transform child in m_FadeObjectsList[i].GetComponentsInChildren(typeof(Transform))) {
        // Transform child is either a TextMesh (we differentiate here)
        TextMesh text = null;
        text = (TextMesh)child.gameObject.GetComponent(typeof(TextMesh));
        if(child.renderer != null) {			
          // If it is no text
          if (text == null) {
            child.renderer.material.color = colorStart;
          }
          else {				
            child.renderer.material.color = text.renderer.material.color;
          }
        }
      }
    }
  }

  // Adds an Fade Object without setting the color. Use this function for temporary animating objects
  public void AddAnimObj(Transform t, bool bTemporary) {

    // Add to array
    if (!bTemporary) {
      // Permanent objects go into the array as well, so they survive the idle list rebuild.
      int iOldLength = m_FadeObjects.Length;
      Transform[] oldArray = new Transform[iOldLength];
      for (int i=0; i<iOldLength; i++) {
        oldArray[i] = m_FadeObjects[i];
      }
      m_FadeObjects = new Transform[iOldLength+1];
      for (int i = 0; i<iOldLength; i++) {
        m_FadeObjects[i] = oldArray[i];
      }
      m_FadeObjects[iOldLength] = t;
    }

    // Add to list
    m_FadeObjectsList.Add(t);
		
  }

  // Sets the color of the animating object. Is meant for fading in/out all objects
  public void SetFadingColor(Color c) {
    // Only RGB matters while playing, because Update overwrites alpha every frame.
    m_FadeColor = c;
  }

  // Gets the color of the animating object
  public Color GetFadingColor() {
    return m_FadeColor;
  }

  // Sets the color of TextMesh objects
  public void SetTextColor(Color c) {
    m_TextColor = c;
  }

  // Removes a temporary animation object
  public void RemoveAnimObj(Transform t) {
    m_FadeObjectsList.Remove(t);
  }


  // Returns TRUE as long as the animation is running.
  public bool IsAnimating() {
    return m_bPlayAnim;
  }


  // Sets a new animation duration and recalculates the step width
  public void SetNewDuration(float fDuration) {

    m_fDuration = fDuration;
    m_fSteps = 1f/m_fDuration;
  }


  // Stops the animation and leaves all objects with their current color
  public void StopAnimation() {
    m_bPlayAnim = false;
  }

  // Resume animation from current position
  public void ResumeAnimation() {
    m_bPlayAnim = true;
  }
}
