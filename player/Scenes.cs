// The four scenes the scripts load, built in code as their Unity scenes would hold them, with
// blank placeholder art: a texture, clip or font is a named placeholder and nothing more.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Levels are built through Obj, which records every object in built, and Level then fills their
/// empty art fields, so every scene starts with named placeholders.
/// </summary>
public static class Scenes {
	/// <summary>
	/// Holds the objects created during the current level's build, in creation order. It is cleared
	/// at the start of each build so Fill touches only the new level's objects.
	/// </summary>
	static readonly List<GameObject> built = new List<GameObject>();

	/// <summary>Registers the levels with the engine stand-in; "Game", the level itself, is not part of this code.</summary>
	public static void Register() {
		Level("Splash", Splash);
		Level("LogIn", LogIn);
		Level("Shop", Shop);
		Level("LoadingScreen", () => Obj("LoadingScene").AddComponent<LoadingScene>());
		// This level is registered directly rather than through Level: nothing is built or filled,
		// and loading it ends the player.
		Engine.RegisterLevel("Game", () => {
			Debug.Log("Scene \"Game\" is the level itself, which is not part of this code: the player ends here.");
			Application.Quit();
		});
	}

	static void Level(string name, Action build) {
		// The steps run clear, build, then fill. Fill must come after the build so it sees the
		// fields the build has already set, and it replaces only fields that are still null.
		Engine.RegisterLevel(name, () => { built.Clear(); build(); built.ForEach(Fill); });
	}

	/// <summary>Fills empty texture, clip and font fields with placeholders named after the object and field.</summary>
	static void Fill(GameObject go) {
		foreach (Component c in go.GetComponents(typeof(Component)))
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				if (f.GetValue(c) == null && (f.FieldType == typeof(Texture) || f.FieldType == typeof(Texture2D) || f.FieldType == typeof(AudioClip) || f.FieldType == typeof(Font))) {
					// A field of type Texture gets a Texture2D; other types are created as
					// declared.
					UnityEngine.Object art = (UnityEngine.Object)Activator.CreateInstance(f.FieldType == typeof(Texture) ? typeof(Texture2D) : f.FieldType);
					// A field named texture takes the object's name alone; any other field is
					// named "object.field", so the gun on "Scout" gets a reload sound named
					// "Scout.reloadSound".
					art.name = f.Name == "texture" ? go.name : go.name + "." + f.Name;
					f.SetValue(c, art);
				}
	}

	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, bool active = true) {
		GameObject go = new GameObject(name);
		// The parent is set before localPosition, so x and y are relative to the parent: a child
		// at (0, 0) sits on its parent's point.
		go.transform.parent = parent;
		go.transform.localPosition = new Vector3(x, y, 0);
		// An inactive object is still added to built, so Fill gives it art too.
		go.SetActive(active);
		built.Add(go);
		return go;
	}

	/// <summary>A GUITexture centred on (x, y) of the viewport, w by h of the screen.</summary>
	static GUITexture Tex(string name, Transform parent, float x, float y, float w, float h, bool active = true) {
		GameObject go = Obj(name, parent, x, y, active);
		go.transform.localScale = new Vector3(w, h, 1);
		return go.AddComponent<GUITexture>();
	}

	/// <summary>A button: its Button sizes it to the same rectangle, with a pressed image and a click sound.</summary>
	static GUITexture Btn(string name, Transform parent, float x, float y, float w = 0.15f, float h = 0.08f, bool active = true) {
		GUITexture t = Tex(name, parent, x, y, w, h, active);
		Button b = t.gameObject.AddComponent<Button>();
		// The Button's size is in pixels: w 0.15 on an 800-pixel-wide screen gives 120.
		b.width = w * Screen.width;
		b.height = h * Screen.height;
		t.gameObject.AddComponent<AudioSource>();
		return t;
	}

	static GUIText Text(string name, Transform parent, float x, float y) {
		return Obj(name, parent, x, y).AddComponent<GUIText>();
	}

	/// <summary>
	/// The material's texture carries the same name, so show prints that name for both.
	/// </summary>
	static Material Mat(string name) { return new Material { name = name, mainTexture = new Texture2D { name = name } }; }

	static Renderer Rendered(string name, Transform parent = null) {
		Renderer r = Obj(name, parent).AddComponent<Renderer>();
		r.material = Mat(name);
		return r;
	}

	static void Splash() {
		GameObject go = Obj("SplashScreen");
		SplashScreen s = go.AddComponent<SplashScreen>();
		go.AddComponent<AudioSource>();
		s.backMat = Rendered("Background").material;
		s.grid = Tex("grid", null, 0.5f, 0.5f, 1, 1);
		// black is a bare object, and the script gets only its transform.
		s.black = Obj("black").transform;
		s.frame = Tex("frame", null, 0.5f, 0.5f, 0.9f, 0.9f);
		s.splat = Tex("splat", null, 0.5f, 0.5f, 0.6f, 0.6f).gameObject;
		s.logo = Tex("logo", null, 0.5f, 0.5f, 0.4f, 0.4f).transform;
		s.logoAl = Tex("logoAl", null, 0.5f, 0.5f, 0.4f, 0.4f);
		s.title = Tex("title", null, 0.5f, 0.8f, 0.6f, 0.15f);
	}

	/// <summary>An IMGUI field's rectangle (y from the top, shares of the screen) over a box at (x, y).</summary>
	static Rect Field(float x, float y, float w, float h) { return new Rect(x - w / 2, 1 - y - h / 2, w, h); }

	static void LogIn() {
		Login l = Obj("Login").AddComponent<Login>();
		// login and register are bare parents whose children form the two panels, and both start
		// active.
		Transform login = l.login = Obj("login").transform, register = l.register = Obj("register").transform;
		Tex("userNameBox", login, 0.5f, 0.7f, 0.4f, 0.08f);
		l.textRect = Field(0.5f, 0.7f, 0.4f, 0.08f);
		Tex("passwordBox", login, 0.5f, 0.58f, 0.4f, 0.08f);
		l.passRect = Field(0.5f, 0.58f, 0.4f, 0.08f);
		Btn("btn_remember", login, 0.32f, 0.46f, 0.04f, 0.06f);
		// rememberMe sits on btn_remember's centre at three quarters of its size: 0.03 by 0.045
		// against 0.04 by 0.06.
		Tex("rememberMe", login, 0.32f, 0.46f, 0.03f, 0.045f);
		Btn("btn_login", login, 0.5f, 0.34f, 0.2f);
		Btn("btn_guest", login, 0.5f, 0.22f, 0.2f);
		Btn("btn_register", login, 0.5f, 0.1f, 0.2f);
		l.usernameField = Tex("usernameField", register, 0.5f, 0.82f, 0.4f, 0.08f).transform;
		l.emailField = Tex("emailField", register, 0.5f, 0.7f, 0.4f, 0.08f).transform;
		l.passwordField = Tex("passwordField", register, 0.5f, 0.58f, 0.4f, 0.08f).transform;
		l.passwordConfirmField = Tex("passwordConfirmField", register, 0.5f, 0.46f, 0.4f, 0.08f).transform;
		l.referalField = Tex("referalField", register, 0.5f, 0.34f, 0.4f, 0.08f).transform;
		l.reg_btn = Btn("reg_btn", register, 0.4f, 0.15f);
		l.back_btn = Btn("back_btn", register, 0.6f, 0.15f);
		// Notification sits under Connecting, and its texts and back button are not assigned to
		// any Login field.
		Transform box = Obj("Notification", Obj("Connecting").transform).transform;
		Text("Top Text", box, 0.85f, 0.6f);
		Text("Bottom Text", box, 0.85f, 0.5f);
		Btn("BackBtn", box, 0.85f, 0.35f);
	}

	/// <summary>
	/// Sets the gun's base stats, adds an AudioSource and two marker children offset from the gun,
	/// and returns what Engine.Prefab gives back. The scope and bipod lists stay null.
	/// </summary>
	static Gun GunPrefab(string name, string codeName, int price, int damage, int magCap, int stability, float zoom, float fireRate) {
		GameObject go = Obj(name);
		Gun g = go.AddComponent<Gun>();
		g.codeName = codeName; g.price = price; g.damage = damage; g.magCap = magCap;
		g.stability = stability; g.zoom = zoom; g.fireRate = fireRate;
		go.AddComponent<AudioSource>();
		Obj("ScopePoint", go.transform, 0, 0.1f);
		Obj("BipodPoint", go.transform, 0.3f, -0.1f);
		return Engine.Prefab(g);
	}

	static GameObject[] Bars(string name, Transform parent, int count, float y) {
		GameObject[] bars = new GameObject[count];
		// Each bar steps 0.02 to the right from x 0.3: ten damage bars run from 0.30 to 0.48 and
		// are named dmgBar0 to dmgBar9.
		for (int i = 0; i < count; i++) bars[i] = Tex(name + i, parent, 0.3f + 0.02f * i, y, 0.015f, 0.03f).gameObject;
		return bars;
	}

	static void Shop() {
		GameObject cam = Obj("Main Camera", null, 0, 1);
		cam.AddComponent<Camera>();
		// ShopManager sits on the camera object because Customization.Start fetches it from
		// Camera.main's transform.
		ShopManager sm = cam.AddComponent<ShopManager>();
		ItemManager im = cam.AddComponent<ItemManager>();
		cam.AddComponent<AudioSource>();
		Renderer background = Rendered("Background");
		sm.bg = background.gameObject;
		sm.bgMat = background.material;
		// The arguments run name, codeName, price, damage, magCap, stability, zoom, fireRate: the
		// Scout costs 0, and the Barrett costs 5000 with damage 12 and 10 rounds.
		im.guns = new Gun[] {
			GunPrefab("Scout", "SCOUT", 0, 6, 5, 5, 2, 1.5f),
			GunPrefab("M24", "M24_SWS", 2000, 8, 5, 6, 2.5f, 1),
			GunPrefab("Barrett", "BARRETT_M82", 5000, 12, 10, 4, 3, 0.8f) };
		// Six models of each kind, one for each of levels 0 to 5, the range Customization allows
		// for zoom and stability.
		im.scope = new GameObject[6];
		im.bipod = new GameObject[6];
		for (int i = 0; i < 6; i++) {
			im.scope[i] = Engine.Prefab(Obj("Scope" + i));
			im.bipod[i] = Engine.Prefab(Obj("Bipod" + i));
		}

		// The full-screen loading image starts inactive and is handed to both MainMenu and
		// ShopMenu.
		GameObject loading = Tex("LoadingScreen", null, 0.5f, 0.5f, 1, 1, false).gameObject;
		GameObject ratio = Obj("FixedAspectRatio");
		ratio.AddComponent<FixedAspectRatio>();
		sm.moreCash = Tex("CashTag", ratio.transform, 0.9f, 0.93f, 0.15f, 0.08f);
		// Cash at local (0, 0) sits on the tag's centre; priceLabel and Side Text below are placed
		// the same way.
		Text("Cash", sm.moreCash.transform, 0, 0);
		Transform menu = Obj("Menu").transform;

		MainMenu mm = sm.mainMenu = Obj("MainMenu", menu).AddComponent<MainMenu>();
		Transform main = (mm.mainScreen = Obj("mainScreen", mm.transform)).transform;
		mm.loadingScreen = loading;
		mm.nameTag = Text("nameTag", main, 0.1f, 0.95f);
		mm.startBtn = Btn("startBtn", main, 0.5f, 0.6f, 0.25f, 0.1f);
		mm.achieveBtn = Btn("achieveBtn", main, 0.2f, 0.2f);
		mm.highScoreBtn = Btn("highScoreBtn", main, 0.4f, 0.2f);
		mm.settingsBtn = Btn("settingsBtn", main, 0.6f, 0.2f);
		mm.creditsBtn = Btn("creditsBtn", main, 0.8f, 0.2f);
		// The exit prompt starts hidden, and its yes and no buttons are hidden with it.
		mm.exitYesNo = Obj("exitYesNo", mm.transform, 0, 0, false);
		mm.exitYes = Btn("exitYes", mm.exitYesNo.transform, 0.4f, 0.42f);
		mm.exitNo = Btn("exitNo", mm.exitYesNo.transform, 0.6f, 0.42f);

		Transform settings = (mm.settingsScreen = Obj("settingsScreen", mm.transform)).transform;
		// Each setting's ON and OFF buttons share one spot.
		mm.invertXON = Btn("invertXON", settings, 0.6f, 0.8f); mm.invertXOFF = Btn("invertXOFF", settings, 0.6f, 0.8f);
		mm.invertYON = Btn("invertYON", settings, 0.6f, 0.7f); mm.invertYOFF = Btn("invertYOFF", settings, 0.6f, 0.7f);
		mm.goreON = Btn("goreON", settings, 0.6f, 0.6f); mm.goreOFF = Btn("goreOFF", settings, 0.6f, 0.6f);
		mm.soundON = Btn("soundON", settings, 0.6f, 0.5f); mm.soundOFF = Btn("soundOFF", settings, 0.6f, 0.5f);
		mm.musicXON = Btn("musicXON", settings, 0.6f, 0.4f); mm.musicXOFF = Btn("musicXOFF", settings, 0.6f, 0.4f);
		mm.LogOut = Btn("LogOut", settings, 0.3f, 0.2f);
		mm.settingsBackBtn = Btn("settingsBackBtn", settings, 0.7f, 0.2f);

		Transform scores = (mm.highScoreScreen = Obj("highScoreScreen", mm.transform)).transform;
		mm.highScoreNames = new GUIText[10];
		mm.highScoreScores = new GUIText[10];
		// Ten rows run from y 0.85 down in steps of 0.06 to 0.31, with names in one column and
		// scores in another.
		for (int i = 0; i < 10; i++) {
			mm.highScoreNames[i] = Text("highScoreName" + i, scores, 0.3f, 0.85f - 0.06f * i);
			mm.highScoreScores[i] = Text("highScoreScore" + i, scores, 0.6f, 0.85f - 0.06f * i);
		}
		mm.highScoreMyName = Text("highScoreMyName", scores, 0.3f, 0.2f);
		mm.highScoreMyRank = Text("highScoreMyRank", scores, 0.1f, 0.2f);
		mm.highScoreMyScore = Text("highScoreMyScore", scores, 0.6f, 0.2f);
		mm.highScoreBackBtn = Btn("highScoreBackBtn", scores, 0.85f, 0.1f);
		// inboxScreen is an empty object with no children.
		mm.inboxScreen = Obj("inboxScreen", mm.transform);

		mm.creditsScreen = Obj("creditsScreen", mm.transform);
		mm.creditMat = Rendered("credits", mm.creditsScreen.transform).material;
		mm.creditBackBtn = Btn("creditBackBtn", mm.creditsScreen.transform, 0.85f, 0.1f);

		Transform achieve = (mm.achieveScreen = Obj("achieveScreen", mm.transform, 0, 0, false)).transform;
		mm.achievePage1 = Obj("achievePage1", achieve);
		mm.achievePage2 = Obj("achievePage2", achieve);
		mm.shareBtn = new GUITexture[19];
		for (int i = 0; i < 19; i++) {
			Transform page = (i < 10 ? mm.achievePage1 : mm.achievePage2).transform;
			// Each page holds two rows of five: index 13 goes to page 2 with 13 % 10 = 3, so x 0.6
			// in the top row at y 0.7; index 17 gives 7, so x 0.45 in the lower row at y 0.4. Page
			// 2 holds nine.
			float x = 0.15f + 0.15f * (i % 10 % 5), y = i % 10 < 5 ? 0.7f : 0.4f;
			Tex("achiev1_" + (i + 1), page, x, y, 0.1f, 0.15f);
			mm.shareBtn[i] = Btn("shareBtn" + (i + 1), page, x, y - 0.11f, 0.08f, 0.05f);
		}
		mm.achievePrevBtn = Btn("achievePrevBtn", achieve, 0.1f, 0.1f);
		mm.achieveNextBtn = Btn("achieveNextBtn", achieve, 0.3f, 0.1f);
		mm.achieveBackBtn = Btn("achieveBackBtn", achieve, 0.85f, 0.1f);

		// ShopMenu, WeaponSelect, Supplies and MoreCash start inactive under Menu, while MainMenu
		// and Notification start active.
		ShopMenu shop = sm.shopMenu = Obj("ShopMenu", menu, 0, 0, false).AddComponent<ShopMenu>();
		shop.loadingScreen = loading;
		shop.itemSlot = new GUIText[3];
		for (int i = 0; i < 3; i++) shop.itemSlot[i] = Text("itemSlot" + i, shop.transform, 0.15f, 0.8f - 0.08f * i);
		shop.weaponBtn = Btn("weaponBtn", shop.transform, 0.2f, 0.15f);
		shop.suppliesBtn = Btn("suppliesBtn", shop.transform, 0.4f, 0.15f);
		shop.playBtn = Btn("playBtn", shop.transform, 0.8f, 0.15f);
		shop.backBtn = Btn("backBtn", shop.transform, 0.1f, 0.9f);

		WeaponSelect ws = sm.weaponSelect = Obj("WeaponSelect", menu, 0, 0, false).AddComponent<WeaponSelect>();
		ws.gunName = Text("gunName", ws.transform, 0.2f, 0.85f);
		ws.gunName2 = Text("gunName2", ws.transform, 0.2f, 0.78f);
		ws.stats = Text("stats", ws.transform, 0.2f, 0.65f);
		// Ten damage bars and five of each other kind, matching Customization's caps of 10 and 5.
		ws.dmgBar = Bars("dmgBar", ws.transform, 10, 0.55f);
		ws.accBar = Bars("accBar", ws.transform, 5, 0.5f);
		ws.magBar = Bars("magBar", ws.transform, 5, 0.45f);
		ws.staBar = Bars("staBar", ws.transform, 5, 0.4f);
		ws.priceTag = Tex("priceTag", ws.transform, 0.5f, 0.3f, 0.15f, 0.06f).gameObject;
		ws.priceLabel = Text("priceLabel", ws.priceTag.transform, 0, 0);
		Transform buttons = (ws.mainButtons = Obj("mainButtons", ws.transform)).transform;
		ws.purchaseBtn = Btn("purchaseBtn", buttons, 0.5f, 0.12f);
		// purchaseBtn and equipBtn share one position.
		ws.equipBtn = Btn("equipBtn", buttons, 0.5f, 0.12f);
		ws.customizeBtn = Btn("customizeBtn", buttons, 0.7f, 0.12f);
		// Four objects in this scene are named backBtn, so show needs a parent part, such as
		// "mainButtons/backBtn", to tell them apart.
		ws.backBtn = Btn("backBtn", buttons, 0.1f, 0.9f);
		// ShopManager and WeaponSelect both hold this one Customization, a child of WeaponSelect
		// that starts inactive.
		Customization cz = sm.customization = ws.customization = Obj("Customization", ws.transform, 0, 0, false).AddComponent<Customization>();
		cz.damageBtn = Btn("damageBtn", cz.transform, 0.7f, 0.55f);
		cz.zoomBtn = Btn("zoomBtn", cz.transform, 0.7f, 0.45f);
		cz.magBtn = Btn("magBtn", cz.transform, 0.7f, 0.35f);
		cz.stabilityBtn = Btn("stabilityBtn", cz.transform, 0.7f, 0.25f);
		cz.backBtn = Btn("backBtn", cz.transform, 0.1f, 0.9f);

		Supplies sp = sm.supplies = Obj("Supplies", menu, 0, 0, false).AddComponent<Supplies>();
		sp.magnumBtn = Btn("magnumBtn", sp.transform, 0.25f, 0.65f);
		sp.reflexBtn = Btn("reflexBtn", sp.transform, 0.5f, 0.65f);
		sp.adrenalineBtn = Btn("adrenalineBtn", sp.transform, 0.75f, 0.65f);
		sp.backBtn = Btn("backBtn", sp.transform, 0.1f, 0.9f);
		sp.confirmation = Obj("confirmation", sp.transform);
		sp.confirmationIcon = Tex("confirmationIcon", sp.confirmation.transform, 0.2f, 0.3f, 0.1f, 0.15f);
		sp.confirmationText = Text("confirmationText", sp.confirmation.transform, 0.45f, 0.35f);
		sp.amountText = Text("amountText", sp.confirmation.transform, 0.45f, 0.25f);
		sp.yes = Btn("yes", sp.confirmation.transform, 0.8f, 0.3f);

		Transform more = (sm.moreCashPage = Obj("MoreCash", menu, 0, 0, false)).transform;
		// The cash packs are plain textures, with no Button or AudioSource.
		sm.cash500 = Tex("cash500", more, 0.25f, 0.5f, 0.15f, 0.2f);
		sm.cash2500 = Tex("cash2500", more, 0.5f, 0.5f, 0.15f, 0.2f);
		sm.cash5000 = Tex("cash5000", more, 0.75f, 0.5f, 0.15f, 0.2f);
		sm.moreCashBack = Btn("moreCashBack", more, 0.1f, 0.9f);

		// This uses the same text names as LogIn's Notification, plus a picture that carries Side
		// Text.
		Transform note = (sm.notification = Obj("Notification", menu)).transform;
		Text("Top Text", note, 0.5f, 0.65f);
		Text("Bottom Text", note, 0.5f, 0.55f);
		Text("Side Text", Tex("Pic", note, 0.3f, 0.55f, 0.15f, 0.25f).transform, 0, 0);
		Btn("BackBtn", note, 0.5f, 0.3f);

		// Decoration: the world map's casualty counter, the ad board, projected clouds and turning props.
		sm.worldMap = Obj("worldMap");
		// casualties carries both the TextMesh and the CasualtyCtr script on one object under
		// worldMap.
		Obj("casualties", sm.worldMap.transform).AddComponent<TextMesh>().gameObject.AddComponent<CasualtyCtr>();
		Rendered("adBoard").gameObject.AddComponent<DynamicAds>();
		GameObject clouds = Obj("clouds");
		clouds.AddComponent<Projector>().material = Mat("clouds");
		clouds.AddComponent<ProjectorScroller>();
		Obj("radar").AddComponent<Rotate>().rotateSpeed = new Vector3(0, 0, 45);
		Obj("globe").AddComponent<Rotator>().localRotation = new Vector3(0, 20, 0);
	}
}
