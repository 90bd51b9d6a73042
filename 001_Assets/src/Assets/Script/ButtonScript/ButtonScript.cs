using UnityEngine;

/// <summary>
/// Button that swaps the "_MainTex" texture of its own material for the mouse states, sends
/// tooltips to WS_ControlCenter and passes presses to a CBGInterface.
/// </summary>
public class ButtonScript : MonoBehaviour 
{
	
	private const float FADING_IN_OUT = 0.1f;
	
	/// <summary>
	/// Seconds between SetTrueFalseTex and the switch to the correct or false texture in Update.
	/// </summary>
	private const float TRUE_FALSE_DELAY = 0.3f;

	/// <summary>
	/// Texture for the inactive state.
	/// </summary>
	public Texture m_TexInactiv;

	/// <summary>
	/// Texture for the hover state.
	/// </summary>
	public Texture m_TexHover;

	/// <summary>
	/// Texture for the pressed state.
	/// </summary>
	public Texture m_TexPressed;
	
	/// <summary>
	/// Texture for correct state.
	/// </summary>
	public Texture m_TexCorrect;
	
	/// <summary>
	/// Texture for false state.
	/// </summary>
	public Texture m_TexFalse;

	/// <summary>
	/// Texture for the Icon
	/// </summary>
	public Texture m_TexIcon;

	/// <summary>
	/// Backup Texture for the inactive state.
	/// </summary>
	Texture m_TexInactivStorage;
	
	/// <summary>
	/// Backup Texture for the hover state.
	/// </summary>
	Texture m_TexHoverStorage;
	
	/// <summary>
	/// Backup Texture for the pressed state.
	/// </summary>
	Texture m_TexPressedStorage;

	/// <summary>
	/// CBG Interface script component
	/// </summary>
	public CBGInterface m_CallbackComponent;
	
	/// <summary>
	/// Control Center.
	/// </summary>
	WS_ControlCenter m_ControlCenter;

	/// <summary>
	/// The text to be displayed
	/// </summary>
	string m_strText;
	
	/// <summary>
	/// Defines how text should be displayed
	/// </summary>
	public string m_strButtonText;
	
	/// <summary>
	/// Id in string table
	/// </summary>
	public string m_strLocalizationTag;
	
	/// <summary>
	/// Ident send to the CBG interface script
	/// </summary>
	public string m_strIdent;
	
	/// <summary>
	/// Param send to the CBG interface script
	/// </summary>
	public string m_strCallbackParam;
	
	/// <summary>
	/// Ident string that is send to the control center script when the mouse hovers above the button
	/// </summary>
	public string m_strToolTipIdent;
	
	/// <summary>
	/// Param string that is send to the control center script when the mouse hovers above the button
	/// </summary>
	public string m_strToolTipParam;
	
	/// <summary>
	/// Ident string that is send to the control center script when the mouse hovers above the deactivated button
	/// </summary>
	public string m_strBlockedToolTipIdent;
	
	/// <summary>
	/// Param string that is send to the control center script when the mouse hovers above the deactivated button
	/// </summary>
	public string m_strBlockedToolTipParam;
	
	/// <summary>
	/// Sound effect for ButtonDown
	/// </summary>
	public string[] m_strSoundDown;
	
	/// <summary>
	/// Sound effect for ButtonRelease
	/// </summary>
	public string m_strSoundRelease;
	
	/// <summary>
	/// The transform with the button texture components
	/// </summary>
	public Transform m_ButtonTransform;
	
	/// <summary>
	/// Transform with the collider object
	/// </summary>
	public Transform m_CollisionPlane;
	
	/// <summary>
	/// Transform with the icon plane
	/// </summary>
	public Transform m_IconPlane;
	
	/// <summary>
	/// Transform with the button text
	/// </summary>
	public Transform m_TextTransform;

	/// <summary>
	/// Text component attached to the text transform
	/// </summary>
	private TextMesh m_ButtonTextMesh;
	
	/// <summary>
	/// True if this script shall have used its texture sets even if there are blocked
	/// </summary>
	public bool m_bOverrideBlock;
	
	/// <summary>
	/// True when the check flag shall be displayed
	/// </summary>
	private bool m_bSetTrueFalse;
	
	/// <summary>
	/// True if the flag were right otherwise false
	/// </summary>
	private bool m_bTrueFalseFlag;
	
	/// <summary>
	/// I can be increased or decreased between 0 and 1
	/// 1 means no fading at all
	/// </summary>
	float m_fFadingValue;

	/// <summary>
	/// A timer for when check flag should be displayed
	/// </summary>
	float m_fTrueFalseTimer;
	
	/// <summary>
	/// True when the button is pressable
	/// </summary>
	private bool m_bActive = true;
	
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start () 
	{
		// The inactive texture is shown from the start, before any mouse event.
		Material buttonMaterial = renderer.material;
		
		if( buttonMaterial )
			buttonMaterial.SetTexture( "_MainTex", m_TexInactiv );
		
		if( m_TextTransform != null )
		{
			m_ButtonTextMesh = (TextMesh)m_TextTransform.GetComponent( "TextMesh" );
            if (m_ButtonTextMesh != null)
            {
                if (m_strButtonText != "")
                {
                    m_ButtonTextMesh.text = m_strButtonText;
                }
            }
            else
            {
                Debug.Log("Start error: m_ButtonTextMesh is null!");
            }
		}	
		
		if( m_strButtonText != "" && m_ButtonTextMesh != null )
		{
			m_ButtonTextMesh.text = m_strButtonText;
			
			// A localization tag wins over m_strButtonText, but it is only looked up when
			// m_strButtonText is not empty.
			if( m_strLocalizationTag != "" )
			{
				m_ButtonTextMesh.text = "";
				m_ButtonTextMesh.text = HelperFunctions.GetLocalization().GetLocalized( m_strLocalizationTag );
			}
		}
		
		// With no icon texture the icon plane is hidden; SetButtonIconTex shows it again.
		if( m_TexIcon != null )
			m_IconPlane.renderer.material.SetTexture( "_MainTex", m_TexIcon );
		else
			if( m_IconPlane != null && m_IconPlane.renderer != null )
				m_IconPlane.renderer.enabled = false; 

		// These copies are taken once, here. SetBlockTex(false) and SetNormalTex restore from
		// them, so both return to the textures that were set when Start ran.
		m_TexInactivStorage = m_TexInactiv;
		m_TexHoverStorage = m_TexHover;
		m_TexPressedStorage = m_TexPressed;
	}
	
	
	/// <summary>
	/// Update this instance.
	/// </summary>
	void Update () 
	{
		// Update does work only while a true/false result is waiting to be shown.
		if( m_bSetTrueFalse == false )
			return;

		m_fTrueFalseTimer -= Time.deltaTime;

		// The timer starts at TRUE_FALSE_DELAY, so 0.3 s is about 18 frames at 60 fps.
		if( m_fTrueFalseTimer > 0.0f)
			return;

		// All three state textures are replaced, so the later hover, leave and press events keep
		// showing the result.
		if(!m_bTrueFalseFlag)
		{
			m_TexPressed = m_TexFalse;
			m_TexInactiv = m_TexFalse;
			m_TexHover = m_TexFalse;

			Material buttonMaterial = renderer.material;
			
			if( buttonMaterial )
				buttonMaterial.SetTexture( "_MainTex", m_TexFalse );
		}
		else
		{
			m_TexPressed = m_TexCorrect;
			m_TexInactiv = m_TexCorrect;
			m_TexHover = m_TexCorrect;
			Material buttonMaterial = renderer.material;
			
			if( buttonMaterial )
				buttonMaterial.SetTexture( "_MainTex", m_TexCorrect );
		}
		// Cleared so the swap runs once for each SetTrueFalseTex call.
		m_bSetTrueFalse = false;

		// The control center is found by object name and cached for the tooltip calls.
		if( !m_ControlCenter )
		{
			GameObject ControlCenterObj = GameObject.Find( "WS_ControlCenter" );

			if( ControlCenterObj )
				m_ControlCenter = (WS_ControlCenter)ControlCenterObj.GetComponent( "WS_ControlCenter" );
		}
	}
	
	/// <summary>
	/// Method that is called when the mouse enters the collider area
	/// </summary>
	public void OnMouseEnter()
	{
		// An active button without a hover texture does nothing on enter: no texture change, no
		// tooltip and no callback.
		if(m_TexHover != null && m_bActive)
		{
			Material buttonMaterial = renderer.material;
			
				if( buttonMaterial )
				   buttonMaterial.SetTexture( "_MainTex", m_TexHover );
				else
					Debug.LogError( "Material not found for hover state" );


			if(m_ControlCenter)
			{
				m_ControlCenter.ShowToolTip(m_strToolTipIdent, m_strToolTipParam );
			}
			else
			{
				GameObject ControlCenterObj = GameObject.Find( "WS_ControlCenter" );

				if( ControlCenterObj )
				{
					m_ControlCenter = (WS_ControlCenter)ControlCenterObj.GetComponent( "WS_ControlCenter" );


						// The found object is cached, so later events skip the name search.
						m_ControlCenter.ShowToolTip(m_strToolTipIdent, m_strToolTipParam );
				}
			}
				if(m_CallbackComponent)
					m_CallbackComponent.MouseEnter(m_strIdent, m_strCallbackParam);
		}
		else if(m_bActive == false)
		{
			if(m_ControlCenter)
			{
				m_ControlCenter.ShowToolTip(m_strBlockedToolTipIdent, m_strBlockedToolTipParam );
			}
			else
			{
				GameObject ControlCenterObj = GameObject.Find( "WS_ControlCenter" );
				
				if( ControlCenterObj )
				{
					m_ControlCenter = (WS_ControlCenter)ControlCenterObj.GetComponent( "WS_ControlCenter" );
					
					m_ControlCenter.ShowToolTip(m_strBlockedToolTipIdent, m_strBlockedToolTipParam );
				}
			}
		}
	}
	
	/// <summary>
	/// Method called when the mouse leaves the maous collider area
	/// </summary>
	public void OnMouseLeave()
	{
		// Leaving an active button removes the tooltip with the button's ident and parameter. A
		// blocked button passes empty strings.
		if(m_TexInactiv != null && m_bActive)
		{
			Material buttonMaterial = renderer.material;
			
				if( buttonMaterial )
				   buttonMaterial.SetTexture( "_MainTex", m_TexInactiv );
				else
					Debug.LogError( "Material not found for normal state" );

			if( m_ControlCenter )
			{
				m_ControlCenter.DestroyToolTip( m_strIdent, m_strCallbackParam );
			}
			else
			{
				GameObject ControlCenterObj = GameObject.Find( "WS_ControlCenter" );
				
				if( ControlCenterObj )
				{
					m_ControlCenter = (WS_ControlCenter)ControlCenterObj.GetComponent( "WS_ControlCenter" );
					
					m_ControlCenter.DestroyToolTip( m_strIdent, m_strCallbackParam );
				}
			}
				if(m_CallbackComponent)
					m_CallbackComponent.MouseLeave(m_strIdent, m_strCallbackParam);
		}
		else if(m_bActive == false)
		{
			if( m_ControlCenter )
				m_ControlCenter.DestroyToolTip( "", "" );
			else
			{
				GameObject ControlCenterObj = GameObject.Find( "WS_ControlCenter" );
				
				if( ControlCenterObj )
				{
					m_ControlCenter = (WS_ControlCenter)ControlCenterObj.GetComponent( "WS_ControlCenter" );
					
					m_ControlCenter.DestroyToolTip( "", "" );
				}
			}
		}
	}
	
	/// <summary>
	/// Method called on mouse down with left mouse button
	/// </summary>
	public void OnMouseDown()
	{
		// One entry of m_strSoundDown is picked at random and played.
		if( m_strSoundDown != null && m_strSoundDown.Length > 0 && m_bActive)
		{
			int iSoundNumber = HelperFunctions.GetRandomNumber( 0, m_strSoundDown.Length );
			SoundManager.Play( m_strSoundDown[iSoundNumber] );
		}

		// An active button also plays the click sound, except when the first entry is the burst
		// sound. In that case only the chosen sound plays.
		if(m_bActive)
		{
			if( m_strSoundDown != null && m_strSoundDown.Length > 0 )
			{
				if(m_strSoundDown[0] != "bg_sfx_34_tg_ burst")
				   SoundManager.Play( "bg_sfx_02_ui_click" );
			}
			else
				SoundManager.Play( "bg_sfx_02_ui_click" );
		}
		else
		{
			// A blocked button plays the deny sound only when m_strSoundDown has entries; with
			// none it stays silent.
			if( m_strSoundDown != null && m_strSoundDown.Length > 0 )
			{
				if(m_strSoundDown[0] != "bg_sfx_34_tg_ burst")
					SoundManager.Play( "bg_sfx_03_ui_deny" );
				else
					SoundManager.Play( "bg_sfx_03_ui_deny" );
			}
		}

		// ButtonWasDown is sent only from an active button that has a pressed texture.
		if(m_TexPressed != null && m_bActive)
		{
			Material buttonMaterial = renderer.material;
			
			if( buttonMaterial )
				buttonMaterial.SetTexture( "_MainTex", m_TexPressed );
			
			if(m_CallbackComponent)
				m_CallbackComponent.ButtonWasDown(m_strIdent, m_strCallbackParam);
		}
	}
	
	/// <summary>
	/// Method that is called when mouse button one is released while the cursor is within the collider of this script
	/// </summary>
	public void OnMouseRelease()
	{
		if(m_strSoundRelease != null && !m_strSoundRelease.Equals("") && m_bActive )
		{
			SoundManager.Play( m_strSoundRelease );
		}

		// ButtonWasReleased is sent only under the same conditions as hover. CBGInterface then
		// ignores it unless it matches the last ButtonWasDown.
		if(m_TexHover != null && m_bActive)
		{
			Material buttonMaterial = renderer.material;
			
			if( buttonMaterial )
				buttonMaterial.SetTexture( "_MainTex", m_TexHover );
			
			if(m_CallbackComponent)
				m_CallbackComponent.ButtonWasReleased(m_strIdent, m_strCallbackParam);
		}

		// This runs whether the button is active or not, but only once the control center has been
		// cached by an earlier event. No name search is done here.
		if( m_ControlCenter != null)
		{
			if(m_ControlCenter.m_MouseScript != null)
			{
				m_ControlCenter.m_MouseScript.SetHoverToNull();
			}

			m_ControlCenter.DestroyToolTip();
		}


	}
	
	/// <summary>
	/// Sets the button icon tex.
	/// </summary>
	/// <param name='iconTex'>
	/// Icon tex.
	/// </param>
	public void SetButtonIconTex( Texture iconTex )
	{
		m_TexIcon = iconTex;
		// Needs m_IconPlane to be assigned.
		m_IconPlane.renderer.material.SetTexture( "_MainTex", m_TexIcon );
		m_IconPlane.renderer.enabled = true;
	}
	
	/// <summary>
	/// Changes the texture set of the button
	/// </summary>
	/// <param name="texNormal">The normal texture.</param>
	/// <param name="texHover">The hover texture.</param>
	/// <param name="texPressed">The pressed texture.</param>
	public void ChangeTextureSet(Texture texNormal, Texture texHover, Texture texPressed)
	{
		// The storage copies are not updated here. SetNormalTex and SetBlockTex(false) still
		// restore the textures from Start.
		m_TexInactiv = texNormal;
		m_TexHover = texHover;
		m_TexPressed = texPressed;

		renderer.material.SetTexture( "_MainTex", m_TexInactiv );

		// Shows the hover state at once. This also raises the tooltip and the MouseEnter callback,
		// even when the cursor is not over the button.
		OnMouseEnter();
	}
	
	/// <summary>
	/// Sets the text of the button.
	/// </summary>
	/// <param name="strNewText">The new text to display.</param>
	public void SetButtonText( string strNewText )
	{
		// The text mesh is looked up here as well, in case this is called before Start.
		if( m_ButtonTextMesh == null)
			m_ButtonTextMesh = (TextMesh)m_TextTransform.GetComponent( "TextMesh" );

		m_strText = strNewText;
		m_ButtonTextMesh.text = m_strText;
		// A button that shows text hides its icon.
		if(m_IconPlane)
			m_IconPlane.renderer.enabled = false;
	}
	
	/// <summary>
	/// Gets the text of the button.
	/// </summary>
	/// <returns>The button.</returns>
	public string GetButtonText()
	{
		if( m_ButtonTextMesh == null)
			m_ButtonTextMesh = (TextMesh)m_TextTransform.GetComponent( "TextMesh" );

		return m_ButtonTextMesh.text;
	}
	
	/// <summary>
	/// Sets the visibility and collider status of the button
	/// </summary>
	/// <param name="bFlag">True if the button shall be visible.</param>
	/// <param name="bCollider">True if the button collider shall be active.</param>
	public void SetVisible( bool bFlag, bool bCollider)
	{
		if( m_ButtonTransform )
			m_ButtonTransform.renderer.enabled = bFlag;
		
		if( m_CollisionPlane )
		{
			m_CollisionPlane.renderer.enabled = bFlag;

			// Local z 0.002 puts the collider back in place.
			if(bCollider)
				m_CollisionPlane.localPosition = new Vector3(0, 0, 0.002f);

			// When both flags are false the collider is moved far away in world space, out of
			// reach of the mouse. Visible but non-collidable leaves it in place and only clears
			// m_bActive.
			if(!bCollider && !bFlag)
				m_CollisionPlane.position = new Vector3(100000000, 1000000000, 1000000000);
		}
		
		if( m_IconPlane )
			m_IconPlane.renderer.enabled = bFlag;
		
		if( m_TextTransform )
			m_TextTransform.renderer.enabled = bFlag;
		
		if( m_ButtonTextMesh )
			m_ButtonTextMesh.renderer.enabled = bFlag;
		
		// Whether the button can be pressed follows the collider flag, not visibility.
		m_bActive = bCollider;
	}
	
	
	/// <summary>
	/// Gets the transform of the button transform
	/// </summary>
	/// <returns>The button transform</returns>
	public Transform GetTransform()
	{
		return m_ButtonTransform;
	}
	
	/// <summary>
	/// Sets / resets the wrong texture
	/// </summary>
	/// <param name="b">True if the wrong texture shall be displayed</param>
	public void SetBlockTex( bool b )
	{
		// Blocking shows the false texture for every state. Unblocking restores the Start-time set
		// and makes the button pressable again.
		m_bActive = !b;

		if( !b )
		{
			m_TexPressed = m_TexPressedStorage;
			m_TexInactiv = m_TexInactivStorage;
			m_TexHover = m_TexHoverStorage;
			
			Material buttonMaterial = renderer.material;	
			if( buttonMaterial )
				buttonMaterial.SetTexture( "_MainTex", m_TexInactiv );
		}
		else
		{
			m_TexPressed = m_TexFalse;
			m_TexInactiv = m_TexFalse;
			m_TexHover = m_TexFalse;
			
			Material buttonMaterial = renderer.material;	
			if( buttonMaterial )
				buttonMaterial.SetTexture( "_MainTex", m_TexFalse );
		}
	}

	/// <summary>
	/// Sets the check flag
	/// </summary>
	/// <param name="bTrueFalse">True when the flag should be correct that means checked</param>
	public void SetTrueFalseTex(bool bTrueFalse)
	{
		m_bSetTrueFalse = true;
		m_bTrueFalseFlag = bTrueFalse;
		// Calling again within the delay restarts the timer, and the last flag passed wins.
		m_fTrueFalseTimer = TRUE_FALSE_DELAY;
	}

	/// <summary>
	/// Sets / resets the normal texture
	/// </summary>
	public void SetNormalTex()
	{		
		// Storage is null before Start runs; each null slot keeps its current texture.
		if(m_TexPressedStorage != null)
			m_TexPressed = m_TexPressedStorage;
		
		if(m_TexInactivStorage != null)
			m_TexInactiv = m_TexInactivStorage;
		
		if(m_TexHoverStorage != null)
			m_TexHover = m_TexHoverStorage;
		
		Material buttonMaterial = renderer.material;	
		if( buttonMaterial )
			buttonMaterial.SetTexture( "_MainTex", m_TexInactiv );
	}
	
	/// <summary>
	/// Sets the button text color.
	/// </summary>
	/// <param name="c">The color to be set.</param>
	public void SetButtonTextColor(Color c)
	{
		m_TextTransform.renderer.material.SetColor("_Color",c);
	}
	
	/// <summary>
	/// Gets the override block flag.
	/// </summary>
	/// <returns><c>true</c>, if override block was gotten, <c>false</c> otherwise.</returns>
	public bool GetOverrideBlock()
	{
		return m_bOverrideBlock;
	}
	
	/// <summary>
	/// Sets the text scaling.
	/// </summary>
	/// <param name="fSize">Size of the text</param>
	public void SetTextScaling(float fSize)
	{
		Vector3 entering = new Vector3(fSize, fSize, fSize);
		m_TextTransform.localScale = entering;
	}
}
