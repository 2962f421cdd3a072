// Settings, language, achievements, Facebook invite and statistics.
using System.Linq;
using System.Xml;
using Facebook;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>
/// The tests cover settings switches, language and pages, achievements, the invite, and statistics,
/// checked through the save, the scene and the recorded platform calls.
/// </summary>
public class SettingsTest : GameTest
{
	/// <summary>
	/// Parses the XML string saved under prefsKey. It reads the attribute from the root element, or
	/// from the child node named by an XPath. An attribute that is absent comes back as an empty
	/// string.
	/// </summary>
	static string Saved(string prefsKey, string attribute, string node = null)
	{
		var doc = new XmlDocument();
		doc.LoadXml(PlayerPrefs.GetString(prefsKey));
		var element = node == null ? doc.DocumentElement : (XmlElement)doc.DocumentElement.SelectSingleNode(node);
		return element.GetAttribute(attribute);
	}

	/// <summary>
	/// Each sound that plays is a child of Sounds. With Sound off, a tap leaves 0 children; with
	/// Sound on, it adds one.
	/// </summary>
	static int SoundObjects => Scene.Find("Sounds").transform.childCount;

	/// <summary>A two-player duel (a small board) under the menu.</summary>
	static void PlayADuel()
	{
		// Duel1 gives a small board, so a game is in progress under the menus that follow.
		Send("Main", "OpenFightGame", seconds: 0.1f);
		Tap("Duel1", 0.5f);
	}

	[Fact]
	public void SettingsTogglesAreSavedAndObeyedAndCloseReturnsToTheGame()
	{
		Start();
		PlayADuel();
		Send("Main", "Pause", seconds: 0.1f);
		Send("Main", "OpenSettings", seconds: 0.1f);
		var music = Scene.Get<AudioSource>("Main");
		Assert.Equal("sound4", music.clip.name);

		Tap("Sound", 0.6f);
		Assert.Equal("False", DataBase.instance.Get("Sound"));
		Assert.Equal("switchoff", Scene.Get<tk2dSprite>("Sound").spriteName);
		// With Sound off, tapping Notification plays nothing. Switching it off clears all
		// scheduled notifications.
		Tap("Notification", 0.1f);
		Assert.Equal(0, SoundObjects);
		Assert.Equal("False", DataBase.instance.Get("Notification"));
		Assert.Empty(NativePlugin.Notifications);
		Tap("Notification", 0.1f);
		Assert.Equal("switchon", Scene.Get<tk2dSprite>("Notification").spriteName);
		// Switching notifications back on schedules exactly one, 48 hours (172800 s) ahead.
		Assert.Equal(48 * 60 * 60, NativePlugin.Notifications.Single().Seconds);

		Tap("Music", 1.1f);
		Assert.Equal("False", DataBase.instance.Get("Music"));
		// Music off removes the clip. Music on brings sound4 back at volume 0.6.
		Assert.Null(music.clip);
		Tap("Music", 1.1f);
		Assert.Equal("True", DataBase.instance.Get("Music"));
		Assert.Equal("sound4", music.clip.name);
		Assert.Equal(0.6f, music.volume, 3);

		Tap("Sound", 0.1f);
		Assert.Equal("True", DataBase.instance.Get("Sound"));
		Tap("OpenCredits", 0.1f);
		Assert.Equal(1, SoundObjects);
		Tap("Lordelio", 0.1f);
		Assert.True(Logged("OpenURL http://composer.example"));
		Tap("CloseCredits", 0.1f);
		Tap("CloseSettings", 0.1f);
		// Because settings were opened from the pause menu, closing them sets Return. Return then
		// brings the board back and sets Pause.
		Assert.Equal("Return", GUIController.instance.method);
		Tap("Return/arrow", 2f);
		Assert.Equal("Pause", GUIController.instance.method);
		Assert.Equal(Vector3.zero, At("BoardPanel"));
	}

	[Fact]
	public void LanguageButtonSetsTheTextsAndIsUsedAtTheNextStart()
	{
		Start();
		Assert.Equal("Best: 0", Scene.Text("highscore"));
		Send("Main", "OpenSettings", seconds: 2f);
		// The language change is applied to the shown texts at once and saved under Language,
		// which is why the next start is in Russian.
		Tap("ru");
		Assert.Equal("Рекорд: 0", Scene.Text("highscore"));
		Assert.Equal("ru", DataBase.instance.Get("Language"));

		Restart();
		Assert.Equal("Рекорд: 0", Scene.Text("highscore"));
		Tap("En");
		Assert.Equal("Best: 0", Scene.Text("highscore"));
	}

	[Fact]
	public void RemoteTextsWinOverTheBuiltInOnes()
	{
		Start(online: true);
		// With the remote file loaded, its texts replace the built-in ones in both languages. The
		// highscore label keeps its built-in wording.
		Assert.Equal("Tap a colour to flood from your corner", LocalizationText.GetText("taptoplay"));
		Tap("ru");
		Assert.Equal("Нажмите на цвет, чтобы залить клетки от вашего угла", LocalizationText.GetText("taptoplay"));
		Assert.Equal("Рекорд: 0", Scene.Text("highscore"));
	}

	[Fact]
	public void LanguagePagesTurnAndColourTheArrows()
	{
		Start();
		Send("Main", "OpenSettings", seconds: 2f);
		var red = Colors.instance.colors["Red"];
		// The arrow that cannot turn further is tinted with the Colors palette's Red, on page 1
		// the left arrow and on page 2 the right one.
		Assert.Equal(red, Scene.Get<tk2dSprite>("LeftPage").color);
		Tap("RightPage");
		Assert.False(Scene.Find("LanguagePage1").activeSelf);
		Assert.True(Scene.Find("LanguagePage2").activeSelf);
		Assert.Equal(red, Scene.Get<tk2dSprite>("RightPage").color);
		Tap("LeftPage");
		Assert.True(Scene.Find("LanguagePage1").activeSelf);
		Assert.False(Scene.Find("LanguagePage2").activeSelf);
	}

	static void RestartTenTimes()
	{
		PlayADuel();
		// Ten Reloads in one duel are the restarts the Restarter achievement counts.
		for (int k = 0; k < 10; k++) Send("Main", "Reload");
	}

	[Fact]
	public void TenRestartsReportRestarterAndTheMenuButtonsReachThePlatform()
	{
		Start();
		// Restarter starts as Close in the saved achievements XML.
		Assert.Equal("Close", Saved("Achievements", "Restarter"));
		RestartTenTimes();
		Assert.Equal("progress ACH_RESTARTER 100", Local.Reports.Single());
		// The stand-in answers at once, so the save right after ReportProgress already holds Open.
		Assert.Equal("Open", Saved("Achievements", "Restarter"));

		Send("Main", "Pause", seconds: 0.1f);
		Tap("OnClickAnievements", 0.1f);
		Assert.True(Logged("Social: ShowAchievementsUI"));
		Send("Achievements", "Clear", seconds: 0.1f);
		Assert.True(Logged("Achievements reset"));
	}

	[Fact]
	public void AFailedReportWaitsAndIsReportedAgainAfterTheNextSignIn()
	{
		Start();
		// While signed out the report fails and Restarter is saved as Await. After the restart's
		// sign-in it is reported once and saved as Open.
		Local.SignOut();
		RestartTenTimes();
		Assert.Equal("Await", Saved("Achievements", "Restarter"));

		Restart();
		Assert.Equal(new[] { "progress ACH_RESTARTER 100" }, Local.Reports);
		Assert.Equal("Open", Saved("Achievements", "Restarter"));
	}

	[Fact]
	public void InviteSignsInOnceAndPostsEachTime()
	{
		Start();
		Tap("Invite");
		Tap("Invite");
		// Two invites log in once but post two feeds, each with the studio link.
		Assert.Single(FB.Calls, c => c.StartsWith("Login"));
		Assert.Equal(2, FB.Feeds.Count);
		Assert.Equal("http://studio.example", FB.Feeds[0].Link);
		Assert.True(Logged("FB feed posted"));
	}

	[Fact]
	public void StatisticsAreStoredAndAnalyticsEventsLogged()
	{
		Start();
		// Before any statistics are stored, an attribute on the root reads as empty.
		Assert.Equal("", Saved("GameStatistic", "anything"));
		GameStatistic.instance.Set(3, 1, 12.5f, 40, 2, 0);
		GameStatistic.instance.Set(3, 2, 9.5f, 50, 1, 1);
		// After two Sets for level 3, the Level3 element holds time 9.5 and score 50, the values
		// from the second call.
		Assert.Equal("9.5", Saved("GameStatistic", "time", "Level3"));
		Assert.Equal("50", Saved("GameStatistic", "score", "Level3"));
		Assert.Equal("2", Saved("GameStatistic", "mushrooms", "Level3"));

		MyAnalitics.instance.Send("Shop", "Buy", "gold_1000", 1000);
		// The analytics event is recorded as its four values joined by spaces.
		Assert.Equal("Shop Buy gold_1000 1000", GoogleAnalyticsV3.Events.Last());
	}
}
