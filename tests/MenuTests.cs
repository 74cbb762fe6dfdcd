using UnityEngine;
using Xunit;

public class MenuTests : Game {
	[Fact]
	public void Settings_EachClickFlipsASetting_PackedIntoTheNextSave() {
		Guest();
		AudioSource music = Camera.main.GetComponent<AudioSource>();
		Assert.True(music.isPlaying);
		Run("click settingsBtn", "key escape");
		Assert.Equal("Shop", Engine.loadedLevel);
		Assert.True(Shown("startBtn"));
		Run("click settingsBtn", "click invertXON", "click invertYON", "click goreON", "click soundON", "click musicXON");
		// Each click turned one setting off, so all five are false here.
		Assert.False(SettingData.invertX || SettingData.invertY || SettingData.gore || SettingData.sound || SettingData.music);
		Assert.False(music.isPlaying);
		Run("click musicXOFF");
		Assert.True(music.isPlaying);
		Assert.True(Shown("invertXOFF"));
		Run("click settingsBackBtn", "click startBtn", "click playBtn");
		// Only music is on again, and it packs as the 10^4 digit: one decimal digit per setting,
		// as 10101 in ProgressTests also shows for invertX and gore.
		Assert.Equal(10000L, Dat()["Settings"]);
	}

	[Fact]
	public void Credits_ScrollDown_WrapBelowMinusAQuarter_AndGoBack() {
		Guest();
		Material credits = Any("credits").GetComponent<Renderer>().material;
		Run("click creditsBtn");
		// The bounds fit a scroll of about 0.05 a second: 20 s take it from near 1 to just under
		// 0, and the next 6 s pass below -0.25 and leave it between 0.9 and 0.96.
		Assert.InRange(credits.mainTextureOffset.y, 0.95f, 0.999f);
		Run("wait 20");
		Assert.InRange(credits.mainTextureOffset.y, -0.05f, 0f);
		Run("wait 6");
		Assert.InRange(credits.mainTextureOffset.y, 0.9f, 0.96f);
		Run("key escape");
		Assert.True(Shown("startBtn"));
		Run("click creditsBtn", "click creditBackBtn");
		Assert.True(Shown("startBtn"));
		Assert.False(Shown("creditsScreen"));
	}

	static string Image(string name) => Any(name).GetComponent<GUITexture>().texture.name;

	[Fact]
	public void Achievements_ShowEachUnlockedOrLockedImage_OnTwoPages() {
		// 262145 is 2^18 + 1, so bits 0 and 18 are set.
		Guest("""{"Achievements":262145}"""); // melonPopper and theMan
		Run("click achieveBtn");
		// Bit n unlocks achievement n + 1: an unlocked one shows its _2 image and a locked one its
		// _1 image.
		Assert.Equal(("achiev1_2", "achiev2_1"), (Image("achiev1_1"), Image("achiev1_2")));
		Run("click achieveNextBtn");
		Assert.False(Shown("achiev1_1"));
		// Achievement 19 comes from bit 18, so it is unlocked, while 11 is locked.
		Assert.Equal(("achiev11_1", "achiev19_2"), (Image("achiev1_11"), Image("achiev1_19")));
		Run("click achievePrevBtn");
		Assert.True(Shown("achiev1_1"));
		Run("click achieveBackBtn");
		Assert.True(Shown("startBtn"));
		Assert.False(Shown("achieveScreen"));
	}

	[Fact]
	public void Leaderboard_ShowsTheServersRowsAndOwnRank() {
		Seed("""{"users":[{"username":"alice","password":"pw","full_name":"Alice A","highscore":"300"},{"username":"bob","password":"pw","highscore":"200"}]}""");
		LogIn("bob", "pw");
		Run("click highScoreBtn");
		Assert.Equal(("Alice A", "300", "bob", "200"), (Text("highScoreName0"), Text("highScoreScore0"), Text("highScoreName1"), Text("highScoreScore1")));
		// With only two rows from the server, row 9 keeps the placeholder name and 0.
		Assert.Equal(("John Doe", "0"), (Text("highScoreName9"), Text("highScoreScore9")));
		Assert.Equal(("bob", "2", "200"), (Text("highScoreMyName"), Text("highScoreMyRank"), Text("highScoreMyScore")));
		Run("click highScoreBackBtn");
		Assert.True(Shown("startBtn"));
	}

	[Fact] // a guest is unlisted; an error reply notifies and goes back
	public void Leaderboard_GuestUnlisted_FailureNotifiesAndGoesBack() {
		Guest();
		Run("click highScoreBtn");
		Assert.Equal(("GUEST", "UNLISTED", "0"), (Text("highScoreMyName"), Text("highScoreMyRank"), Text("highScoreMyScore")));
		Run("click highScoreBackBtn");
		// A stopped server turns the next reply into an error.
		server.Stop();
		Run("click highScoreBtn");
		Assert.Equal("CANT LOAD LEADERBOARD", Text("Notification/Top Text"));
		Run("click Notification/BackBtn");
		Assert.True(Shown("startBtn"));
		Assert.False(Shown("highScoreScreen"));
	}

	[Fact]
	public void Exit_NoClosesThePrompt_YesQuits() {
		Guest();
		Run("key escape");
		Assert.True(Shown("exitYesNo"));
		Run("click exitNo");
		Assert.False(Shown("exitYesNo"));
		Assert.False(Engine.quit);
		Run("key escape", "click exitYes");
		Assert.True(Engine.quit);
	}
}
