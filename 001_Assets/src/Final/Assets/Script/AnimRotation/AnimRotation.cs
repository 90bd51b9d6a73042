using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Turns the listed transforms from m_fStartAngle to m_fEndAngle over m_fDuration along SCurve, on
/// top of whatever rotation they already have.
/// </summary>
public class AnimRotation : MonoBehaviour {

	/// <summary>
	/// Rotation axis.
	/// </summary>
	public enum Axis{X , Y , Z, XY};

	/// <summary>
	/// The duration of the rotation.
	/// </summary>
	public float m_fDuration;

	/// <summary>
	/// The rotation object.
	/// </summary>
	public Transform[] m_RotationObject;

	/// <summary>
	/// The rotation axis.
	/// </summary>
	public Axis m_Axis;

	/// <summary>
	/// The animation curve.
	/// </summary>
	public AnimationCurve SCurve = AnimationCurve.Linear(0.0F , 0.0F , 1.0F , 1.0F);

	/// <summary>
	/// The list with the rotation objects.
	/// </summary>
	private List<Transform> m_RotationObjectsList = new List<Transform>();

	/// <summary>
	/// The start angle.
	/// </summary>
	public float m_fStartAngle;

	/// <summary>
	/// The end angle.
	/// </summary>
	public float m_fEndAngle = 360;

	/// <summary>
	/// True if you want to directly start the animation, set it to false and call     ///StartAnimation(); if you need it later.
	/// </summary>
	public bool m_bPlayAnim;

	/// <summary>
	/// A delay value that you can set, if you want to start the animation 	/// later, without to delay it within the main scripts.
	/// </summary>
	public float m_fDelay;

	/// <summary>
	/// Not to be changed externaly.
	/// </summary>
	private float m_fSteps;

	/// <summary>
	/// The duration passed.
	/// </summary>
	private float m_fDurationPassed;

	/// <summary>
	/// The current rotation.
	/// </summary>
	private float m_fCurrentRotation;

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
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		for( int i = 0; i < m_RotationObject.Length; ++i )
		{
			m_RotationObjectsList.Add( m_RotationObject[i]);
		}

		if(m_bPlayAnim)
			StartAnimation();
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

		// m_fDelay is used up only once. It counts down even while nothing plays, so it does not
		// delay later StartAnimation calls.
		if( m_fDelay > 0.0f)
		{
			m_fDelay -= Time.deltaTime;
			return;
		}

		m_fDurationPassed += Time.deltaTime;

		if(m_bPlayAnim)
		{
			// Elapsed time is clamped so the last frame lands exactly on m_fEndAngle. The callback
			// fires first and is then cleared, so it fires only once until SetCallback is called
			// again.
			if(m_fDurationPassed >= m_fDuration)
			{
				m_fDurationPassed = m_fDuration;
				m_bPlayAnim = false;

				/// callback
				if(m_CallbackScript)
				{
					m_CallbackScript.SendMessage(m_strCallbackIdent, m_strCallbackParam);
					m_CallbackScript = null;
				}
			}
				
			// m_fSteps is 1 / m_fDuration, so the curve is read over 0..1. Example: duration 2 s,
			// 0.5 s passed gives 0.25; with a linear curve from 0 to 360 that is 90 degrees.
			float fActualValue = SCurve.Evaluate(m_fSteps * m_fDurationPassed);
			fActualValue = (fActualValue * (m_fEndAngle - m_fStartAngle)) + m_fStartAngle;

			
			for(int i = 0; i < m_RotationObjectsList.Count; ++i)
			{
				switch (m_Axis) 
				{
				case Axis.X:
					// Rotate is relative, so only the change since the last frame is applied.
					m_RotationObjectsList[i].Rotate((fActualValue - m_fCurrentRotation), 0.0f, 0.0f);
					break;
				case Axis.Y:
					m_RotationObjectsList[i].Rotate(0.0f, (fActualValue - m_fCurrentRotation), 0.0f);
					break;
				case Axis.Z:
					m_RotationObjectsList[i].Rotate(0.0f, 0.0f, (fActualValue - m_fCurrentRotation ));
					break;
				case Axis.XY:
					m_RotationObjectsList[i].Rotate(
						(fActualValue - m_fCurrentRotation), 
						(fActualValue - m_fCurrentRotation), 0.0f);
					break;
				default:
					break;
				}
			}

			m_fCurrentRotation = fActualValue;
		}

		// While stopped, the list is rebuilt from the array every frame. Objects added with
		// bTemporary are therefore dropped when the animation ends, and must be added after
		// StartAnimation to take part.
		if(!m_bPlayAnim) 
		{
			m_RotationObjectsList.Clear();

			for( int i = 0; i < m_RotationObject.Length; ++i )
			{
				m_RotationObjectsList.Add( m_RotationObject[i]);
			}
		}
	}

	/// <summary>
	/// Starts the animation.
	/// </summary>
	public void StartAnimation()
	{
		m_fCurrentRotation = 0.0f;
		m_fDurationPassed = 0.0f;
		// m_fDuration must be positive.
		m_fSteps = 1.0f / m_fDuration;
		m_bPlayAnim = true;
	}

	/// <summary>
	/// Adds an animation object to the rotation list
	/// </summary>
	/// <param name="t">The animation object </param>
	/// <param name="bTemporary">True if the object shall only for the next animation to the list, otherwise set to false. </param>
	public void AddAnimObj( Transform t, bool bTemporary)
	{
		if(!bTemporary)
		{
			// The array grows by one, so permanent objects survive every list rebuild.
			int size = m_RotationObject.Length; 
			Transform[] temp = new Transform[size];
			for( int i = 0; i < size; ++i)
			{
				temp[i] = m_RotationObject[i];
			}

			m_RotationObject = new Transform[size + 1];

			for( int i = 0; i < size; ++i)
			{
				m_RotationObject[i] = temp[i];
			}

			m_RotationObject[size] = t;
		}

		m_RotationObjectsList.Add(t);
	}

	/// <summary>
	/// Empties the Rotation Objects list.
	/// </summary>
	public void ClearList()
	{
		// This resets the list to the permanent objects; it does not leave it empty.
		m_RotationObjectsList.Clear();

		for( int i = 0; i < m_RotationObject.Length; ++i )
		{
			m_RotationObjectsList.Add( m_RotationObject[i]);
		}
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
	}

	/// <summary>
	/// Sets the callback.
	/// </summary>
	/// <param name="Script">Script.</param>
	/// <param name="strIdent">String ident.</param>
	/// <param name="strParam">String parameter.</param>
	public void SetCallback( MonoBehaviour Script, string strIdent, string strParam)
	{
		m_CallbackScript = Script;
		m_strCallbackIdent = strIdent;
		m_strCallbackParam = strParam;
	}
}
