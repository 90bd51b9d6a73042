/*
 * Pulses the alpha of each object's material colour along a sine wave between a minimum and a
 * maximum, one full wave per m_fDuration seconds. Start derives the degrees-per-second rate and
 * the amplitude range. Update then advances the time, wraps it or stops, and writes the new alpha.
 * StopAnimation can optionally reset every object to fully opaque.
 */
using UnityEngine;

public class AnimBlinking : MonoBehaviour {

	public float m_fDuration = 1f;
	public float m_fMaxAmplitute = 1f;
	public float m_fMinAmplitute = 0f;
	public bool m_bLoop = true;
	public bool m_bAnimate = true;
	public Transform[] m_AnimObjectArray;
	
	private float m_fDegPerSec;
	private float m_fActDuration;
	private float	m_fAmpRange;
	
	
	// Use this for initialization
	void Start () {
		m_fDegPerSec = 360f / m_fDuration;
		
		// An empty or inverted range falls back to the full range of 0 to 1.
		if (m_fMinAmplitute >= m_fMaxAmplitute) {
			m_fMinAmplitute = 0f;
			m_fMaxAmplitute = 1f;
		}
		
		m_fAmpRange = m_fMaxAmplitute - m_fMinAmplitute;  
	}
	
	// Update is called once per frame
	void Update () {
		if(!m_bAnimate) {
			return;
		}
		
		m_fActDuration += Time.deltaTime;
		
		if (m_fActDuration >= m_fDuration) { 
			if (!m_bLoop) {
				m_bAnimate = false;
				m_fActDuration = 0f;
			} else {
				m_fActDuration -= m_fDuration;
			}
		}
		
		// The sine wave is shifted into the range 0 to 1 and then scaled. For example, with min
		// 0.2, max 1 and a duration of 2 s, t = 0 gives 0.6 and t = 0.5 s gives 1.
		float fAmp = (Mathf.Sin(m_fActDuration * m_fDegPerSec * Mathf.Deg2Rad) + 1f) * 0.5f;
		fAmp *= m_fAmpRange;
		fAmp += m_fMinAmplitute;
		
		for (int i = 0; i < m_AnimObjectArray.Length; i++) {
			Color c = m_AnimObjectArray[i].renderer.material.color;
		  c.a = fAmp;
			m_AnimObjectArray[i].renderer.material.color = c; 
		}
	}
	
	public void StartAnimation() {
		m_bAnimate = true;
	}
	
	public void StopAnimation(bool bReset) {
		m_bAnimate = false;
		  
		if (bReset) {
			for(int i = 0; i < m_AnimObjectArray.Length; i++) {
				Color c = m_AnimObjectArray[i].renderer.material.color;
				c.a = 1f;
				m_AnimObjectArray[i].renderer.material.color = c;
			}			
		}
	}

}
