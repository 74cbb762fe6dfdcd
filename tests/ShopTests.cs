/*
 * Exercises the shop menus end to end. Each test starts a guest session, or seeds the server and
 * logs in, then drives clicks, drags and keys through Run. It reads labels with Text and Shown and
 * checks PlayerData, the local save (Dat) and the server's stored data (Saved). Stopping and
 * restarting the server produces the failure paths. The helpers find a shop gun by its
 * instantiated clone and read both lines of the notification as one string.
 */
using UnityEngine;
using Xunit;

public class ShopTests : Game {
	/// <summary>
	/// Unity names an instantiated copy of an object after its source with "(Clone)" appended.
	/// </summary>
	static Gun Gun(string name) => Any(name + "(Clone)").GetComponent<Gun>();
	/// <summary>
	/// Joins the notification's top and bottom texts with " / ", so both lines are compared in one
	/// assertion.
	/// </summary>
	static string Notice() => Text("Notification/Top Text") + " / " + Text("Notification/Bottom Text");

	[Fact]
	public void ShopMenu_ShowsCounts_GoesBack_AndPlaySavesAndLoadsTheGame() {
		Guest("""{"Items":50403}""");
		Run("click startBtn");
		Assert.Equal(("X3", "X4", "X5"), (Text("itemSlot0"), Text("itemSlot1"), Text("itemSlot2")));
		Run("key escape");
		Assert.True(Shown("startBtn"));
		Run("click startBtn", "click backBtn");
		Assert.True(Shown("startBtn"));
		Run("click startBtn", "click playBtn");
		Assert.Equal("Game", Engine.loadedLevel);
		Assert.True(Engine.quit);
		// The Items value given at the start must come back unchanged in the save written by Play.
		Assert.Equal(("Scout", 50403L), (Dat()["Primary"], Dat()["Items"]));
	}

	[Fact] // a failed save notifies; play works again after closing it
	public void Play_FailedSaveNotifies_PlayAgainAfterClosingIt() {
		Seed(Alice);
		LogIn("alice", "pw");
		Run("click startBtn");
		server.Stop();
		Run("click playBtn");
		// The save runs when Play is clicked, so a stopped server keeps the level from changing
		// and shows the connection notification instead.
		Assert.Equal("Connection Failure / No Internet Connection", Notice());
		server.Start();
		Run("click Notification/BackBtn", "click playBtn");
		Assert.Equal("Game", Engine.loadedLevel);
		Assert.Equal(777L, Saved("alice")["Cash"]);
	}

	[Fact]
	public void WeaponSelect_TurnsTheWheel_EquipsCustomizesAndBuys() {
		Guest("""{"Cash":5000,"OwnedPrimary":"M24,"}""");
		Run("click startBtn", "click weaponBtn");
		Assert.Equal((" ", "SCOUT"), (Text("gunName"), Text("gunName2")));
		Assert.True(Shown("customizeBtn"));
		// One drag of -300 moves the wheel by one gun. Dragging +300 from Scout reaches Barrett,
		// which takes two steps of -300.
		Run("drag -300");
		Assert.Equal(("M24", "SWS"), (Text("gunName"), Text("gunName2")));
		Assert.False(Shown("priceTag"));
		Run("click equipBtn");
		Assert.Equal("M24", PlayerData.primary);
		Assert.True(Gun("M24").GetComponent<AudioSource>().isPlaying);
		Run("click customizeBtn");
		Assert.True(Shown("damageBtn"));
		Run("key escape", "click backBtn");
		Assert.True(Shown("playBtn"));
		Run("click weaponBtn", "drag -300");
		// A gun that isn't owned shows its price. With exactly 5000 cash the purchase succeeds and
		// leaves 0.
		Assert.Equal(("BARRETT", "5000"), (Text("gunName"), Text("priceLabel")));
		Run("click purchaseBtn");
		Assert.Equal((0, "Barrett"), (PlayerData.cash, PlayerData.primary));
		Assert.Contains("Barrett", PlayerData.ownedPrimary.ToArray());
		Assert.True(Gun("Barrett").GetComponent<AudioSource>().isPlaying);
		// Owned guns are saved as one string in which every name ends with a comma.
		Assert.Equal("M24,Barrett,", Dat()["OwnedPrimary"]);
	}

	[Fact] // too little cash notifies; back returns to the page before it
	public void WeaponBuy_WithoutCash_Notifies_BackReturnsToTheWeaponPage() {
		Guest();
		Run("click startBtn", "click weaponBtn", "drag 300");
		Assert.Equal("BARRETT", Text("gunName"));
		Run("click purchaseBtn");
		Assert.Equal("NOT ENOUGH CASH / YOU NEED ATLEAST 5000\nTO BUY THIS GUN", Notice());
		Assert.False(Shown("mainButtons"));
		Run("click Notification/BackBtn");
		Assert.True(Shown("mainButtons"));
		Assert.False(Shown("Notification"));
	}

	[Theory] // the name split and the stat figures
	[InlineData("A_B", 7, 3, 2f, 1, "A", "B", "10", "2.5X")]
	[InlineData("SCOUT", 6, 0, 2f, 3, " ", "SCOUT", "6", "5X")]
	public void WeaponPage_SplitsTheNameAndFiguresTheStats(string code, int damage, int damageLevel, float zoom, int zoomLevel, string name1, string name2, string dmg, string zoomX) {
		Guest();
		Gun gun = Gun("Scout");
		(gun.codeName, gun.damage, gun.damageLevel, gun.zoom, gun.zoomLevel) = (code, damage, damageLevel, zoom, zoomLevel);
		Camera.main.GetComponent<ShopManager>().ShowWeaponStats(gun);
		// The stats label holds one figure per line: row 0 is damage and row 3 is zoom.
		string[] stats = Any("stats").GetComponent<GUIText>().text.Split('\n');
		Assert.Equal((name1, name2, dmg, zoomX), (Any("gunName").GetComponent<GUIText>().text, Any("gunName2").GetComponent<GUIText>().text, stats[0], stats[3]));
	}

	[Fact]
	public void Customize_RaisesLevelsForCash_ModelsAndStatsFollow_Saved() {
		Guest("""{"Cash":3000,"OwnedPrimary":"M24,","Primary":"M24"}""");
		// Three upgrades at 1000 each use up exactly the 3000 cash, leaving 0.
		Run("click startBtn", "click weaponBtn", "click customizeBtn", "click damageBtn", "click zoomBtn", "click stabilityBtn");
		Gun m24 = Gun("M24");
		Assert.Equal((1, 1, 0, 1, 0), (m24.damageLevel, m24.zoomLevel, m24.magLevel, m24.stabilityLevel, PlayerData.cash));
		// At level 1, the scope and bipod models at index 1 are active and those at index 0 are
		// hidden.
		Assert.True(((GameObject)m24.scope[1]).activeSelf && ((GameObject)m24.bipod[1]).activeSelf);
		Assert.False(((GameObject)m24.scope[0]).activeSelf || ((GameObject)m24.bipod[0]).activeSelf);
		Assert.Equal("9\n5\n8\n3X\n1 RPS", Text("stats"));
		Assert.True(Shown("dmgBar0") && !Shown("dmgBar1") && Shown("accBar0") && Shown("staBar0") && !Shown("magBar0"));
		// The saved entry for M24 gives its levels after the colon, and a comma ends the entry.
		Assert.Contains("M24:1000101,", (string)Dat()["GunStats"]);
		Run("key escape");
		Assert.False(Shown("damageBtn"));
		Assert.True(Shown("customizeBtn"));
	}

	[Theory] // at a level's maximum, or with too little cash, nothing is taken
	[InlineData(5000, 10, false)]
	[InlineData(999, 0, true)]
	public void Customize_AtMaximumOrShortOfCash_TakesNothing(int cash, int level, bool notified) {
		// In a $$ raw string, double braces interpolate values and single braces stay literal
		// JSON. Level 10 is the maximum, and 999 is below the 1000 cost.
		Guest($$"""{"Cash":{{cash}},"OwnedPrimary":"M24,","Primary":"M24","GunStats":"M24:{{level}},"}""");
		Run("click startBtn", "click weaponBtn", "click customizeBtn", "click damageBtn");
		Assert.Equal((cash, level), (PlayerData.cash, Gun("M24").damageLevel));
		Assert.Equal(notified, Shown("Notification"));
		if (notified) Assert.Equal("NOT ENOUGH CASH / YOU NEED ATLEAST 1000\nTO UPGRADE THIS GUN", Notice());
	}

	[Fact] // a failed save's notification closes
	public void Customize_FailedSave_NotificationCloses() {
		// The user has 3000 cash, so the upgrade itself is affordable and the only failure comes
		// from the save.
		Seed("""{"users":[{"username":"alice","password":"pw","data":"{\"Cash\":3000}"}]}""");
		LogIn("alice", "pw");
		Run("click startBtn", "click weaponBtn", "click customizeBtn");
		server.Stop();
		Run("click damageBtn");
		Assert.Equal("Connection Failure / No Internet Connection", Notice());
		Run("click Notification/BackBtn");
		Assert.False(Shown("Notification"));
		Assert.True(Shown("damageBtn"));
	}

	[Fact]
	public void Supplies_ConfirmAndBuyFiveForFiveHundred() {
		Guest("""{"Cash":1200}""");
		Run("click startBtn", "click suppliesBtn", "click magnumBtn");
		// Choosing an item only opens the confirmation; nothing is bought until yes is clicked.
		// Magnum starts at 3.
		Assert.Equal(("Double Damage", "3"), (Text("confirmationText"), Text("amountText")));
		Run("click reflexBtn");
		Assert.StartsWith("Soothing your mind", Text("confirmationText"));
		Run("click yes");
		// Reflex goes from 3 to 8 for 500: 1200 - 500 = 700.
		Assert.Equal((700, 8), (PlayerData.cash, PlayerData.reflex));
		Assert.False(Shown("confirmation"));
		Run("click backBtn");
		Assert.Equal("X8", Text("itemSlot1"));
	}

	[Theory] // exactly 500 buys, less buys nothing
	[InlineData(500, 0, 8)]
	[InlineData(499, 499, 3)]
	public void Supplies_YesNeedsFiveHundred(int cash, int left, int magnum) {
		// With 500 the purchase goes through (0 left, magnum 3 + 5 = 8). With 499 both values
		// stay, and either way the dialog closes.
		Guest($$"""{"Cash":{{cash}}}""");
		Run("click startBtn", "click suppliesBtn", "click magnumBtn", "click yes");
		Assert.Equal((left, magnum), (PlayerData.cash, PlayerData.magnum));
		Assert.False(Shown("confirmation"));
	}

	[Fact]
	public void MoreCash_AGuestMustLogInFirst() {
		Guest();
		Run("click CashTag", "click cash500");
		// A guest is refused before any payment is attempted, so cash stays 0.
		Assert.Equal("PURCHASE FAILED / YOU NEED TO LOG IN BEFORE\nMAKING ANY PURCHASE", Notice());
		Run("click Notification/BackBtn", "click moreCashBack");
		Assert.True(Shown("startBtn"));
		Assert.Equal(0, PlayerData.cash);
	}

	[Fact] // unpaid shows the server's message; paid adds cash, unlocks theMan, saves on the server
	public void MoreCash_UnpaidFails_PaidAddsCashAndSaves() {
		Seed(Alice);
		LogIn("alice", "pw");
		Run("click CashTag", "click cash5000");
		Assert.Equal("PURCHASE FAILED / Payment not completed\n billing is not available", Notice());
		Run("click Notification/BackBtn");
		// Flipping the server to paid makes the next purchase succeed. 777 + 500 = 1277, and after
		// 2500 and 5000 the total is 8777.
		server.paid = true;
		Run("click cash500");
		Assert.Equal(("1277", true), (Text("Cash"), Achievments.theMan));
		Run("click cash2500", "click cash5000");
		Assert.Equal(8777, PlayerData.cash);
		Assert.Equal((8777L, 262144L), (Saved("alice")["Cash"], Saved("alice")["Achievements"]));
	}

	[Fact]
	public void Notification_TextsOrPicture_BackReturnsAndRunsTheCallback() {
		Guest();
		ShopManager shop = Camera.main.GetComponent<ShopManager>();
		// A null picture leaves Pic disabled. Each half-second wait gives the show or hide time to
		// finish before checking.
		shop.ShowNotification("TOP", "BOTTOM", null);
		Run("wait 0.5");
		Assert.Equal("TOP / BOTTOM", Notice());
		Assert.False(Any("Pic").GetComponent<GUITexture>().enabled || Shown("startBtn"));
		shop.HideNotification();
		Run("wait 0.5");
		Assert.True(Shown("startBtn"));
		bool called = false;
		// The callback runs only when the notification's back button is clicked, not when it is
		// shown.
		shop.ShowNotification("SIDE", "", new Texture2D { name = "pic" }, new CallableAction(args => called = true));
		Run("wait 0.5");
		Assert.Equal(("SIDE", " / ", "pic"), (Text("Side Text"), Notice(), Any("Pic").GetComponent<GUITexture>().texture.name));
		Run("click Notification/BackBtn");
		Assert.True(called);
		Assert.False(Shown("Notification"));
		Assert.True(Shown("startBtn"));
	}
}
