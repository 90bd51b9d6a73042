// The menu's characters and their event engine (WS_EventMgr, the Event* components, CharacterScript), the
// tutorials, the idle screen and the tooltips, played from the program's start (GameRun). The scene's events are
// not written: where a test needs one, it sets it up as the scene would (a component on an object of its own,
// listed in WS_EventMgr.m_EventList).
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Braingame.Tests
{
	/// <summary>
	/// The "Engine" collection keeps xUnit from running these tests in parallel with the other
	/// classes in it; all of them drive the one static Scene through GameRun.
	/// </summary>
	[Collection("Engine")]
	public class EventEngineTests
	{
		/// <summary>A scene script that hears when the events it started end.</summary>
		private class Listener : CBGInterface
		{
			/// <summary>
			/// Idents handed to EventFinished, in the order they arrived; the parallel test copies
			/// it midway to see that nothing came before the parallel's own end.
			/// </summary>
			public List<string> m_listFinished = new List<string>();

			public override void EventFinished(string strIdent)
			{
				m_listFinished.Add(strIdent);
			}

			public override void ButtonDown(string strIdent, string strParam)
			{
			}

			public override void ButtonRelease(string strIdent, string strParam)
			{
			}

			public override void Exit(bool bRegular)
			{
			}
		}

		/// <summary>
		/// Looked up anew on each call rather than kept, since each test boots the program again.
		/// </summary>
		private static WS_EventMgr EventMgr()
		{
			return GameRun.Find<WS_EventMgr>("WS_EventMgr");
		}

		/// <summary>
		/// Puts an event of type T on a new object of that name and appends it to the manager's
		/// event list; the array is copied into a list and replaced by a new, longer array, as an
		/// array cannot grow in place.
		/// </summary>
		private static T SceneEvent<T>(string strName) where T : EventBase
		{
			T evt = new GameObject(strName).AddComponent<T>();
			evt.m_strEventName = strName;
			List<EventBase> listEvents = new List<EventBase>(EventMgr().m_EventList);
			listEvents.Add(evt);
			EventMgr().m_EventList = listEvents.ToArray();
			return evt;
		}

		/// <summary>
		/// A speech bubble event: the character ident says the localized text for fDuration
		/// seconds, e.g. Prof with ps_enter_name shows "Enter your name:" for 1 s.
		/// </summary>
		private static EventSpeechBubble Bubble(string strName, string strCharacter, string strLocaIdent, float fDuration)
		{
			EventSpeechBubble bubble = SceneEvent<EventSpeechBubble>(strName);
			bubble.m_strCharIdent = strCharacter;
			bubble.m_strBubbleLocaIdent = strLocaIdent;
			bubble.m_fDuration = fDuration;
			// as the scene saves a bubble without sounds
			bubble.m_strSoundIdent = "";
			bubble.m_SoundSelection = new AudioClip[0];
			return bubble;
		}

		/// <summary>A thought bubble of Robo whose click names that control center method (the scene's menu).</summary>
		private static void ThoughtBubble(string strMethod)
		{
			// The event is named "Test_" plus the method, and the method name becomes the button
			// clicked afterwards, e.g. "click LeaveBuddyDisplay" in the idle screen test.
			EventThoughtBubble bubble = SceneEvent<EventThoughtBubble>("Test_" + strMethod);
			bubble.m_strCharIdent = "Robo";
			bubble.m_strBubbleLocaIdent = "gs_workout";
			bubble.m_strCallbackIdent = strMethod;
			GameRun.Play("wait 0.1");
			EventMgr().TriggerEvent("Test_" + strMethod);
		}

		private static void StartAtTheGamesList()
		{
			GameRun.Start();
			GameRun.Play("click ProfileCreationButton", "wait 1");
		}

		[Fact]
		public void SpeechBubble_StartsAfterItsDelay_ThenItsFollowUp_ThenTheControlCenterMethodItNames()
		{
			StartAtTheGamesList();
			EventSpeechBubble first = Bubble("Test_Question", "Prof", "ps_enter_name", 1f);
			EventSpeechBubble second = Bubble("Test_Answer", "Robo", "ps_enter_gender", 0f);
			first.m_fDelayBeforeStart = 1f;
			first.m_FollowUpEvent = second;
			second.m_strCallbackFunction = "ChallengeResultIntroComplete";
			GameRun.Play("wait 0.1");

			// Timeline after the trigger: 1 s of delay, Prof's bubble from 1 s to 2 s, then Robo's
			// follow-up; the looks come at 0.5 s, 1.5 s and 2.5 s.
			Assert.True(EventMgr().TriggerEvent("Test_Question"));
			string strDelay = GameRun.Play("wait 0.5", "look");
			string strFirst = GameRun.Play("wait 1", "look");
			// Taken at 1.5 s, before the follow-up has begun, so Robo should have no bubble yet.
			int iRoboBubbles = GameRun.Find<CharacterControl>("Robo").GetSBubbleCnt();
			string strSecond = GameRun.Play("wait 1", "look");

			Assert.DoesNotContain("Enter your name:", strDelay);
			Assert.Contains("Enter your name:", strFirst);
			Assert.Equal(1, GameRun.Find<CharacterControl>("Prof").GetSBubbleCnt());
			Assert.Equal(0, iRoboBubbles);
			Assert.Contains("Are you male or female?", strSecond);
			Assert.Equal(1, GameRun.Find<CharacterControl>("Robo").GetSBubbleCnt());
			// ChallengeResultIntroComplete: the characters are busy and the quit menu is blocked
			Assert.Equal(CharacterControl.CHARACTERSTATE.CS_OCCUPIED, GameRun.Find<CharacterControl>("Prof").m_eCharacterState);
			Assert.Contains("gui: whitespace_power_button", strFirst);
			Assert.DoesNotContain("gui: whitespace_power_button", strSecond);
		}

		[Fact]
		public void Parallel_StartsItsBubblesInOrderAtOnce_AndItsCallerHearsOnlyWhenTheParallelEnds()
		{
			StartAtTheGamesList();
			EventParallel both = SceneEvent<EventParallel>("Test_Both");
			both.m_Events = new EventBase[] { Bubble("Test_Prof", "Prof", "ps_enter_name", 1f), Bubble("Test_Robo", "Robo", "ps_enter_gender", 1f) };
			// Both bubbles last 1 s but the parallel 2 s, so at 1.5 s the bubbles are over while
			// the listener has still heard nothing.
			both.m_fDuration = 2f;
			Listener listener = new GameObject("Listener").AddComponent<Listener>();
			GameRun.Play("wait 0.1");

			Assert.True(EventMgr().TriggerEvent("Test_Both", listener));
			string strLook = GameRun.Play("look");
			GameRun.Play("wait 1.5");
			List<string> listAfterBubbles = new List<string>(listener.m_listFinished);
			GameRun.Play("wait 1");

			Assert.True(strLook.IndexOf("Enter your name:") >= 0);
			Assert.True(strLook.IndexOf("Enter your name:") < strLook.IndexOf("Are you male or female?"));
			Assert.Empty(listAfterBubbles);
			// By 2.5 s the parallel has ended; the listener hears its ident once and none of its
			// two bubbles'.
			Assert.Equal(new string[] { "Test_Both" }, listener.m_listFinished);
		}

		[Fact]
		public void ClickingACharacter_ReachesTheControlCenter()
		{
			StartAtTheGamesList();

			string strLook = GameRun.Play("look");
			// No event is named after the character, so the logged miss for "Robo" is what shows
			// the click got to the event lookup.
			string strClick = GameRun.Play("click Robo");

			Assert.Contains("character: Robo", strLook);
			Assert.Contains("Event not found in Event List:Robo", strClick);
		}

		[Fact]
		public void IdleScreen_ShowsTheWhitespaceTutorialFirst_ThenRemindsAndHintsEvery30Seconds()
		{
			StartAtTheGamesList();
			ThoughtBubble("LeaveBuddyDisplay");

			// Clicking the thought bubble's button leaves the buddy display for the idle screen,
			// whose first visit opens the whitespace tutorial.
			string strTutorial = GameRun.Play("wait 1", "click LeaveBuddyDisplay", "wait 2", "look");
			string strClosed = GameRun.Play("click ForwardButton", "click CloseButton", "look");
			int iStepsBefore = EventMgr().GetTotalSteps();
			// 30 s at 0.05 s per frame is 600 frames with no input, enough for the idle reminder
			// to start.
			GameRun.Play("wait 30");
			int iStepsReminded = EventMgr().GetTotalSteps();
			string strSecond = GameRun.Play("wait 30");

			Assert.Contains("button: ForwardButton", strTutorial);
			Assert.DoesNotContain("button: ForwardButton", strClosed);
			Assert.Equal(WS_STATE.WS_IDLE, GameRun.State());
			// first the reminder: the sequence "Chars_Reminder" (7 steps) was jumped into; then the hints
			Assert.Equal(0, iStepsBefore);
			Assert.Equal(7, iStepsReminded);
			Assert.Contains("Event not found in Event List:Chars_Hints", strSecond);
		}

		[Fact]
		public void TutorialBeforeAGamesFirstPlay_AndTheScienceBackground_AreSteppedAndClosed()
		{
			StartAtTheGamesList();

			// Mode 2's first game is rock, paper, scissors (its tooltip in the hover test); its
			// first play opens the tutorial.
			string strTutorial = GameRun.Play("click ModeButton 2", "click GameButton 0", "look");
			string strGame = GameRun.Play("click ForwardButton", "click BackButton", "click CloseButton", "wait 5", "look");
			ThoughtBubble("EnterScienceInfo");
			string strScience = GameRun.Play("wait 1", "click EnterScienceInfo", "look");
			WS_STATE eScience = GameRun.State();
			string strBack = GameRun.Play("click ForwardButton", "click CloseButton", "look");

			Assert.Contains("button: ForwardButton", strTutorial);
			Assert.DoesNotContain("button: ForwardButton", strGame);
			Assert.Contains("button: Choice rock", strGame);
			Assert.Contains("button: ForwardButton", strScience);
			Assert.Equal(WS_STATE.WS_SCI_BG, eScience);
			Assert.DoesNotContain("button: ForwardButton", strBack);
			Assert.Equal(WS_STATE.WS_SINGLE_GAME, GameRun.State());
		}

		[Fact]
		public void HoveringAButton_ShowsItsTooltipInTheInfobar_AndLeavingClearsIt()
		{
			StartAtTheGamesList();
			GameRun.Play("click ModeButton 2");

			string strHover = GameRun.Play("hover GameButton 0", "look");
			// With no ident the mouse points at nothing; look prints a top object only when
			// something under it is shown, so WS_ControlCenter vanishes once the tooltip text is
			// cleared.
			string strLeft = GameRun.Play("hover", "look");

			Assert.Contains("WS_ControlCenter:" + Environment.NewLine + "  text: Rock, Paper, Scissors", strHover);
			Assert.DoesNotContain("WS_ControlCenter:", strLeft);
		}
	}
}
