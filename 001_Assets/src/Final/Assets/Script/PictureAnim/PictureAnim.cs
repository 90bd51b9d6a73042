using UnityEngine;

/// <summary>
/// Shows m_TexSequence one texture after another on m_Picture's material.
/// </summary>
public class PictureAnim : MonoBehaviour {

	/// <summary>
	/// The texture sequence.
	/// </summary>
	public Texture[] m_TexSequence = new Texture[2];

	/// <summary>
	/// The time per picture.
	/// </summary>
	public float m_fTimePerPicture;

	/// <summary>
	/// The total time.
	/// </summary>
	public float m_fTotalTime;
	
	/// <summary>
	/// The picture.
	/// </summary>
	public Transform m_Picture;
	
	/// <summary>
	/// True if you want to loop the animation
	/// </summary>
	public bool m_bLoop;

	/// <summary>
	/// True if you want a directly playing animation
	/// </summary>
	public bool m_bPlayAnim;
	
	/// <summary>
	/// The sequence count.
	/// </summary>
	int m_iSeqCount;
	
	/// <summary>
	/// The time counter.
	/// </summary>
	float m_fTimeCounter;

	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		// m_TexSequence needs at least one entry and m_Picture must be assigned.
		m_Picture.renderer.material.SetTexture("_MainTex", m_TexSequence[0]);

		// A positive total time overrides the per-picture time. Example: 2 s over 4 textures gives
		// 0.5 s each.
		if( m_fTotalTime > 0)
			m_fTimePerPicture = m_fTotalTime / m_TexSequence.Length;
	}

	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
		if(m_bPlayAnim)
		{
			m_fTimeCounter += Time.deltaTime;

			if( m_fTimeCounter >= m_fTimePerPicture)
			{
				// Leftover time is dropped, so each picture lasts at least m_fTimePerPicture.
				m_fTimeCounter = 0;
		
				m_iSeqCount++;
	
				if(m_iSeqCount >= m_TexSequence.Length)
				{
					if(m_bLoop)
						m_iSeqCount = 0;
					else
					{
						// A non-looping run stops on its last texture. That texture stays on the
						// material.
						ResetAnim();
						return;
					}
				}
		
				m_Picture.renderer.material.SetTexture("_MainTex", m_TexSequence[m_iSeqCount]);
			}
		}
	}
	
	/// <summary>
	/// Starts the animation
	/// </summary>
	public void StartAnim()
	{
		m_bPlayAnim = true;
	}

	/// <summary>
	/// Stops the animation
	/// </summary>
	public void StopAnim()
	{
		m_bPlayAnim = false;
	}

	/// <summary>
	/// Resets the animation
	/// </summary>
	public void ResetAnim()
	{
		// The shown texture is not changed. After a reset, the next StartAnim first shows index 1.
		m_bPlayAnim = false;
		m_iSeqCount = 0;
		m_fTimeCounter = 0;
	}
}
