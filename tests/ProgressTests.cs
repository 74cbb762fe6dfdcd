using System.Collections;
using System.Linq;
using Xunit;

public class ProgressTests : Game {
	[Fact]
	public void Progress_AUsersSaveComesBackFromTheServer_AndGoesBackToIt() {
		Seed("""{"users":[{"username":"carol","password":"pw","data":"{\"Cash\":777,\"Level\":4,\"Primary\":\"M24\",\"OwnedPrimary\":\"M24,\",\"GunStats\":\"M24:2030104,\",\"Items\":50403,\"Settings\":10101,\"Sensitivity\":70,\"Achievements\":2}"}]}""");
		LogIn("carol", "pw");
		Gun m24 = Any("M24(Clone)").GetComponent<Gun>();
		// Items 50403 likewise packs two digits per item from the right: magnum 03, then 04, then
		// adrenaline 5.
		Assert.Equal((777, 4, "M24", 3, 5), (PlayerData.cash, PlayerData.level, PlayerData.primary, PlayerData.magnum, PlayerData.adrenaline));
		// GunStats reads two digits per level from the right: 2030104 gives damage 04, zoom 01,
		// mag 03 and stability 2.
		Assert.Equal((4, 1, 3, 2), (m24.damageLevel, m24.zoomLevel, m24.magLevel, m24.stabilityLevel));
		// Achievements 2 sets only bit 1, which is skullCracker.
		Assert.Equal((true, false, true, 70, true), (SettingData.invertX, SettingData.invertY, SettingData.gore, SettingData.sensitivity, Achievments.skullCracker));
		Assert.Equal(new object[] { "M24" }, PlayerData.ownedPrimary.ToArray());
		Run("click startBtn", "click suppliesBtn", "click magnumBtn", "click yes", "click backBtn", "click playBtn");
		var saved = Saved("carol");
		// One magnum purchase costs 500 (777 to 277) and adds 5 to the lowest two digits of Items
		// (03 to 08).
		Assert.Equal((277L, 50408L, 10101L, 70L, 2L), (saved["Cash"], saved["Items"], saved["Settings"], saved["Sensitivity"], saved["Achievements"]));
		// Contains, since other guns may be listed in the same string after M24.
		Assert.Contains("M24:2030104,", (string)saved["GunStats"]);
	}

	[Fact] // every packed field comes back as saved
	public void PlayerData_SaveThenLoad_RoundTripsThePackedFields() {
		Guest();
		Gun m24 = Any("M24(Clone)").GetComponent<Gun>();
		(m24.damageLevel, m24.zoomLevel, m24.magLevel, m24.stabilityLevel) = (7, 3, 2, 4);
		PlayerData.ownedPrimary = new ArrayList { "M24", "Barrett" };
		(PlayerData.primary, PlayerData.cash, PlayerData.level) = ("M24", 4321, 6);
		(PlayerData.magnum, PlayerData.reflex, PlayerData.adrenaline) = (12, 27, 45);
		(SettingData.invertX, SettingData.invertY, SettingData.gore, SettingData.sound, SettingData.music, SettingData.sensitivity) = (false, true, false, true, false, 55);
		// Every third flag set gives a mixed pattern, so a flag saved into the wrong bit would
		// show up.
		for (int i = 0; i < Flags.Length; i++) Flags[i].SetValue(null, i % 3 == 0);
		PlayerData.Save(null);
		Assert.Equal("M24,Barrett,", Dat()["OwnedPrimary"]);

		(m24.damageLevel, m24.zoomLevel, m24.magLevel, m24.stabilityLevel) = (0, 0, 0, 0);
		PlayerData.ownedPrimary = new ArrayList();
		(PlayerData.primary, PlayerData.cash, PlayerData.level, PlayerData.magnum, PlayerData.reflex, PlayerData.adrenaline) = ("Scout", 0, 0, 0, 0, 0);
		SettingData.invertX = SettingData.invertY = SettingData.gore = SettingData.sound = SettingData.music = true;
		SettingData.sensitivity = 1;
		foreach (var f in Flags) f.SetValue(null, false);
		PlayerData.Load(null);

		Assert.Equal(new object[] { "M24", "Barrett" }, PlayerData.ownedPrimary.ToArray());
		Assert.Equal((7, 3, 2, 4), (m24.damageLevel, m24.zoomLevel, m24.magLevel, m24.stabilityLevel));
		Assert.Equal(("M24", 4321, 6, 12, 27, 45), (PlayerData.primary, PlayerData.cash, PlayerData.level, PlayerData.magnum, PlayerData.reflex, PlayerData.adrenaline));
		Assert.Equal((false, true, false, true, false, 55), (SettingData.invertX, SettingData.invertY, SettingData.gore, SettingData.sound, SettingData.music, SettingData.sensitivity));
		Assert.Equal(Enumerable.Range(0, Flags.Length).Select(i => i % 3 == 0), Flags.Select(f => (bool)f.GetValue(null)));
	}

	[Theory] // a server reply with empty or no data gives the defaults
	[InlineData("""{"data":""}""")]
	[InlineData("""{"status":"101","message":"Not logged in"}""")]
	public void PlayerData_LoadOfAnEmptyServerReply_GivesTheDefaults(string reply) {
		(PlayerData.cash, PlayerData.magnum, PlayerData.primary, SettingData.music, SettingData.sensitivity) = (9, 0, "M24", false, 1);
		PlayerData.Load(reply, null);
		Assert.Equal((0, 3, 3, 3, "Scout", true, 100), (PlayerData.cash, PlayerData.magnum, PlayerData.reflex, PlayerData.adrenaline, PlayerData.primary, SettingData.music, SettingData.sensitivity));
	}
}
