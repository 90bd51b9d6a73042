// The profile screen, the quit menu and the sound button, played from the program's start (GameRun).
// This is the demo build: the profile screen deletes every profile when it is set up, and its Start button
// creates the profile "Player"; the creation steps (name, birthday, gender, icon) have no way in from there.
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace Braingame.Tests
{
	/// <summary>
	/// Tests in one xUnit collection run one after another, so they never share the profile folder
	/// or the static state at the same time.
	/// </summary>
	[Collection("Engine")]
	public class ProfileJobTests : IDisposable
	{
		private readonly string m_strSettings;
		private readonly string m_strSettingsBefore;

		public ProfileJobTests()
		{
			m_strSettings = Path.Combine(GameRun.ProfileFolder, "settings.txt");
			m_strSettingsBefore = File.Exists(m_strSettings) ? File.ReadAllText(m_strSettings) : null;
		}

		public void Dispose()
		{
			// Removes every profile the test created, including the one made by the Start button.
			GameRun.DeleteProfiles();
			if (m_strSettingsBefore != null)
			{
				File.WriteAllText(m_strSettings, m_strSettingsBefore);
			}
			// Clears static state such as the general settings and the scene, so the next test
			// starts as a fresh program.
			GameRun.NewProcess();
			Scene.Clear();
		}

		[Fact]
		public void StartButton_CreatesActivePlayerProfile_AndGoesOnToTheGamesList()
		{
			GameRun.Start();
			// The wait lets the change of screen finish before the state is checked.
			GameRun.Play("click ProfileCreationButton", "wait 1");

			Assert.Equal(WS_STATE.WS_DISPLAY_CAT, GameRun.State());
			Assert.Equal("Player", GameRun.Find<WS_ProfileHandler>("WS_ProfileHandler").GetActiveProfile());
			// Each profile is stored as a .profile file named after it, holding name=value lines.
			Assert.Contains("name=Player", File.ReadAllText(Path.Combine(GameRun.ProfileFolder, "Player.profile")));
		}

		[Fact]
		public void TwoStoredProfiles_AreDeletedWhenTheProfileScreenIsSetUp()
		{
			GameRun.Start();
			WS_ProfileHandler handler = GameRun.Find<WS_ProfileHandler>("WS_ProfileHandler");
			handler.CreateProfile("Anna");
			handler.CreateProfile("Ben");

			// Starting again sets the profile screen up anew, which deletes both profiles just
			// made.
			GameRun.Start();

			Assert.Equal(0, GameRun.Find<WS_ProfileHandler>("WS_ProfileHandler").GetProfileQuantity());
			Assert.False(File.Exists(Path.Combine(GameRun.ProfileFolder, "Anna.profile")));
			Assert.False(File.Exists(Path.Combine(GameRun.ProfileFolder, "Ben.profile")));
			Assert.DoesNotContain("ProfileSelectionButton", GameRun.Play("look"));
		}

		/// <summary>
		/// The steps as their planes' buttons call them (entered as the birthday plane's Back button does); the name
		/// is set on the input text since typing reaches ProfileDisplayScript only in WS_IDLE / WS_PLAYERDATA_QUESTION.
		/// </summary>
		[Fact]
		public void CreationSteps_RefuseEmptyNameAndImpossibleDate_ThenStoreTheProfile()
		{
			GameRun.Start();
			ProfileDisplayScript profiles = GameRun.Find<ProfileDisplayScript>("script_object");
			profiles.ButtonRelease("age", "back");
			GameRun.Play("wait 1", "type Anna");
			Assert.Equal("", profiles.m_InputNameText.text);

			profiles.ButtonRelease("create", "create");
			// An empty name is refused and the step does not move on.
			Assert.Equal("", profiles.m_strPlayerName);

			profiles.m_InputNameText.text = "Anna";
			profiles.ButtonRelease("create", "create");
			Assert.Equal("Anna", profiles.m_strPlayerName);

			// The lists are zero-based: day index 30 with month index 1 is 31 February, which
			// cannot exist.
			profiles.m_DropDownDay.SetSelectedItem(30);
			profiles.m_DropDownMonth.SetSelectedItem(1);
			profiles.CheckForCorrectDate();
			// An impossible date shows the OK button with its false texture.
			Assert.Same(profiles.m_BirthdayOkButton.m_TexFalse, profiles.m_BirthdayOkButton.renderer.material.mainTexture);

			profiles.m_DropDownDay.SetSelectedItem(0);
			// Day index 0, month index 1, year index 1 gives 1 February of last year, the value
			// checked in the file below.
			profiles.m_DropDownYear.SetSelectedItem(1);
			profiles.CheckForCorrectDate();
			Assert.NotSame(profiles.m_BirthdayOkButton.m_TexFalse, profiles.m_BirthdayOkButton.renderer.material.mainTexture);

			profiles.ButtonRelease("age", "ok");
			profiles.ButtonRelease("gender", "female");
			profiles.ButtonRelease("icon", "2");
			GameRun.Play("wait 1");

			Assert.Equal(WS_STATE.WS_DISPLAY_CAT, GameRun.State());
			string strProfile = File.ReadAllText(Path.Combine(GameRun.ProfileFolder, "Anna.profile"));
			// The birth date is stored as dd/MM/yyyy.
			Assert.Contains("birthdate=01/02/" + (DateTime.Now.Year - 1), strProfile);
			Assert.Contains("gender=female", strProfile);
			Assert.Contains("icon=2", strProfile);
		}

		[Fact]
		public void QuitMenu_CloseResumes_ProfileReturnsToTheProfileScreen()
		{
			GameRun.Start();
			GameRun.Play("click ProfileCreationButton", "wait 1");

			// The power button opens the quit menu, whose Close button is then shown.
			Assert.Contains("QuitMenuButton Close", GameRun.Play("gui whitespace_power_button", "look"));
			string strLook = GameRun.Play("click QuitMenuButton Close", "look");
			Assert.DoesNotContain("QuitMenuButton", strLook);
			Assert.Equal(WS_STATE.WS_DISPLAY_CAT, GameRun.State());

			// Escape opens the quit menu again here; its Profile button leads back to the profile
			// screen.
			strLook = GameRun.Play("key Escape", "click QuitMenuButton Profile", "wait 1", "look");
			Assert.Equal(WS_STATE.WS_PROFILE_SELECT, GameRun.State());
			Assert.Contains("ProfileCreationButton", strLook);
		}

		[Fact]
		public void QuitMenu_QuitShowsTheThreeSlides_ThenEndsTheProgram()
		{
			GameRun.Start();
			GameRun.Play("click ProfileCreationButton", "wait 1", "gui whitespace_power_button", "click QuitMenuButton Quit");
			Renderer slide = GameRun.Find<ResourceLoader>("Root").m_LoadingScreen.renderer;
			Assert.Equal("demo_marketing_slide_01", slide.material.mainTexture.name);

			// Two clicks reach the third slide without ending the program; only the click after it
			// requests the quit.
			GameRun.Play("click MarketingSlide", "click MarketingSlide");
			Assert.Equal("demo_marketing_slide_03_pc", slide.material.mainTexture.name);
			Assert.False(Scene.QuitRequested);

			GameRun.Play("click MarketingSlide");
			Assert.True(Scene.QuitRequested);
		}

		[Fact]
		public void SoundButton_SwitchesSound_AndTheNextStartReadsTheSettingBack()
		{
			// The in-memory setting is made "on" before starting, so the first toggle switches it
			// off.
			GameRun.NewProcess();
			WS_ProfileHandler.StoreGeneralSetting("sound", "on");
			GameRun.Start();
			GameRun.Play("gui audio_toggle_button");
			Assert.False(SoundManager.IsSoundActive());
			// The toggle writes the new value to settings.txt at once.
			Assert.Contains("sound=off", File.ReadAllText(m_strSettings));

			GameRun.NewProcess();
			// After a new process the stored "off" is read back at start.
			GameRun.Start();
			Assert.False(SoundManager.IsSoundActive());

			GameRun.Play("gui audio_toggle_button");
			Assert.True(SoundManager.IsSoundActive());
			Assert.Contains("sound=on", File.ReadAllText(m_strSettings));
		}
	}
}
