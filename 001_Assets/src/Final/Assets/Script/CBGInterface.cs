using UnityEngine;

/// <summary>
/// Base for button receivers. It pairs each release with the last press and can block input to the
/// subclass.
/// </summary>
public abstract class CBGInterface : MonoBehaviour
{

	/// <summary>
	/// Button Ident
	/// </summary>
	string m_strDownIdent;

    /// <summary>
    /// Button-Parameter
    /// </summary>
    string m_strDownParam;

    /// <summary>
    /// Flag for waiting of mouse down
    /// </summary>
    bool m_bMouseDown;

    /// <summary>
    /// The m_input possible.
    /// </summary>
    private bool m_bInputPossible = true;
    
    public GameObject m_SceneRoot;
	
	public void Activate(bool bActive)
	{
		// m_SceneRoot must be assigned.
		m_SceneRoot.SetActiveRecursively(bActive);
	}

    /// <summary>
    /// Is called when a button is released
    /// </summary>
    /// <param name='strIdent'>
    /// The Button-Ident
    /// </param>
    /// <param name='strCallbackParam'>
    /// An optional parameter
    /// </param>
    public void ButtonWasReleased ( string strIdent, string strCallbackParam )
	{
		// The down flag is cleared before the match check, so each press allows at most one
		// release.
		if (!m_bMouseDown) 
		{
			return;
		}
		m_bMouseDown = false;
		// Releasing over a different button, or with a different parameter, than the one pressed
		// is ignored.
		if ((strIdent != m_strDownIdent) || (strCallbackParam != m_strDownParam)) 
		{
			return;
		}
		// BG_Quit goes to Exit(false) even while input is switched off. It never reaches
		// ButtonDown or ButtonRelease.
		if (strIdent == "BG_Quit" )
		{
			Exit(false);
		}
		else
		{
            if ( m_bInputPossible )
			ButtonRelease ( strIdent, strCallbackParam );
		}
	}
	
	public abstract void ButtonRelease ( string strIdent, string strCallbackParam );

    /// <summary>
    /// Is called when a button is pressed
    /// </summary>
    /// <param name='strIdent'>
    /// The buttons ident
    /// </param>
    /// <param name='strCallbackParam'>
    /// An optional Parameter
    /// </param>
    public void ButtonWasDown ( string strIdent, string strCallbackParam )
	{
		// The press is recorded even while input is off, so the release check still pairs
		// correctly.
		m_strDownIdent = strIdent;
		m_strDownParam = strCallbackParam;
		m_bMouseDown = true;
		if (strIdent == "BG_Quit" )
		{
			return;
		}
        if ( m_bInputPossible )
		    ButtonDown ( strIdent, strCallbackParam );
	}
	
	/// <summary>
	/// Is called when a button is pressed. 
	/// Overload this method to react to button press events.
	/// </summary>
	/// <param name='strIdent'>
	/// Buttons ident
	/// </param>
	/// <param name='strCallbackParam'>
	/// An optional Parameter.
	/// </param>
	public abstract void ButtonDown ( string strIdent, string strCallbackParam );

	/// <summary>
	/// Does nothing by default. Is called when the mouse enters a button.
	/// Overlaod this method to react to mouse enter events.
	/// </summary>
	/// <param name='strIdent'>
	/// Idents of th buttons.
	/// </param>
	/// <param name='strParam'>
	/// An optional param.
	/// </param>
	public virtual void MouseEnter ( string strIdent, string strParam )
	{
	}
	
	/// <summary>
	/// Does nothing by default. Is called when the mouse leaves a button.
	/// Overlaod this method to react to mouse leave events.
	/// </summary>
	/// <param name='strIdent'>
	/// Ident of the button.
	/// </param>
	/// <param name='strParam'>
	/// An optional param.
	/// </param>
	public virtual void MouseLeave ( string strIdent, string strParam )
	{
	}

	/// <summary>
	/// Sets the m_input possible.
	/// </summary>
	/// <param name='b'>
	/// B.
	/// </param>
	public void SetInput ( bool b )
	{
		m_bInputPossible = b;
	}

	/// <summary>
	/// Gets the m_input possible.
	/// </summary>
	/// <returns>
	/// The m_input possible.
	/// </returns>
	public bool GetInput()
	{
		return m_bInputPossible;
	}
	

	/// <summary>
	/// Sets the name of the compare profile.
	/// </summary>
	/// <param name='strProfile'>
	/// String profile.
	/// </param>
	/// <param name='strOriginalProfile'>
	/// String original profile.
	/// </param>
	public virtual void SetCompareProfileName ( string strProfile, string strOriginalProfile )
	{
	}

    public virtual void CanceledCompare()
    {
    }

    /// <summary>
    /// Eventies the finished.
    /// </summary>
    /// <param name='strIdent'>
    /// String ident.
    /// </param>
    public virtual void EventFinished ( string strIdent )
	{
	}
	
	/// <summary>
	///   Deactivates all drop down.
	/// </summary>
	/// <returns>
	/// The all drop downs.
	/// </returns>
	public virtual void DeactivateAllDropDowns ()
	{
	}
	
	/// <summary>
	/// Checks for correct date.
	/// </summary>
	/// <returns>
	/// The for correct date.
	/// </returns>
    public virtual void CheckForCorrectDate ()
    {
	}
	
	/// <summary>
	/// Gets the compare game identifier.
	/// </summary>
	/// <returns>
	/// The compare game identifier.
	/// </returns>
	/// <param name='strIdent'>
	/// String ident.
	/// </param>
	public virtual void GetCompareGameIdent ( ref string strIdent )
	{
	}

	/// <returns>
	/// The game interface.
	/// </returns>
	public virtual bool IsGameInterface()
	{
		return false;
	}

	public abstract void Exit(bool bRegular);
}
