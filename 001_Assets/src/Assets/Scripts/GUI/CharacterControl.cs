/*
 * Drives an on-screen character in the GUI. It plays body animations mirrored onto a reflection
 * model, moves and turns the character through attached position and rotation tween scripts, and
 * manages speech, thought and chat bubbles above it. Callers register clips with
 * InitCharacterControl or AddAnimation and then drive playback by name. Each frame, Update finds
 * the control center, ages every bubble, destroys the ones flagged for removal and falls back to a
 * looping idle clip. MoveCharacter chains rotation, movement and counter-rotation through string
 * callback idents that the tween scripts call back on this component.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class CharacterControl : CBGInterface
{
	
	
    /// <summary>
    /// Fade and scale-out duration in seconds that DestroyBubble uses for an instant retirement,
    /// for both speech and thought bubbles.
    /// </summary>
    public const float BUBBLE_DESTROY_FAST = 0.4f;
	
    /// <summary>
    /// Fade and scale-out duration in seconds used when a bubble's own timer runs out; bubbles are
    /// removed only once their timer has gone this far below zero.
    /// </summary>
    public const float BUBBLE_DESTROY_SLOW = 4.0f;
	
    /// <summary>
    /// Every playback call is applied to this component and then repeated on
    /// m_AnimationsReflection, so both models must hold clips under the same names.
    /// </summary>
    public Animation m_Animations;
	
    public Animation m_AnimationsReflection;
	
    public Transform m_CharacterTransform;
	
    public Transform m_CharacterReflection;
	
    /// <summary>
    /// Lowercased name of the clip PlayAnimation last started; repeated requests for this name are
    /// ignored and the parameterless Stop, Resume and IsAnimPlaying overloads act on it.
    /// </summary>
    private string m_strCurrentAnimation;
	
    public string m_strCharacterIdent;
	
    /// <summary>
    /// Set only by ChangeCharacterTexture from a fixed set of skin texture names; it stays at its
    /// previous value when any other texture is applied.
    /// </summary>
    private string m_strJacketColor;
	
    /// <summary>
    /// These six values index m_TBubbleMovementScript; AddThoughtBubble drives slots 0 and 3 when
    /// it shifts existing bubbles.
    /// </summary>
    private const int TBUBBLE_ANIM_1TO2 = 0;
	
    private const int TBUBBLE_ANIM_1TO3 = 1;
	
    private const int TBUBBLE_ANIM_2TO1 = 2;
	
    private const int TBUBBLE_ANIM_2TO3 = 3;
	
    private const int TBUBBLE_ANIM_3TO1 = 4;
	
    private const int TBUBBLE_ANIM_3TO2 = 5;
	
    public Collider m_CharacterCollider;
	
    public Material m_HeadMaterial;
	
    public Material m_SkinMaterial;
	
    /// <summary>
    /// Both tables map a clip name to a CharacterAnimation wrapper and are filled in step by
    /// AddAnimation; lookups use the name exactly as registered, without lowercasing.
    /// </summary>
    private Hashtable m_CharacterAnimations = new Hashtable();
	
    private Hashtable m_CharacterAnimationsReflection = new Hashtable();
	
    public AnimPosition m_CharacterMovementScript;
	
    public AnimPosition m_CharacterMovementScriptAccelerated;
	
    public AnimPosition[] m_TBubbleMovementScript;
	
    public AnimRotation m_CharacterRotationScript;
	
    public Material[] m_HighlightMaterial;
	
    /// <summary>
    /// Each list owns its bubbles' root GameObjects: Update destroys a root and drops its entry
    /// once the wrapper's m_bDestroy flag is set.
    /// </summary>
    private List<SpeechBubble> m_SpeechBubbleList = new List<SpeechBubble>();
	
    private List<ThoughtBubble> m_ThoughtBubbleList = new List<ThoughtBubble>();
	
    private List<ChatBubble> m_ChatBubbleList = new List<ChatBubble>();
	
    public WS_ControlCenter m_ControlCenter;
	
    private WS_CharacterManager m_CharacterMgr;
	
    /// <summary>
    /// Only CS_IDLE lets OnMouseDown and OnMouseRelease reach the base class.
    /// </summary>
    public CharacterControl.CHARACTERSTATE m_eCharacterState;
	
    /// <summary>
    /// Negated copy of the rotation angle passed to MoveCharacter, used by CharacterRotateToCam to
    /// turn the character back after it has moved.
    /// </summary>
    private float m_fEndRotationAngle;
	
    /// <summary>
    /// Last thought bubble added with the ident "DUELL"; DestroyDuelBubble retires it on request.
    /// </summary>
    private CharacterControl.ThoughtBubble m_DuelBubble;
	
    /// <summary>
    /// Remembers which movement script (0 plain, 1 accelerated) MoveCharacter chose, so
    /// CharacterRotationEnd starts the same one after the rotation.
    /// </summary>
    private int m_iUsedScript;
	

	public void SetCharacterToIdle()
	{
		this.m_eCharacterState = CharacterControl.CHARACTERSTATE.CS_IDLE;
	}

	public void SetCharacterToOccupied()
	{
		this.m_eCharacterState = CharacterControl.CHARACTERSTATE.CS_OCCUPIED;
	}

	public int GetSBubbleCnt()
	{
		return this.m_SpeechBubbleList.Count;
	}

	public int GetTBubbleCnt()
	{
		return this.m_ThoughtBubbleList.Count;
	}

	/// <summary>
	/// Puts every highlight material in its non-highlighted colour.
	/// </summary>
	public void InitShaders()
	{
		this.Highlight(false);
	}

	/// <summary>
	/// Writes one colour to the "_Color" property of every material in m_HighlightMaterial: 1.6 on
	/// each channel when on, 1.3 when off.
	/// </summary>
	private void Highlight(bool bOn)
	{
		Color color;
		if (bOn)
		{
			color = new Color(1.6f, 1.6f, 1.6f, 1.6f);
		}
		else
		{
			color = new Color(1.3f, 1.3f, 1.3f, 1.3f);
		}
		for (int i = 0; i < this.m_HighlightMaterial.Length; i++)
		{
			this.m_HighlightMaterial[i].SetColor("_Color", color);
		}
	}

	/// <summary>
	/// Forwards a press with the character ident only while the character is idle, so clicks during
	/// a move or other occupied phase are dropped.
	/// </summary>
	public void OnMouseDown()
	{
		if (this.m_eCharacterState != CharacterControl.CHARACTERSTATE.CS_IDLE)
		{
			return;
		}
		base.ButtonWasDown(this.m_strCharacterIdent, string.Empty);
	}

	public void OnMouseEnter()
	{
	}

	public void OnMouseLeave()
	{
	}

	public void OnMouseRelease()
	{
		if (this.m_eCharacterState != CharacterControl.CHARACTERSTATE.CS_IDLE)
		{
			return;
		}
		base.ButtonWasReleased(this.m_strCharacterIdent, string.Empty);
	}

	/// <summary>
	/// Runs once per frame: it first resolves the control center, then ages the speech, chat and
	/// thought bubbles, and finally restarts idle animation when nothing is playing.
	/// </summary>
	public void Update()
	{
		// The control center is searched for by object name each frame until it is found; after
		// that its character manager is cached for the anchor lookups in AddSpeechBubble.
		if (this.m_ControlCenter == null)
		{
			GameObject gameObject = GameObject.Find("WS_ControlCenter");
			if (gameObject != null)
			{
				this.m_ControlCenter = (WS_ControlCenter)gameObject.GetComponent("WS_ControlCenter");
				this.m_CharacterMgr = this.m_ControlCenter.m_CharacterManager;
			}
		}
		// Speech bubbles follow their anchor every frame before their timer is aged by the frame
		// time.
		if (this.m_SpeechBubbleList.Count > 0)
		{
			for (int i = 0; i < this.m_SpeechBubbleList.Count; i++)
			{
				this.m_SpeechBubbleList[i].UpdatePosition(this.m_CharacterTransform);
				this.m_SpeechBubbleList[i].DecreaseLifeTime(Time.deltaTime, false);
				if (this.m_SpeechBubbleList[i].m_bDestroy)
				{
					UnityEngine.Object.Destroy(this.m_SpeechBubbleList[i].m_Root.gameObject);
					this.m_SpeechBubbleList.RemoveAt(i);
				}
			}
		}
		// A thought bubble that is still alive is made visible here, so a new bubble, which
		// AddThoughtBubble hides, first shows on the next frame.
		if (this.m_ThoughtBubbleList.Count > 0)
		{
			for (int j = 0; j < this.m_ThoughtBubbleList.Count; j++)
			{
				this.m_ThoughtBubbleList[j].DecreaseLifeTime(Time.deltaTime, false);
				if (this.m_ThoughtBubbleList[j].m_bDestroy)
				{
					UnityEngine.Object.Destroy(this.m_ThoughtBubbleList[j].m_Root.gameObject);
					this.m_ThoughtBubbleList.RemoveAt(j);
				}
				else
				{
					this.m_ThoughtBubbleList[j].SetVisible(true);
				}
			}
		}
		if (this.m_ChatBubbleList.Count > 0)
		{
			for (int k = 0; k < this.m_ChatBubbleList.Count; k++)
			{
				this.m_ChatBubbleList[k].DecreaseLifeTime(Time.deltaTime, false);
				if (this.m_ChatBubbleList[k].m_bDestroy)
				{
					UnityEngine.Object.Destroy(this.m_ChatBubbleList[k].m_Root.gameObject);
					this.m_ChatBubbleList.RemoveAt(k);
				}
			}
		}
		// Keeps the character from freezing once a non-looping clip ends; PlayAnimation ignores
		// the call when idle01 is already the recorded current clip.
		if (!this.m_Animations.isPlaying)
		{
			this.PlayAnimation("idle01", ANIM_FLAG.ANIMFLAG_LOOP);
		}
	}

	/// <summary>
	/// Registers each named clip on both models and records idle01 as the current clip, so a later
	/// PlayAnimation("idle01") does not restart it; with an empty array nothing is registered and
	/// the current clip stays null.
	/// </summary>
	public void InitCharacterControl(string[] AnimationNames)
	{
		for (int i = 0; i < AnimationNames.Length; i++)
		{
			this.AddAnimation(AnimationNames[i], string.Empty, 0);
			this.m_strCurrentAnimation = "idle01";
		}
	}

	/// <summary>
	/// Wraps the clip's AnimationState from each model; Hashtable.Add throws ArgumentException if
	/// the name was already registered, so each name may be added only once.
	/// </summary>
	public void AddAnimation(string strAnimName, string strEventName, int iPriority)
	{
		CharacterControl.CharacterAnimation characterAnimation = new CharacterControl.CharacterAnimation(strEventName, this.m_Animations[strAnimName], iPriority);
		CharacterControl.CharacterAnimation reflectionAnimation = new CharacterControl.CharacterAnimation(strEventName, this.m_AnimationsReflection[strAnimName], iPriority);
		this.m_CharacterAnimations.Add(strAnimName, characterAnimation);
		this.m_CharacterAnimationsReflection.Add(strAnimName, reflectionAnimation);
	}

	/// <summary>
	/// Starts a clip on both models with a 0.5 second cross-fade, rewinding it first so it plays
	/// from the start.
	/// </summary>
	public void PlayAnimation(string strAnimName, int iFlags)
	{
		// The name is lowercased before comparing and lookup, so "Idle01" and "idle01" refer to
		// the same clip.
		string strAnim = strAnimName.ToLower();
		if (strAnim == this.m_strCurrentAnimation)
		{
			return;
		}
		// An unknown clip name returns quietly and leaves the current clip unchanged.
		if (this.m_Animations[strAnim] == null)
		{
			return;
		}
		// ANIM_FLAG values are tested as bits, so other flags may be combined with the loop bit in
		// iFlags.
		if ((iFlags & ANIM_FLAG.ANIMFLAG_LOOP) == ANIM_FLAG.ANIMFLAG_LOOP)
		{
			this.m_Animations[strAnim].wrapMode = WrapMode.Loop;
		}
		else
		{
			this.m_Animations[strAnim].wrapMode = WrapMode.Once;
		}
		this.m_Animations.Rewind(strAnim);
		this.m_Animations.CrossFade(strAnim, 0.5f);
		this.m_AnimationsReflection.Rewind(strAnim);
		this.m_AnimationsReflection.CrossFade(strAnim, 0.5f);
		this.m_strCurrentAnimation = strAnim;
	}

	/// <summary>
	/// Stops by disabling the clip's state and zeroing its weight on both models; the name must
	/// have been registered through AddAnimation, or the null wrapper from the Hashtable makes the
	/// call throw.
	/// </summary>
	public void StopAnimation(string strAnimName)
	{
		((CharacterControl.CharacterAnimation)this.m_CharacterAnimations[strAnimName]).AnimStop();
		((CharacterControl.CharacterAnimation)this.m_CharacterAnimationsReflection[strAnimName]).AnimStop();
	}

	/// <summary>
	/// Stops the current clip; the lowercased current name must equal a registered name for the
	/// lookup to succeed.
	/// </summary>
	public void StopAnimation()
	{
		((CharacterControl.CharacterAnimation)this.m_CharacterAnimations[this.m_strCurrentAnimation]).AnimStop();
		((CharacterControl.CharacterAnimation)this.m_CharacterAnimationsReflection[this.m_strCurrentAnimation]).AnimStop();
	}

	/// <summary>
	/// Sets the playback speed of the named clip on both models; GetAnimVel reads it back from the
	/// main model only.
	/// </summary>
	public void SetAnimVel(string strAnimName, float fVelocity)
	{
		((CharacterControl.CharacterAnimation)this.m_CharacterAnimations[strAnimName]).SetVelocity(fVelocity);
		((CharacterControl.CharacterAnimation)this.m_CharacterAnimationsReflection[strAnimName]).SetVelocity(fVelocity);
	}

	public float GetAnimVel(string strAnimName)
	{
		return ((CharacterControl.CharacterAnimation)this.m_CharacterAnimations[strAnimName]).GetVelocity();
	}

	/// <summary>
	/// Plays the current clip again without rewinding or cross-fading, for example after
	/// StopAnimation has disabled it.
	/// </summary>
	public void ResumeAnimation()
	{
		this.m_Animations.Play(this.m_strCurrentAnimation);
		this.m_AnimationsReflection.Play(this.m_strCurrentAnimation);
	}

	public void ResumeAnimation(string strAnimName)
	{
		this.m_Animations.Play(strAnimName);
		this.m_AnimationsReflection.Play(strAnimName);
	}

	/// <summary>
	/// Reports the wrapped AnimationState's enabled flag, which AnimStop clears.
	/// </summary>
	public bool IsAnimPlaying(string strAnimName)
	{
		return ((CharacterControl.CharacterAnimation)this.m_CharacterAnimations[strAnimName]).IsAnimPlaying();
	}

	public bool IsAnimPlaying()
	{
		return ((CharacterControl.CharacterAnimation)this.m_CharacterAnimations[this.m_strCurrentAnimation]).IsAnimPlaying();
	}

	/// <summary>
	/// Queues a cross-fade on both models; with bInstantly the queued clip starts now, otherwise
	/// Unity's default queue mode waits for the other clips to finish. The current clip name is not
	/// updated.
	/// </summary>
	public void QueueAnimation(string strAnimName, float fFadeLength, bool bInstantly)
	{
		if (bInstantly)
		{
			this.m_Animations.CrossFadeQueued(strAnimName, fFadeLength, QueueMode.PlayNow);
			this.m_AnimationsReflection.CrossFadeQueued(strAnimName, fFadeLength, QueueMode.PlayNow);
		}
		else
		{
			this.m_Animations.CrossFadeQueued(strAnimName, fFadeLength);
			this.m_AnimationsReflection.CrossFadeQueued(strAnimName, fFadeLength);
		}
	}

	/// <summary>
	/// Retires every existing speech bubble instantly so the new one is shown alone, then wraps the
	/// new root with its lifetime and anchor.
	/// </summary>
	public void AddSpeechBubble(Transform newSpeechBubble, bool bPersistent, float fDuration, EventSpeechBubble.Pos Ancor)
	{
		if (newSpeechBubble == null)
		{
			Debug.LogError("speechbubble null!");
		}
		if (this.m_SpeechBubbleList.Count > 0)
		{
			for (int i = 0; i < this.m_SpeechBubbleList.Count; i++)
			{
				this.m_SpeechBubbleList[i].DecreaseLifeTime(0f, true);
			}
		}
		// The manager may not be cached yet if Update has not run; this relies on m_ControlCenter
		// being set already.
		if (!this.m_CharacterMgr)
		{
			this.m_CharacterMgr = this.m_ControlCenter.m_CharacterManager;
		}
		// Only anchor values 0 to 3 select a manager anchor transform; any other value leaves the
		// anchor null.
		int iAncor = (int)Ancor;
		Transform ancorTransform = null;
		if (iAncor >= 0 && iAncor <= 3)
		{
			ancorTransform = this.m_CharacterMgr.m_SBubbleAncor[iAncor];
		}
		// A duration of 0 is turned into the 5 second default inside SpeechBubble; a persistent
		// bubble does not age until it is unpinned.
		CharacterControl.SpeechBubble speechBubble = new CharacterControl.SpeechBubble(newSpeechBubble, fDuration, ancorTransform);
		speechBubble.SetPersistent(bPersistent);
		this.m_SpeechBubbleList.Add(speechBubble);
	}

	/// <summary>
	/// Sets up the bubble's button so a click reports strIdent and strParam back to this component,
	/// then pushes the existing thought bubbles up one slot before adding the new one at slot 0.
	/// </summary>
	public void AddThoughtBubble(Transform newSpeechBubble, string strIdent, string strParam, int iLineCnt, Texture tIcon)
	{
		ButtonScript buttonScript = (ButtonScript)newSpeechBubble.GetComponent("ButtonScript");
		buttonScript.m_CallbackComponent = this;
		buttonScript.m_strIdent = strIdent;
		buttonScript.m_strCallbackParam = strParam;
		buttonScript.SetButtonIconTex(tIcon);
		if (!this.m_CharacterMgr)
		{
			this.m_CharacterMgr = this.m_ControlCenter.m_CharacterManager;
		}
		// The new bubble starts at index 0 and hidden; Update makes it visible.
		CharacterControl.ThoughtBubble thoughtBubble = new CharacterControl.ThoughtBubble(newSpeechBubble, iLineCnt, tIcon, 0);
		thoughtBubble.SetVisible(false);
		// The bubble is placed at the x of slot 0's start position, with the character's y added
		// to the bubble's own height.
		thoughtBubble.SetBubblePosition(this.m_TBubbleMovementScript[0].m_StartPos.position, this.m_CharacterTransform.position);
		for (int i = 0; i < this.m_ThoughtBubbleList.Count; i++)
		{
			// The list is rebuilt before each step: an entry whose index is lower than the last
			// one placed is appended, otherwise it goes in before it. For indexes [0, 1], 0 is
			// placed, then 1 goes before it, giving [1, 0].
			List<CharacterControl.ThoughtBubble> sortedList = new List<CharacterControl.ThoughtBubble>();
			for (int j = 0; j < this.m_ThoughtBubbleList.Count; j++)
			{
				if (sortedList.Count > 0)
				{
					if (this.m_ThoughtBubbleList[j].GetBubbleIndex() < sortedList[sortedList.Count - 1].GetBubbleIndex())
					{
						sortedList.Add(this.m_ThoughtBubbleList[j]);
					}
					else
					{
						sortedList.Insert(sortedList.Count - 1, this.m_ThoughtBubbleList[j]);
					}
				}
				else
				{
					sortedList.Add(this.m_ThoughtBubbleList[j]);
				}
			}
			this.m_ThoughtBubbleList.Clear();
			this.m_ThoughtBubbleList = sortedList;
			// Slot 0 animates with movement script 0 and slot 1 with script 3; a bubble already at
			// index 2 is faded out fast instead of moving.
			switch (this.m_ThoughtBubbleList[i].GetBubbleIndex())
			{
			case 0:
				this.m_TBubbleMovementScript[0].SetAnimObject(this.m_ThoughtBubbleList[i].m_Root);
				this.m_TBubbleMovementScript[0].StartAnimation();
				break;
			case 1:
				this.m_TBubbleMovementScript[3].SetAnimObject(this.m_ThoughtBubbleList[i].m_Root);
				this.m_TBubbleMovementScript[3].StartAnimation();
				break;
			case 2:
				this.m_ThoughtBubbleList[i].DestroyBubble(true);
				break;
			}
			// Raising the index after the move records the bubble's new slot for the next insert.
			this.m_ThoughtBubbleList[i].IncreaseIndex();
		}
		// The duel bubble is remembered so that DestroyDuelBubble can retire it on its own.
		if (strIdent == "DUELL")
		{
			this.m_DuelBubble = thoughtBubble;
		}
		this.m_ThoughtBubbleList.Add(thoughtBubble);
	}

	/// <summary>
	/// Flags every existing chat bubble for removal, so their roots are destroyed in the next
	/// Update, and adds the new one.
	/// </summary>
	public void AddChatBubble(string strBuddyname, Transform ChatBubble, Transform Smiley)
	{
		for (int i = 0; i < this.m_ChatBubbleList.Count; i++)
		{
			this.m_ChatBubbleList[i].KillBubble();
		}
		CharacterControl.ChatBubble chatBubble = new CharacterControl.ChatBubble(strBuddyname, ChatBubble, Smiley);
		this.m_ChatBubbleList.Add(chatBubble);
	}

	/// <summary>
	/// Returns true whenever a duel bubble has been stored; the field is not cleared here, so later
	/// calls also fade the same bubble and return true.
	/// </summary>
	public bool DestroyDuelBubble()
	{
		if (this.m_DuelBubble != null)
		{
			this.m_DuelBubble.DestroyBubble(true);
			return true;
		}
		return false;
	}

	/// <summary>
	/// Retires all speech and thought bubbles with the fast 0.4 second fade; MoveCharacter calls
	/// this before every move.
	/// </summary>
	public void CleanUpBubbles()
	{
		if (this.m_SpeechBubbleList.Count > 0)
		{
			for (int i = 0; i < this.m_SpeechBubbleList.Count; i++)
			{
				this.m_SpeechBubbleList[i].DecreaseLifeTime(0f, true);
			}
		}
		if (this.m_ThoughtBubbleList.Count > 0)
		{
			for (int j = 0; j < this.m_ThoughtBubbleList.Count; j++)
			{
				// A thought bubble already faded fast, for example one pushed out of slot 2, is
				// flagged for removal at once; the rest are unpinned so their timers run and are
				// then retired instantly.
				if (this.m_ThoughtBubbleList[j].m_bSetDestroyed)
				{
					this.m_ThoughtBubbleList[j].m_bDestroy = true;
				}
				else
				{
					this.m_ThoughtBubbleList[j].m_bPermanent = false;
					this.m_ThoughtBubbleList[j].DecreaseLifeTime(0f, true);
				}
			}
		}
	}

	/// <summary>
	/// Unpins and instantly retires only persistent speech bubbles; timed ones keep their remaining
	/// lifetime.
	/// </summary>
	public void CleanUpOnlyPersistentBubbles()
	{
		if (this.m_SpeechBubbleList.Count > 0)
		{
			for (int i = 0; i < this.m_SpeechBubbleList.Count; i++)
			{
				if (this.m_SpeechBubbleList[i].IsPersistent())
				{
					this.m_SpeechBubbleList[i].SetPersistent(false);
					this.m_SpeechBubbleList[i].DecreaseLifeTime(0f, true);
				}
			}
		}
	}

	public void PlaySound(string strSoundName, bool bLoop)
	{
		SoundManager.Play(strSoundName, bLoop);
	}

	/// <summary>
	/// "Head" and "Skin" are the only areas handled; any other value changes nothing.
	/// </summary>
	public void ChangeCharacterTexture(string strArea, Texture tTex)
	{
		if (strArea == "Head")
		{
			this.m_HeadMaterial.mainTexture = tTex;
		}
		else if (strArea == "Skin")
		{
			this.m_SkinMaterial.mainTexture = tTex;
			// The jacket colour is read from the skin texture's name; four known names map to
			// BROWN, BLUE, GREEN and WHITE.
			string strTexName = tTex.name;
			if (strTexName.Equals("ch_prof_jacketcollar_d"))
			{
				this.m_strJacketColor = "BROWN";
			}
			else if (strTexName.Equals("ch_prof_jacketcollar_d_02"))
			{
				this.m_strJacketColor = "BLUE";
			}
			else if (strTexName.Equals("ch_prof_jacketcollar_d_03"))
			{
				this.m_strJacketColor = "GREEN";
			}
			else if (strTexName.Equals("ch_prof_jacketcollar_d_04"))
			{
				this.m_strJacketColor = "WHITE";
			}
		}
	}

	public string GetJacketColor()
	{
		return this.m_strJacketColor;
	}

	/// <summary>
	/// With an angle of 0 it moves straight from start to end. Otherwise it first rotates by
	/// fEndRotationAngle; the CharacterRotationEnd callback then moves the character and
	/// CharacterRotateToCam turns it back by the opposite angle.
	/// </summary>
	public void MoveCharacter(Transform startPosition, Transform endPosition, float fDuration, bool bSlide, float fEndRotationAngle, int iUsedScript)
	{
		this.CleanUpBubbles();
		this.m_iUsedScript = iUsedScript;
		// Both straight paths report to StopMovement when done; the accelerated script keeps its
		// existing m_fDuration, so fDuration applies only to script 0.
		if (fEndRotationAngle == 0f)
		{
			if (iUsedScript == 0)
			{
				this.m_CharacterMovementScript.m_StartPos = startPosition;
				this.m_CharacterMovementScript.m_EndPos = endPosition;
				this.m_CharacterMovementScript.m_fDuration = fDuration;
				this.m_CharacterMovementScript.m_CallbackScript = this;
				this.m_CharacterMovementScript.m_strCallbackIdent = "StopMovement";
				this.m_CharacterMovementScript.m_strCallbackParam = string.Empty;
				this.m_CharacterMovementScript.StartAnimation();
			}
			else if (iUsedScript == 1)
			{
				this.m_CharacterMovementScriptAccelerated.m_StartPos = startPosition;
				this.m_CharacterMovementScriptAccelerated.m_EndPos = endPosition;
				this.m_CharacterMovementScriptAccelerated.m_CallbackScript = this;
				this.m_CharacterMovementScriptAccelerated.m_strCallbackIdent = "StopMovement";
				this.m_CharacterMovementScriptAccelerated.m_strCallbackParam = string.Empty;
				this.m_CharacterMovementScriptAccelerated.StartAnimation();
			}
		}
		else if (iUsedScript == 0)
		{
			// The movement script is prepared here but started later by CharacterRotationEnd after
			// the turn finishes.
			this.m_CharacterRotationScript.m_CallbackScript = this;
			this.m_CharacterRotationScript.m_strCallbackIdent = "CharacterRotationEnd";
			this.m_CharacterRotationScript.m_strCallbackParam = string.Empty;
			this.m_CharacterRotationScript.m_Axis = AnimRotation.Axis.Y;
			this.m_CharacterRotationScript.m_fStartAngle = 0f;
			this.m_CharacterRotationScript.m_fEndAngle = fEndRotationAngle;
			this.m_fEndRotationAngle = fEndRotationAngle * -1f;
			this.m_CharacterMovementScript.m_StartPos = startPosition;
			this.m_CharacterMovementScript.m_EndPos = endPosition;
			this.m_CharacterMovementScript.m_fDuration = fDuration;
			// Duration is (current y angle - target angle) / 360 written as a reciprocal: at y = 0
			// and an angle of -90 it is 1 / (360 / 90) = 0.25.
			this.m_CharacterRotationScript.m_fDuration = 1f / (360f / (this.m_CharacterTransform.localEulerAngles.y - fEndRotationAngle));
			this.m_CharacterRotationScript.StartAnimation();
		}
		else if (iUsedScript == 1)
		{
			this.m_CharacterRotationScript.m_CallbackScript = this;
			this.m_CharacterRotationScript.m_strCallbackIdent = "CharacterRotationEnd";
			this.m_CharacterRotationScript.m_strCallbackParam = string.Empty;
			this.m_CharacterRotationScript.m_Axis = AnimRotation.Axis.Y;
			this.m_CharacterRotationScript.m_fStartAngle = 0f;
			this.m_CharacterRotationScript.m_fEndAngle = fEndRotationAngle;
			this.m_fEndRotationAngle = fEndRotationAngle * -1f;
			this.m_CharacterMovementScriptAccelerated.m_StartPos = startPosition;
			this.m_CharacterMovementScriptAccelerated.m_EndPos = endPosition;
			this.m_CharacterMovementScriptAccelerated.m_fDuration = fDuration;
			this.m_CharacterRotationScript.m_fDuration = 1f / (360f / (this.m_CharacterTransform.localEulerAngles.y - fEndRotationAngle));
			this.m_CharacterRotationScript.StartAnimation();
		}
	}

	/// <summary>
	/// Rotation callback: starts whichever movement script MoveCharacter stored in m_iUsedScript,
	/// with CharacterRotateToCam as its completion callback.
	/// </summary>
	public void CharacterRotationEnd()
	{
		AnimPosition movementScript = (this.m_iUsedScript == 1) ? this.m_CharacterMovementScriptAccelerated : this.m_CharacterMovementScript;
		movementScript.m_CallbackScript = this;
		movementScript.m_strCallbackIdent = "CharacterRotateToCam";
		movementScript.m_strCallbackParam = string.Empty;
		movementScript.StartAnimation();
	}

	/// <summary>
	/// Movement callback: rotates by the stored negated angle; its duration uses the same scale as
	/// MoveCharacter, with the stored value added to the current y angle.
	/// </summary>
	public void CharacterRotateToCam()
	{
		this.m_CharacterRotationScript.m_Axis = AnimRotation.Axis.Y;
		this.m_CharacterRotationScript.m_fStartAngle = 0f;
		this.m_CharacterRotationScript.m_fEndAngle = this.m_fEndRotationAngle;
		this.m_CharacterRotationScript.m_fDuration = 1f / (360f / (this.m_CharacterTransform.localEulerAngles.y + this.m_fEndRotationAngle));
		this.m_CharacterRotationScript.StartAnimation();
	}

	/// <summary>
	/// Moves from the character's current transform to endPosition with no rotation step; script 0
	/// uses fDuration, while script 1 also gets fDuration here, unlike the six-argument overload.
	/// </summary>
	public void MoveCharacter(Transform endPosition, float fDuration, bool bSlide, float fEndRotationAngle, int iUsedScript)
	{
		this.CleanUpBubbles();
		if (iUsedScript == 0)
		{
			this.m_CharacterMovementScript.m_StartPos = this.m_CharacterTransform;
			this.m_CharacterMovementScript.m_EndPos = endPosition;
			this.m_CharacterMovementScript.m_fDuration = fDuration;
			this.m_CharacterMovementScript.m_CallbackScript = this;
			this.m_CharacterMovementScript.m_strCallbackIdent = "StopMovement";
			this.m_CharacterMovementScript.m_strCallbackParam = string.Empty;
			this.m_CharacterMovementScript.StartAnimation();
		}
		else if (iUsedScript == 1)
		{
			this.m_CharacterMovementScriptAccelerated.m_StartPos = this.m_CharacterTransform;
			this.m_CharacterMovementScriptAccelerated.m_EndPos = endPosition;
			this.m_CharacterMovementScriptAccelerated.m_fDuration = fDuration;
			this.m_CharacterMovementScriptAccelerated.m_CallbackScript = this;
			this.m_CharacterMovementScriptAccelerated.m_strCallbackIdent = "StopMovement";
			this.m_CharacterMovementScriptAccelerated.m_strCallbackParam = string.Empty;
			this.m_CharacterMovementScriptAccelerated.StartAnimation();
		}
	}

	/// <summary>
	/// Completion callback named by the "StopMovement" ident; it returns the character to looping
	/// idle unless it is sitting.
	/// </summary>
	private void StopMovement()
	{
		if (!this.m_Animations.IsPlaying("sit_idle"))
		{
			this.PlayAnimation("idle01", ANIM_FLAG.ANIMFLAG_LOOP);
		}
	}

	/// <summary>
	/// Holds one clip's AnimationState so stop, speed and enabled checks can be done by name
	/// through the Hashtables.
	/// </summary>
	private class CharacterAnimation
	{
		private AnimationState m_CharacterAnim;

		public CharacterAnimation(string strEventName, AnimationState EventAnimation, int iPrio)
		{
			this.m_CharacterAnim = EventAnimation;
		}

		/// <summary>
		/// Disabling the state and zeroing its weight removes the clip from the blend without
		/// rewinding it.
		/// </summary>
		public void AnimStop()
		{
			this.m_CharacterAnim.enabled = false;
			this.m_CharacterAnim.weight = 0f;
		}

		public void SetVelocity(float fVel)
		{
			this.m_CharacterAnim.speed = fVel;
		}

		public float GetVelocity()
		{
			return this.m_CharacterAnim.speed;
		}

		public bool IsAnimPlaying()
		{
			return this.m_CharacterAnim.enabled;
		}
	}

	/// <summary>
	/// Thought bubble whose root must have the scale and fade tween children and two text lines
	/// found by fixed names; m_iBubbleIndex is its stacking slot.
	/// </summary>
	private class ThoughtBubble
	{
		public Transform m_Root;

		private TextMesh m_BubbleText1;

		private TextMesh m_BubbleText2;

		private float m_fTextTimer;

		public bool m_bDestroy;

		private bool m_bFadeOut;
		private int m_iLineCnt;

		private int m_iBubbleIndex;

		public bool m_bSetDestroyed;

		/// <summary>
		/// While permanent, the life timer does not count down, so a thought bubble stays until
		/// CleanUpBubbles, DestroyDuelBubble or an instant retire ends it.
		/// </summary>
		public bool m_bPermanent = true;

		private AnimScaling m_ScaleIn;

		private AnimScaling m_ScaleOut;

		private AnimFading m_FadeIn;

		private AnimFading m_FadeOut;

		/// <summary>
		/// Finds the tween and text children by name and starts the scale-in and fade-in at once; a
		/// missing child makes Find return null and the lookup throw.
		/// </summary>
		public ThoughtBubble(Transform tRoot, int iLines, Texture tIcon, int iBubbleCnt)
		{
			this.m_Root = tRoot;
			this.m_fTextTimer = 5f;
			this.m_ScaleIn = (AnimScaling)this.m_Root.Find("AnimScaleIn_TBubble").GetComponent("AnimScaling");
			this.m_FadeIn = (AnimFading)this.m_Root.Find("AnimFadeIn_TBubble").GetComponent("AnimFading");
			this.m_ScaleOut = (AnimScaling)this.m_Root.Find("AnimScaleOut_TBubble").GetComponent("AnimScaling");
			this.m_FadeOut = (AnimFading)this.m_Root.Find("AnimFadeOut_TBubble").GetComponent("AnimFading");
			this.m_BubbleText1 = (TextMesh)this.m_Root.Find("TextLine1").GetComponent("TextMesh");
			this.m_BubbleText2 = (TextMesh)this.m_Root.Find("TextLine2").GetComponent("TextMesh");
			this.m_ScaleIn.StartAnimation();
			this.m_FadeIn.StartAnimation();
			this.m_iLineCnt = iLines;
			this.m_iBubbleIndex = iBubbleCnt;
		}

		public int GetLineCnt()
		{
			return this.m_iLineCnt;
		}

		public void SetVisible(bool bVisible)
		{
			this.m_Root.renderer.enabled = bVisible;
			this.m_BubbleText1.renderer.enabled = bVisible;
			this.m_BubbleText2.renderer.enabled = bVisible;
		}

		/// <summary>
		/// Retires in two stages: once the timer reaches 0 the fade-out starts, and once the timer
		/// has gone below the negative scale-out duration the bubble is flagged for removal.
		/// Instant mode uses the 0.4 second fade, so with a timer of 0, later frames must add up to
		/// 0.4 seconds before m_bDestroy is set.
		/// </summary>
		public void DecreaseLifeTime(float fTime, bool bInstant)
		{
			if (bInstant)
			{
				this.m_fTextTimer = 0f;
				this.DestroyBubble(true);
				this.m_bFadeOut = true;
				this.m_bPermanent = false;
			}
			// The timer only runs for non-permanent bubbles; callers pass 0 together with the
			// instant flag, so that call alone never flags removal.
			if (!this.m_bPermanent)
			{
				this.m_fTextTimer -= fTime;
			}
			// m_bFadeOut stops the slow fade from restarting on every frame once it has begun.
			if (this.m_fTextTimer <= 0f && !this.m_bFadeOut)
			{
				this.DestroyBubble(false);
				this.m_ScaleOut.StartAnimation();
				this.m_FadeOut.StartAnimation();
				this.m_bFadeOut = true;
			}
			if (this.m_fTextTimer <= -this.m_ScaleOut.m_fDuration)
			{
				this.m_bDestroy = true;
			}
		}

		/// <summary>
		/// Takes x from the first vector and adds the second vector's y to the bubble's own height;
		/// z is kept. Each call adds the offset again.
		/// </summary>
		public void SetBubblePosition(Vector3 vPosX, Vector3 vPosY)
		{
			Vector3 position = default(Vector3);
			position.x = vPosX.x;
			position.y = this.m_Root.position.y + vPosY.y;
			position.z = this.m_Root.position.z;
			this.m_Root.position = position;
		}

		public int GetBubbleIndex()
		{
			return this.m_iBubbleIndex;
		}

		public void IncreaseIndex()
		{
			this.m_iBubbleIndex++;
		}

		/// <summary>
		/// The fast path sets both durations to 0.4 s, starts the scale-out and marks the bubble as
		/// destroyed on purpose; the slow path only sets 4 s, and DecreaseLifeTime starts the
		/// scale-out itself.
		/// </summary>
		public void DestroyBubble(bool bFast)
		{
			if (bFast)
			{
				this.m_ScaleOut.m_fDuration = BUBBLE_DESTROY_FAST;
				this.m_FadeOut.m_fDuration = BUBBLE_DESTROY_FAST;
				this.m_ScaleOut.StartAnimation();
				this.m_bSetDestroyed = true;
			}
			else
			{
				this.m_ScaleOut.m_fDuration = BUBBLE_DESTROY_SLOW;
				this.m_FadeOut.m_fDuration = BUBBLE_DESTROY_SLOW;
			}
			this.m_FadeOut.StartAnimation();
		}
	}

	/// <summary>
	/// Chat bubble showing a buddy name and a smiley; it is removed without any fade once its 4
	/// second lifetime ends or it is killed.
	/// </summary>
	private class ChatBubble
	{
		public Transform m_Root;

		public bool m_bDestroy;

		private bool m_bFadeOut;

		private const float LIFETIME = 4f;

		private float m_fLifeTime = LIFETIME;

		private string m_strBuddyName;

		private TextMesh m_BuddyNameTextMesh;

		private Transform m_SmileyAncor;

		private Transform m_Smiley;

		private AnimScaling m_ScaleIn;

		private AnimFading m_FadeIn;

		private AnimFading m_FadeOut;

		/// <summary>
		/// Moves the smiley onto the root's "Anchor_Smiley" child and writes the buddy name into
		/// the "PlayerName" text mesh when both are found; missing name parts only log.
		/// </summary>
		public ChatBubble(string strBuddyname, Transform Root, Transform Smiley)
		{
			this.m_Root = Root;
			this.m_Smiley = Smiley;
			this.m_SmileyAncor = this.m_Root.Find("Anchor_Smiley");
			this.m_Smiley.position = this.m_SmileyAncor.position;
			Transform transform = this.m_Root.Find("PlayerName");
			if (transform != null)
			{
				this.m_BuddyNameTextMesh = (TextMesh)transform.GetComponent("TextMesh");
				if (this.m_BuddyNameTextMesh != null)
				{
					this.m_BuddyNameTextMesh.text = strBuddyname;
				}
				else
				{
					Debug.Log("playername textmesh not found");
				}
			}
			else
			{
				Debug.Log("playername transform not found");
			}
			this.m_ScaleIn = (AnimScaling)this.m_Root.Find("AnimScaleIn_SBubble").GetComponent("AnimScaling");
			this.m_FadeIn = (AnimFading)this.m_Root.Find("AnimFadeIn_SBubble").GetComponent("AnimFading");
			this.m_FadeOut = (AnimFading)this.m_Root.Find("AnimFadeOut2_SBubble").GetComponent("AnimScaling");
			if (this.m_FadeOut == null)
			{
				Debug.Log("anim fade out not found!");
			}
			this.m_ScaleIn.StartAnimation();
			this.m_FadeIn.StartAnimation();
		}

		public void SetDuration(float fDur)
		{
			this.m_fLifeTime = fDur;
		}

		/// <summary>
		/// When the timer reaches 0, KillBubble sets m_bDestroy, so the next Update destroys the
		/// root at once.
		/// </summary>
		public void DecreaseLifeTime(float fTime, bool bInstant)
		{
			if (bInstant)
			{
				this.m_fLifeTime = 0f;
				this.KillBubble();
				this.m_bFadeOut = true;
				this.m_bDestroy = true;
			}
			this.m_fLifeTime -= fTime;
			if (this.m_fLifeTime <= 0f && !this.m_bFadeOut)
			{
				this.KillBubble();
				this.m_bFadeOut = true;
			}
		}

		/// <summary>
		/// Flags the bubble for removal immediately; Update destroys the root on its next pass.
		/// </summary>
		public void KillBubble()
		{
			this.m_bDestroy = true;
			this.m_fLifeTime = 0f;
		}
	}

	/// <summary>
	/// Speech bubble pinned to an anchor transform; it ages like a thought bubble but can be
	/// persistent, which freezes its timer.
	/// </summary>
	private class SpeechBubble
	{
		public Transform m_Root;

		private float m_fTextTimer;

		public bool m_bDestroy;

		private bool m_bFadeOut;

		private bool m_bPersistent;

		private Transform m_Ancor;

		private AnimScaling m_ScaleIn;

		private AnimScaling m_ScaleOut;

		private AnimFading m_FadeIn;

		private AnimFading m_FadeOut;

		private const float SBUBBLE_DEFAULT_DURATION = 5f;

		public SpeechBubble(Transform tRoot, float fDuration, Transform tPos)
		{
			this.m_Root = tRoot;
			this.m_Ancor = tPos;
			// A duration of 0 means the 5 second default; any other value, even a negative one, is
			// used as given.
			if (fDuration == 0f)
			{
				fDuration = SBUBBLE_DEFAULT_DURATION;
			}
			this.m_fTextTimer = fDuration;
			// Each tween child is looked up only if present, but scale-in and fade-in are started
			// right after, so those two must exist.
			if (this.m_Root.Find("AnimScaleIn_SBubble") != null)
			{
				this.m_ScaleIn = (AnimScaling)this.m_Root.Find("AnimScaleIn_SBubble").GetComponent("AnimScaling");
			}
			if (this.m_Root.Find("AnimFadeIn_SBubble") != null)
			{
				this.m_FadeIn = (AnimFading)this.m_Root.Find("AnimFadeIn_SBubble").GetComponent("AnimFading");
			}
			if (this.m_Root.Find("AnimScaleOut_SBubble") != null)
			{
				this.m_ScaleOut = (AnimScaling)this.m_Root.Find("AnimScaleOut_SBubble").GetComponent("AnimScaling");
			}
			if (this.m_Root.Find("AnimFadeOut_SBubble") != null)
			{
				this.m_FadeOut = (AnimFading)this.m_Root.Find("AnimFadeOut_SBubble").GetComponent("AnimFading");
			}
			this.m_ScaleIn.StartAnimation();
			this.m_FadeIn.StartAnimation();
		}

		public void SetDuration(float fDur)
		{
			this.m_fTextTimer = fDur;
		}

		public void SetPersistent(bool bPers)
		{
			this.m_bPersistent = bPers;
		}

		public bool IsPersistent()
		{
			return this.m_bPersistent;
		}

		/// <summary>
		/// With a 3 second duration, the 4 second slow fade starts at 3 s and the bubble is flagged
		/// at 7 s. Instant mode flags m_bDestroy at once, so Update destroys the root on its next
		/// pass, right after the 0.4 second fade has begun.
		/// </summary>
		public void DecreaseLifeTime(float fTime, bool bInstant)
		{
			if (bInstant)
			{
				this.m_fTextTimer = 0f;
				this.DestroyBubble(true);
				this.m_bFadeOut = true;
				this.m_bDestroy = true;
			}
			// A persistent bubble skips all aging; only the instant branch above can retire it.
			if (this.m_bPersistent)
			{
				return;
			}
			this.m_fTextTimer -= fTime;
			if (this.m_fTextTimer <= 0f && !this.m_bFadeOut)
			{
				this.DestroyBubble(false);
				this.m_bFadeOut = true;
			}
			// Removal waits until the timer has passed minus the scale-out duration, giving the
			// fade-out time to play.
			if (this.m_fTextTimer <= -this.m_ScaleOut.m_fDuration)
			{
				this.m_bDestroy = true;
			}
		}

		public void SetBubblePosition(Vector3 vPosX, Vector3 vPosY)
		{
			this.m_Root.position = this.m_Ancor.position;
		}

		/// <summary>
		/// Both position methods copy the anchor's position, so the bubble follows the anchor
		/// chosen when it was created.
		/// </summary>
		public void UpdatePosition(Transform vCharPos)
		{
			this.m_Root.position = this.m_Ancor.position;
		}

		/// <summary>
		/// Same two-speed retirement as the thought bubble, but without the m_bSetDestroyed mark.
		/// </summary>
		public void DestroyBubble(bool bFast)
		{
			if (bFast)
			{
				this.m_ScaleOut.m_fDuration = BUBBLE_DESTROY_FAST;
				this.m_FadeOut.m_fDuration = BUBBLE_DESTROY_FAST;
				this.m_ScaleOut.StartAnimation();
			}
			else
			{
				this.m_ScaleOut.m_fDuration = BUBBLE_DESTROY_SLOW;
				this.m_FadeOut.m_fDuration = BUBBLE_DESTROY_SLOW;
			}
			this.m_FadeOut.StartAnimation();
		}
	}

	/// <summary>
	/// Gates mouse input in OnMouseDown and OnMouseRelease; SetCharacterToIdle and
	/// SetCharacterToOccupied switch between the two values.
	/// </summary>
	public enum CHARACTERSTATE
	{
		CS_IDLE,
		CS_OCCUPIED
	}
}
