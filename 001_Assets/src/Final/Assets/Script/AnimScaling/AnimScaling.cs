using UnityEngine;
using System.Collections.Generic;

public class AnimScaling : MonoBehaviour {

	/// <summary>
	/// Scaling axis.
	/// </summary>
	public enum Axis{X , Y , Z, XY, XZ, YZ, XYZ};
	
	/// <summary>
	/// The duration of the scaling.
	/// </summary>
	public float m_fDuration;
	
	/// <summary>
	/// The scaling axis.
	/// </summary>
	public Axis m_Axis;
	
	/// <summary>
	/// The scaling objects.
	/// </summary>
	public Transform[] m_ScalingObjects;
	
	/// <summary>
	/// The animation curve.
	/// </summary>
	public AnimationCurve SCurve = AnimationCurve.Linear(0.0F , 0.0F , 1.0F , 1.0F);
	
	/// <summary>
	/// The list with the scaling objects.
	/// </summary>
	private List<Transform> m_ScalingObjectsList = new List<Transform>();
	
	/// <summary>
	/// The start scale.
	/// </summary>
	public float m_fScaleStart;
	
	/// <summary>
	/// The end scale.
	/// </summary>
	public float m_fScaleEnd = 5;
	
	/// <summary>
	/// True if you want to directly start the animation, set it to false and call   /// StartAnimation(); if you need it later.
	/// </summary>
	public bool m_bPlayAnim;
	
	/// <summary>
	/// A delay value that you can set, if you want to start the animation /// later, without to delay it within the main scripts.
	/// </summary>
	public float m_fDelay;
	
	private float m_fInternDelay;
	public float m_fStartDelay;
	
	/// <summary>
	/// The scale factor, equals end - start.
	/// </summary>
	private float m_fScaleFactor;
	
	/// <summary>
	/// The local scale x of the new object.
	/// </summary>
	private float m_fLocalScaleX;

	/// <summary>
	/// The local scale y of the new object.
	/// </summary>
	private float m_fLocalScaleY;

	/// <summary>
	/// The local scale z of the new object.
	/// </summary>
	private float m_fLocalScaleZ;

	/// <summary>
	/// Not to be changed externaly.
	/// </summary>
	private float m_fSteps;

	/// <summary>
	/// The duration passed.
	/// </summary>
	private float m_fDurationPassed;

	/// <summary>
	/// If you want to call a specific method of a script after the animation 	/// has finished this is the script that shall be called.
	/// </summary>
	public MonoBehaviour m_CallbackScript;
	
	/// <summary>
	/// the function identifier.
	/// </summary>
	public string m_strCallbackIdent;
	
	/// <summary>
	/// The string parameter that is given to the callback function.
	/// </summary>
	public string m_strCallbackParam;

	/// <summary>
	/// The sound time.
	/// </summary>
	float m_fSoundTime;

	/// <summary>
	/// The delay.
	/// </summary>
	bool m_bDelay;
	
	/// <summary>
	/// Start sound
	/// </summary>
	public string m_strStartingSound;
	
	private bool m_bSoundPlayed;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		for( int i = 0; i < m_ScalingObjects.Length; ++i )
		{
			m_ScalingObjectsList.Add( m_ScalingObjects[i]);
		}

		if(m_bPlayAnim)
			StartAnimation();
		
		if( m_fDelay > 0.0f)
			m_bDelay = true;

		m_fSoundTime = 0;
	}
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
		if (Application.isLoadingLevel)
		{
			return;
		}
		
		
		if(m_bPlayAnim)
		{
			m_fDurationPassed += Time.deltaTime;
			m_fSoundTime += Time.deltaTime;

			if(m_fInternDelay > 0.0f)
			{
				m_fInternDelay -= Time.deltaTime;
				m_fDurationPassed = 0.0f;
				return;
			}
			
			if(!m_bSoundPlayed && m_strStartingSound != null && m_strStartingSound != "")
			{
				SoundManager.Play( m_strStartingSound );
				m_bSoundPlayed = true;
			}

			for( int o = 0; o < m_ScalingObjectsList.Count; ++o )
			{
				float fTime = m_fDurationPassed;

				if(m_bDelay)
				{
					fTime -= (m_fDelay* o);
					if(fTime < 0)
						fTime = 0;
				}
			
				if(fTime >= m_fDuration)
				{
					fTime = m_fDuration;
					
					if(m_bDelay)
					{
						if(o == m_ScalingObjectsList.Count - 1)
						{
							m_bPlayAnim = false;
							
							/// callback
							if(m_CallbackScript)
							{
								m_CallbackScript.SendMessage(m_strCallbackIdent, m_strCallbackParam);
								m_CallbackScript = null;
								m_strCallbackIdent = null;
								m_strCallbackParam = null;

							}
							
							
						}
					}
					else
					{
						m_bPlayAnim = false;
						/// callback
						if(m_CallbackScript)
						{
							m_CallbackScript.SendMessage(m_strCallbackIdent, m_strCallbackParam);
							m_CallbackScript = null;
							m_strCallbackIdent = null;
							m_strCallbackParam = null;
						}
					}
			}
				
			float fActualValue = SCurve.Evaluate(m_fSteps * fTime);

			fActualValue *= m_fScaleFactor;

			if(fActualValue == 0)
				fActualValue = 0.000001f;

				Axis axis = m_Axis;


				if(m_ScalingObjectsList[o] != null)
				{
					switch (axis) 
					{
						case Axis.X:
	
							m_ScalingObjectsList[o].localScale = new Vector3(
								m_fScaleStart + fActualValue, 
								m_fLocalScaleY, 
								m_fLocalScaleZ);
								break;


						case Axis.Y:
							m_ScalingObjectsList[o].localScale = new Vector3(
								m_fLocalScaleX, 
								m_fScaleStart + fActualValue,
								m_fLocalScaleZ);
							break;

						case Axis.Z:
							m_ScalingObjectsList[o].localScale = new Vector3(
								m_fLocalScaleX,
								m_fLocalScaleY, 
								m_fScaleStart + fActualValue);
				
									break;
				
						case Axis.XY:
							m_ScalingObjectsList[o].localScale = new Vector3(
								m_fScaleStart + fActualValue, 
								m_fScaleStart + fActualValue, 
								m_fLocalScaleZ);
							break;

						case Axis.XZ:
							m_ScalingObjectsList[o].localScale = new Vector3(
								m_fScaleStart + fActualValue, 
								m_fLocalScaleY, 
								m_fScaleStart + fActualValue);
							break;

						case Axis.YZ:
							m_ScalingObjectsList[o].localScale = new Vector3(
								m_fLocalScaleX, 
								m_fScaleStart + fActualValue, 
								m_fScaleStart + fActualValue);

							break;

						case Axis.XYZ:
							m_ScalingObjectsList[o].localScale = new Vector3(
								m_fScaleStart + fActualValue, 
								m_fScaleStart + fActualValue, 
								m_fScaleStart + fActualValue);
							break;
						default:
							break;
					}
				}
			}
		}

		if(!m_bPlayAnim) 
		{
			m_ScalingObjectsList.Clear();
			
			for( int i = 0; i < m_ScalingObjects.Length; ++i )
			{
				m_ScalingObjectsList.Add( m_ScalingObjects[i]);
			}
		}
	}
	
	/// <summary>
	/// Starts the animation.
	/// </summary>
	public void StartAnimation()
	{
		m_fSoundTime = 0;
		m_fDurationPassed = 0.0f;
		m_bPlayAnim = true;

		if(m_ScalingObjectsList.Count > 0)
		{

			m_fLocalScaleX = m_ScalingObjectsList[0].localScale.x;
			m_fLocalScaleY = m_ScalingObjectsList[0].localScale.y;
			m_fLocalScaleZ = m_ScalingObjectsList[0].localScale.z;
		}
		else
		{
			m_fLocalScaleX = 1;
			m_fLocalScaleY = 1;
			m_fLocalScaleZ = 1;
		}


		m_fSteps = 1.0f / m_fDuration;

		m_fScaleFactor = m_fScaleEnd - m_fScaleStart;

		m_fInternDelay = m_fStartDelay;

		m_bSoundPlayed = false;
	}
	
	/// <summary>
	/// Adds an animation object to the scaling list
	/// </summary>
	/// <param name="t">The animation object </param>
	/// <param name="bTemporary">True if the object shall only for the next animation to the list, otherwise set to false. </param>
	public void AddAnimObj( Transform t, bool bTemporary)
	{
		if(!bTemporary)
		{
			int size = m_ScalingObjects.Length; 
			Transform[] temp = new Transform[size];
			for( int i = 0; i < size; ++i)
			{
				temp[i] = m_ScalingObjects[i];
			}

			m_ScalingObjects = new Transform[size + 1];

			for( int i = 0; i < size; ++i)
			{
				m_ScalingObjects[i] = temp[i];
			}

			m_ScalingObjects[size] = t;
		}


		
		m_ScalingObjectsList.Add(t);
	}

	/// <summary>
	/// Removes an animation object from the scaling list
	/// </summary>
	/// <param name="t">The animation object</param>
	public void RemoveAnimObj( Transform t)
	{
		m_ScalingObjectsList.Remove(t);
	}
	
	
	/// <summary>
	/// Determines whether animation is in play
	/// </summary>
	/// <returns>true when the animation is in play</returns>
	public bool IsAnimating()
	{
		return m_bPlayAnim;
	}

	/// <summary>
	/// Stops the animation.
	/// </summary>
	public void StopAnimation()
	{
		m_bPlayAnim = false;
		m_ScalingObjectsList.Clear();
		
		for( int i = 0; i < m_ScalingObjects.Length; ++i )
		{
			m_ScalingObjectsList.Add( m_ScalingObjects[i]);
		}
	}

	/// <summary>
	/// Sets a new duration.
	/// </summary>
	/// <param name="fDuration">The new duration.</param>
	public void SetNewDuration( float fDuration )
	{
		m_fDuration = fDuration;
		m_fSteps = 1.0f / m_fDuration;
	}

	/// <summary>
	/// Resumes the animation.
	/// </summary>
	public void ResumeAnimation()
	{
		m_bPlayAnim = true;
	}
}
