using UnityEngine;

/// <summary>
/// Shows a tooltip in the infobar of the control center while the mouse is over the collider
/// of this object (MouseScript calls OnMouseEnter / OnMouseLeave), as ButtonScript does for buttons.
/// </summary>
public class ToolTipScript : MonoBehaviour
{
	/// <summary>
	/// Ident of the tooltip text
	/// </summary>
	public string m_strIdent = "";

	/// <summary>
	/// Param of the tooltip text
	/// </summary>
	public string m_strToolTipParam = "";

	/// <summary>
	/// False while the tooltip shall not be shown
	/// </summary>
	private bool m_bActive = true;

	private WS_ControlCenter m_ControlCenter;

	public void SetActive(bool bActive)
	{
		m_bActive = bActive;
	}

	public void OnMouseEnter()
	{
		if (m_bActive && GetControlCenter())
		{
			m_ControlCenter.ShowToolTip(m_strIdent, m_strToolTipParam);
		}
	}

	public void OnMouseLeave()
	{
		if (GetControlCenter())
		{
			m_ControlCenter.DestroyToolTip(m_strIdent, m_strToolTipParam);
		}
	}

	private WS_ControlCenter GetControlCenter()
	{
		if (!m_ControlCenter)
		{
			GameObject controlCenterObj = HelperFunctions.GetControlCenterObj();
			if (controlCenterObj)
			{
				m_ControlCenter = (WS_ControlCenter)controlCenterObj.GetComponent("WS_ControlCenter");
			}
		}
		return m_ControlCenter;
	}
}
