/*
 * Drives a camera transform through timed moves and rotations from FixedUpdate, and notifies a
 * callback component by SendMessage when each one finishes. A caller picks a move with
 * SetMoveDirection, or sets the vectors directly. FixedUpdate then translates the camera each
 * physics step, pins its height to the plane, and sends PositionReached once m_fMaxMovementTime
 * has elapsed. Rotation steps run only while no move is active and end with RotationReached.
 * m_fElapsedTime is shared by both paths and is reset on each completion.
 */
using UnityEngine;

public partial class FollowCamScript : MonoBehaviour
{
	
	//the following three variables can either be set in the unity IDE, or programmatically from another MonoBehaviour script
	
	public Component m_CallbackComponent;
	
	public Transform m_CamTransform;
	
    public Transform m_Plane;
	
	const float ROT_VEL = 40.0f;	//default rotation speed (degrees per second)
	
	const float MOV_VEL = 20.0f;	//default movement speed (units per second)
	
	const float SCALING_COUNT = 15.0f;  //an arbitrarily chosen, unspired, but eminently useful number
	
	/// <summary>
	/// Added to the plane's y on every move step, so the camera stays 0.5 units above the plane
	/// whatever the y component of the translation vector is.
	/// </summary>
	const float HEIGHT_ABOVE_PLANE = 0.5f;
	
	
	float m_fSpeed;
	
	float m_fMaxMovementTime;
	
	float m_fElapsedTime;
	
	Vector3 m_vRotate;
	
	Vector3 m_vMove;
	
	Vector3 m_vMoveForward;
	
	Vector3 m_vMoveBackward;
	
	Vector3 m_vMoveLeft;
	
	Vector3 m_vMoveRight;
	
	Vector3 m_vRotateLeft;
	
	Vector3 m_vRotateRight;
	
	Vector3 m_vRotateUp;
	
	Vector3 m_vRotateDown;
	
	Vector3 m_vMaxRotate;
	
	bool m_bRotate = false;
	
	bool m_bMove = false;
	
	bool m_bInitialize = false;

	void FixedUpdate ()
	{	
		if (m_bRotate || m_bMove) {
			// SetVel runs only once, on the first physics step that has a move or rotation to do,
			// before any vector is applied.
			if (!m_bInitialize) {
				SetVel ();
				m_bInitialize = true;
			}
			
			if (m_bMove) {
				// Time.deltaTime inside FixedUpdate is the fixed step, so with a 0.02 s step and
				// m_fMaxMovementTime of 1.0 the camera gets about 50 translations before the
				// callback.
				if (m_fElapsedTime >= m_fMaxMovementTime) {
					m_bMove = false;
					m_CallbackComponent.SendMessage ("PositionReached");
					m_fElapsedTime = 0.0f;
					
				} else {		//MOVE
					
					if (m_bMove)
						m_CamTransform.Translate (m_vMove);
					
					Vector3 Temp = m_CamTransform.position;
					Temp.y = m_Plane.position.y + HEIGHT_ABOVE_PLANE;
					m_CamTransform.position = Temp;
					
					m_fElapsedTime += Time.deltaTime;
				}
				
            
				
			} else if (m_bRotate) {
				// Right and down steps subtract from m_vMaxRotate until its dot product with the
				// camera position turns negative; left and up steps wait for it to turn positive.
				// Any other m_vRotate matches neither branch, so m_bRotate stays set and no
				// message is sent.
				if ((m_vRotate == m_vRotateRight) || (m_vRotate == m_vRotateDown)) {
					if (Vector3.Dot (m_CamTransform.position, m_vMaxRotate) < 0) {
						m_bRotate = false;
						m_CallbackComponent.SendMessage ("RotationReached");
						m_fElapsedTime = 0.0f;
						
					} else {
						m_vMaxRotate -= m_vRotate;
						
						if (m_bRotate)
							m_CamTransform.Rotate (m_vRotate);
					}
					
				} else if ((m_vRotate == m_vRotateLeft) || (m_vRotate == m_vRotateUp)) {
					if (Vector3.Dot (m_CamTransform.position, m_vMaxRotate) > 0) {
						
						m_bRotate = false;
						m_CallbackComponent.SendMessage ("RotationReached");
						m_fElapsedTime = 0.0f;
						
					} else {
						m_vMaxRotate -= m_vRotate;
						if (m_bRotate)
							m_CamTransform.Rotate (m_vRotate);
					}
				}
			}
		}
	}
	
	public void SetMoveDirection (int iDirection)
	{
		//assign one of the four cardinal vectors to CameraMovement based on the value of iDirection.  
		switch (iDirection) {	
		case 0:	//forward
			m_vMove = m_vMoveForward;
			break;
		case 1:	//backward
			m_vMove = m_vMoveBackward;
			break;
		case 2:	//right
			m_vMove = m_vMoveRight;
			break;
		case 3:	//left
			m_vMove = m_vMoveLeft;
			break;
		// Unknown codes log and return before m_bMove is set, so no move starts and the elapsed
		// time is left as it was.
		default:   
			Debug.Log ("setMoveDirection error: iDirection");
			return;
		}
		m_bMove = true;
		m_fElapsedTime = 0.0f;
	}
	
	public float GetSpeed ()
	{
		return m_fSpeed;
	}
	
	public void SetSpeed (float fNewSpeed)
	{
		m_fSpeed = fNewSpeed;
	}
	
	public Vector3 GetCameraPosition ()
	{
		return m_CamTransform.position;
	}
	
	public void SetCameraPosition (Vector3 v)
	{
		m_CamTransform.position = v;
	}
	
	public Vector3 GetMovementVector ()
	{
		return m_vMove;
	}
	
	public void SetMovementVector (Vector3 v)
	{
		m_vMove = v;
	}
	
	public Vector3 GetRotationVector ()
	{
		return m_vRotate;
	}
	
	public void SetRotationVector (Vector3 v)
	{
		m_vRotate = v;
	}
}
