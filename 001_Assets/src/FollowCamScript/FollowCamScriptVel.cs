using UnityEngine;

public partial class FollowCamScript
{
	/// <summary>
	/// Sets the steps of one FixedUpdate for moving (MOV_VEL) and rotating (ROT_VEL), times the speed
	/// when one was set, and how long a move lasts (SCALING_COUNT units at the default speed).
	/// </summary>
	void SetVel()
	{
		float fFactor = (m_fSpeed > 0.0f) ? m_fSpeed : 1.0f;
		float fMove = MOV_VEL * fFactor * Time.deltaTime;
		float fRotate = ROT_VEL * fFactor * Time.deltaTime;

		m_vMoveForward = new Vector3(0.0f, 0.0f, fMove);
		m_vMoveBackward = new Vector3(0.0f, 0.0f, -fMove);
		m_vMoveRight = new Vector3(fMove, 0.0f, 0.0f);
		m_vMoveLeft = new Vector3(-fMove, 0.0f, 0.0f);

		m_vRotateRight = new Vector3(0.0f, fRotate, 0.0f);
		m_vRotateLeft = new Vector3(0.0f, -fRotate, 0.0f);
		m_vRotateDown = new Vector3(fRotate, 0.0f, 0.0f);
		m_vRotateUp = new Vector3(-fRotate, 0.0f, 0.0f);
		m_vMaxRotate = m_vRotate * SCALING_COUNT;

		m_fMaxMovementTime = SCALING_COUNT / MOV_VEL;
	}
}
