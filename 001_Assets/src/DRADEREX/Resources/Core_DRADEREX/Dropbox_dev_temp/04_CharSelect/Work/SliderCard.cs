/*
 * Wraps one instantiated card prefab. The constructor finds its text meshes, tooltips and
 * animation components by child name, the setters fill its fields, and StartAnimations moves it
 * one slot per scroll. The slot index, 0 to 4, is also written into the button's callback
 * parameter, which CardSliderScript reads when a card is clicked. Cards in the outer slots have
 * their collision plane moved far away so they cannot be clicked. A card pushed past either end
 * destroys its own object and tells the caller to drop it.
 */
using System;
using UnityEngine;

public partial class CardSliderScript
{
	private class SliderCard
	{
		public Transform m_Root;

		public int m_iPositionIndex;

		private int m_iProfileIndex;

		private ButtonScript m_ButtonScript;

		private AnimFading m_FadingScript;

		private AnimPosition m_PositionScript;

		private AnimScaling m_ScalingScriptRight;

		private AnimScaling m_ScalingScriptLeft;

		public TextMesh m_PlayerName;

		private TextMesh m_Hobby;

		private TextMesh m_Food;

		private TextMesh m_City;

		private TextMesh m_Country;

		private TextMesh m_Color;

		private TextMesh m_Gender;

		private TextMesh m_BDay;

		private TextMesh m_Age;

		private TextMesh m_BrainCapacity;

		private TextMesh m_PlayerRank;

		private TextMesh m_TrophyCount;

		private TextMesh m_PrivateText;

		private TextMesh m_PublicText;

		private Transform m_PrivateTT;

		private Transform m_SemiPublicTT;

		private Transform m_PlayerRankIcon;

		/// <summary>
		/// Defaults for the animation scripts. StartAnimations overrides the fade, move and scale
		/// durations with the caller's scroll time.
		/// </summary>
		private float m_fPositionAnimDuration = 0.25f;

		private float m_fScalingAnimDuration = 0.25f;

		private float m_fFadingAnimDuration = 0.25f;

		public SliderCard(Transform Root, int iPosition, int iProfile)
		{
			m_Root = Root;
			m_FadingScript = (AnimFading)m_Root.Find("AnimFade").GetComponent("AnimFading");
			m_PositionScript = (AnimPosition)m_Root.Find("AnimTransform_Left").GetComponent("AnimPosition");
			m_ScalingScriptLeft = (AnimScaling)m_Root.Find("AnimScale_Left").GetComponent("AnimScaling");
			m_ScalingScriptRight = (AnimScaling)m_Root.Find("AnimScale_Right").GetComponent("AnimScaling");
			m_ButtonScript = (ButtonScript)m_Root.GetComponent("ButtonScript");
			m_iPositionIndex = iPosition;
			m_iProfileIndex = iProfile;
			// Only slots 1 to 3 keep their collision plane on the card. The outer slots send it
			// far off so those invisible cards never take clicks.
			if (m_iPositionIndex != 4 && m_iPositionIndex != 0)
			{
				m_ButtonScript.m_CollisionPlane.localPosition = new Vector3(0f, 0f, 0.002f);
			}
			else
			{
				m_ButtonScript.m_CollisionPlane.position = new Vector3(1E+08f, 1E+09f, 1E+09f);
			}
			// The slot number, sent with each click. StartAnimations keeps it in step as the card
			// moves.
			m_ButtonScript.m_strCallbackParam = m_iPositionIndex.ToString();
			m_PrivateTT = m_Root.Find("Tooltip_Private");
			m_SemiPublicTT = m_Root.Find("Tooltip_Default");
			// Both privacy tooltips start inactive. SetPrivacy enables the one that matches the
			// level.
			m_PrivateTT.gameObject.SetActiveRecursively(false);
			m_SemiPublicTT.gameObject.SetActiveRecursively(false);
			Transform transform = m_Root.Find("Open");
			m_PlayerName = (TextMesh)transform.Find("PlayerName").GetComponent("TextMesh");
			transform = m_Root.Find("Private");
			m_BDay = (TextMesh)transform.Find("birthdate").GetComponent("TextMesh");
			m_Age = (TextMesh)transform.Find("age").GetComponent("TextMesh");
			m_Food = (TextMesh)transform.Find("food").GetComponent("TextMesh");
			m_Color = (TextMesh)transform.Find("color").GetComponent("TextMesh");
			m_Hobby = (TextMesh)transform.Find("hobby").GetComponent("TextMesh");
			m_Gender = (TextMesh)transform.Find("gender").GetComponent("TextMesh");
			m_Country = (TextMesh)transform.Find("country").GetComponent("TextMesh");
			m_City = (TextMesh)transform.Find("city").GetComponent("TextMesh");
			m_PrivateText = (TextMesh)transform.Find("Private").GetComponent("TextMesh");
			transform = m_Root.Find("Public");
			m_PlayerRankIcon = transform.Find("Icon_PlayerRank");
			m_PlayerRank = (TextMesh)transform.Find("PlayerRank").GetComponent("TextMesh");
			m_BrainCapacity = (TextMesh)transform.Find("BrainCapacity").GetComponent("TextMesh");
			m_TrophyCount = (TextMesh)transform.Find("TrophyCount").GetComponent("TextMesh");
			m_PublicText = (TextMesh)transform.Find("Private").GetComponent("TextMesh");
		}

		public void SetTrophyCount(string strText)
		{
			m_TrophyCount.text = strText;
		}

		public void SetPlayerRankIcon(Texture tex)
		{
			m_PlayerRankIcon.renderer.material.mainTexture = tex;
		}

		public void SetPlayerRank(string strText)
		{
			m_PlayerRank.text = strText;
		}

		public void SetBrainCapacity(string strText)
		{
			m_BrainCapacity.text = strText;
		}

		public void SetPlayerIcon(Texture tex)
		{
			m_ButtonScript.SetButtonIconTex(tex);
		}

		/// <summary>
		/// Age is the difference in years minus one if this year's birthday has not come yet. For
		/// example, someone born on 15.08.2000 is 23 on 10.08.2024, because the month is equal and
		/// 10 &lt; 15.
		/// </summary>
		public void SetBDay(DateTime dt)
		{
			m_BDay.text = dt.Day.ToString("00") + "." + dt.Month.ToString("00") + "." + dt.Year.ToString("0000");
			DateTime now = DateTime.Now;
			int num = now.Year;
			num -= dt.Year;
			if (DateTime.Now.Month < dt.Month)
			{
				num--;
			}
			else if (DateTime.Now.Month == dt.Month && DateTime.Now.Day < dt.Day)
			{
				num--;
			}
			m_Age.text = num.ToString();
		}

		public void SetPlayerName(string strText)
		{
			m_PlayerName.text = strText;
		}

		public void SetHobby(string strText)
		{
			m_Hobby.text = strText;
		}

		public void SetFood(string strText)
		{
			m_Food.text = strText;
		}

		public void SetCity(string strText)
		{
			m_City.text = strText;
		}

		/// <summary>
		/// Country names longer than 13 characters are cut to 13 and given "...", so a 20-character
		/// name shows as 16 characters.
		/// </summary>
		public void SetCountry(string strText)
		{
			if (strText.Length > 13)
			{
				strText = strText.Substring(0, 13);
				strText += "...";
			}
			m_Country.text = strText;
		}

		public void SetFavoriteColor(string strText)
		{
			m_Color.text = strText;
		}

		public void SetGender(string strText)
		{
			m_Gender.text = strText;
		}

		public void SetProfileIndex(int iIndex)
		{
			m_iProfileIndex = iIndex;
		}

		public int GetProfileIndex()
		{
			return m_iProfileIndex;
		}

		public void SetPositionIndex(int iIndex)
		{
			m_iPositionIndex = iIndex;
		}

		public int GetPositionIndex()
		{
			return m_iPositionIndex;
		}

		/// <summary>
		/// Privacy 0 shows all fields. At level 1 the personal fields hide and a label and tooltip
		/// appear. At level 2 the score fields hide as well and another label and tooltip appear.
		/// </summary>
		public void SetPrivacy(int privacy, Texture normalTex, Texture hoverTex, Texture pressedTex)
		{
			m_ButtonScript.ChangeTextureSet(normalTex, hoverTex, pressedTex);
			m_Hobby.renderer.enabled = privacy < 1;
			m_Food.renderer.enabled = privacy < 1;
			m_City.renderer.enabled = privacy < 1;
			m_Country.renderer.enabled = privacy < 1;
			m_Color.renderer.enabled = privacy < 1;
			m_Gender.renderer.enabled = privacy < 1;
			m_BDay.renderer.enabled = privacy < 1;
			m_Age.renderer.enabled = privacy < 1;
			m_PrivateText.renderer.enabled = privacy == 1;
			m_SemiPublicTT.gameObject.SetActiveRecursively(privacy == 1);
			m_PrivateText.text = HelperFunctions.GetLocalization().GetLocalized("public", "");
			m_BrainCapacity.renderer.enabled = privacy < 2;
			m_PlayerRank.renderer.enabled = privacy < 2;
			m_PlayerRankIcon.renderer.enabled = privacy < 2;
			m_TrophyCount.renderer.enabled = privacy < 2;
			m_PublicText.renderer.enabled = privacy == 2;
			m_PrivateTT.gameObject.SetActiveRecursively(privacy == 2);
			m_PublicText.text = HelperFunctions.GetLocalization().GetLocalized("private", "");
		}

		public void SetPosition(Transform newPositionAnchor, int iIndex)
		{
			m_Root.position = newPositionAnchor.position;
			m_iPositionIndex = iIndex;
		}

		public void SetTransformValues(Transform startPos, Transform endPos)
		{
			m_PositionScript.m_fDuration = m_fPositionAnimDuration;
			m_PositionScript.m_AnimationObject = m_Root;
			m_PositionScript.m_StartPos = startPos;
			m_PositionScript.m_EndPos = endPos;
		}

		/// <summary>
		/// Both scaling scripts are configured, but StartAnimations starts only the one for the
		/// scroll direction.
		/// </summary>
		public void SetScalingValues(float fStart, float fEnd)
		{
			m_ScalingScriptLeft.m_fDuration = m_fScalingAnimDuration;
			m_ScalingScriptLeft.m_fScaleStart = fStart;
			m_ScalingScriptLeft.m_fScaleEnd = fEnd;
			m_ScalingScriptLeft.AddAnimObj(m_Root, true);
			m_ScalingScriptRight.m_fDuration = m_fScalingAnimDuration;
			m_ScalingScriptRight.m_fScaleStart = fStart;
			m_ScalingScriptRight.m_fScaleEnd = fEnd;
			m_ScalingScriptRight.AddAnimObj(m_Root, true);
		}

		public void SetFadingValues(float fStart, float fEnd)
		{
			m_FadingScript.m_fDuration = m_fFadingAnimDuration;
			m_FadingScript.m_fStartTransp = fStart;
			m_FadingScript.m_fEndTransp = fEnd;
			m_FadingScript.AddAnimObj(m_Root, true);
		}

		/// <summary>
		/// Shifts the slot down for a left scroll or up for a right one, then starts the fade, move
		/// and directional scale. It returns true without animating when the slot leaves 0 to 4 and
		/// the card has destroyed itself. For example, a card in slot 0 scrolling left reaches -1
		/// and is destroyed.
		/// </summary>
		public bool StartAnimations(bool bLeft, float fDuration)
		{
			m_FadingScript.SetNewDuration(fDuration);
			m_PositionScript.SetNewDuration(fDuration);
			if (bLeft)
			{
				m_iPositionIndex--;
				m_ButtonScript.m_strCallbackParam = m_iPositionIndex.ToString();
				if (m_iPositionIndex < 0)
				{
					UnityEngine.Object.Destroy(m_Root.gameObject);
					return true;
				}
				// A card arriving in slot 0 loses its clickable plane; any other slot puts the
				// plane back on the card.
				if (m_iPositionIndex != 0)
				{
					m_ButtonScript.m_CollisionPlane.localPosition = new Vector3(0f, 0f, 0.002f);
				}
				else
				{
					m_ButtonScript.m_CollisionPlane.position = new Vector3(1E+08f, 1E+09f, 1E+09f);
				}
				m_ScalingScriptLeft.SetNewDuration(fDuration);
				m_ScalingScriptLeft.StartAnimation();
			}
			else
			{
				m_iPositionIndex++;
				m_ButtonScript.m_strCallbackParam = m_iPositionIndex.ToString();
				if (m_iPositionIndex > 4)
				{
					UnityEngine.Object.Destroy(m_Root.gameObject);
					return true;
				}
				// On a right scroll, slot 4 is the unclickable outer slot.
				if (m_iPositionIndex != 4)
				{
					m_ButtonScript.m_CollisionPlane.localPosition = new Vector3(0f, 0f, 0.002f);
				}
				else
				{
					m_ButtonScript.m_CollisionPlane.position = new Vector3(1E+08f, 1E+09f, 1E+09f);
				}
				m_ScalingScriptRight.SetNewDuration(fDuration);
				m_ScalingScriptRight.StartAnimation();
			}
			m_FadingScript.StartAnimation();
			m_PositionScript.StartAnimation();
			return false;
		}
	}
}
