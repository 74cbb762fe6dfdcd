/*
 * Drives scenes through the Game base class: each test enters a scene with Guest or
 * Engine.LoadLevel, advances play with Run steps such as "wait 0.02", then reads transforms, GUI
 * textures, materials and audio sources to check what the scene's scripts did over time.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class SceneryTests : Game {
	[Fact]
	public void Splash_PlaysItsSequence_ThenLoadsLogIn() {
		Transform black = Any("black").transform, logo = Any("logo").transform;
		GUITexture frame = Any("frame").GetComponent<GUITexture>(), logoAl = Any("logoAl").GetComponent<GUITexture>(), title = Any("title").GetComponent<GUITexture>();
		Material back = Any("Background").GetComponent<Renderer>().material;
		AudioSource sound = Any("SplashScreen").GetComponent<AudioSource>();
		float logoScale = 0, logoAlpha = 0, logoAlAlpha = 0;
		var titleAlphas = new HashSet<float>();
		// Up to 1500 steps of 0.02 seconds, about 30 seconds in all; the loop ends early once the
		// level is no longer Splash.
		for (int i = 0; i < 1500 && Engine.loadedLevel == "Splash"; i++) {
			Run("wait 0.02");
			// Clamping to the range from the running value up to 1 keeps the largest value seen,
			// capped at 1. For example, a scale of 0.5 followed by 0.3 keeps 0.5, so the checks
			// see the peak even though the logo fades out later.
			logoScale = Mathf.Clamp(logo.localScale.x, logoScale, 1);
			logoAlpha = Mathf.Clamp(logo.GetComponent<GUITexture>().color.a, logoAlpha, 1);
			logoAlAlpha = Mathf.Clamp(logoAl.color.a, logoAlAlpha, 1);
			// Each tick without sound clears the set, so only the title alphas from the last
			// stretch of playing sound are checked.
			if (!sound.isPlaying) titleAlphas.Clear(); else titleAlphas.Add(title.color.a);
		}
		Assert.True(black.position.x > 3);
		Assert.True(frame.color.a >= 1);
		Assert.Equal((1f, 1f, true), (logoAlpha, logoAlAlpha, logoScale >= 0.99f));
		Assert.True(logo.GetComponent<GUITexture>().color.a <= 0 && logoAl.color.a <= 0);
		// The set must hold exactly 0 and 1: while the sound plays, the title is either hidden or
		// fully shown, with no partial alpha in between.
		Assert.Equal(new[] { 0f, 1f }, titleAlphas.OrderBy(a => a));
		Assert.True(title.transform.localScale.y <= 0);
		Assert.Equal("LogIn", Engine.loadedLevel);
		Assert.Equal(new Color(1, 1, 1, 1), back.color);
	}

	[Fact]
	public void CasualtyCounter_CountsUpToItsMaximumAndStops() {
		Guest();
		TextMesh counter = Any("casualties").GetComponent<TextMesh>();
		// The counter is already running when checked, so any start value from 50 to 80 passes;
		// 120 seconds later it must rest at 500.
		Assert.InRange(int.Parse(counter.text), 50, 80);
		Run("wait 120");
		Assert.Equal("500", counter.text);
	}

	[Theory] // the image from the server; a bad reply changes nothing
	[InlineData(true, "board")]
	[InlineData(false, "adBoard")]
	public void DynamicAds_ShowTheServersImage(bool serverUp, string texture) {
		// With the server stopped before the session starts, the ad request fails and the material
		// keeps its own texture, named adBoard.
		if (!serverUp) server.Stop();
		Guest();
		Assert.Equal(texture, Any("adBoard").GetComponent<Renderer>().material.mainTexture.name);
	}

	[Fact]
	public void Button_SizedFromTheLayout_PressedImage_ClickSound() {
		Guest();
		GUITexture button = Any("creditsBtn").GetComponent<GUITexture>();
		// The inset is centred on the object: x is minus half the width (-60 for 120) and y is
		// minus half the height (-19.2 for 38.4).
		Assert.Equal("(x:-60.00, y:-19.20, width:120.00, height:38.40)", button.pixelInset.ToString());
		Assert.Equal((0f, 0f), (button.transform.localScale.x, button.transform.localScale.y));
		Mouse("creditsBtn", true);
		Assert.Equal("creditsBtn.altImage", button.texture.name);
		Mouse("creditsBtn", false);
		Assert.Equal("creditsBtn", button.texture.name);
		Assert.Equal(1, button.GetComponent<AudioSource>().oneShots);
		Run("wait 0.5");
		// With sound off, the next click must play no one-shot, while the earlier click played
		// exactly one.
		SettingData.sound = false;
		Run("click creditBackBtn");
		Assert.True(Shown("startBtn"));
		Assert.Equal(0, Any("creditBackBtn").GetComponent<AudioSource>().oneShots);
	}

	[Fact]
	public void FixedAspectRatio_KeepsTheDesignRatio() {
		Guest();
		Vector3 scale = Any("FixedAspectRatio").transform.localScale;
		Assert.Equal(0.9f, scale.x, 4);
		Assert.Equal(1f, scale.y);
		FixedAspectRatio wide = new GameObject("wide").AddComponent<FixedAspectRatio>();
		// A second instance with a design height of 200 scales y instead of x.
		wide.edittingScreenHeight = 200;
		Run("wait 0.02");
		Assert.Equal(1f, wide.transform.localScale.x);
		Assert.Equal(0.6944f, wide.transform.localScale.y, 3);
	}

	[Fact]
	public void ProjectorScroller_ScrollsAndWrapsInZeroToOne() {
		Guest();
		Material clouds = Any("clouds").GetComponent<Projector>().material;
		var offsets = new List<float>();
		for (int i = 0; i < 8; i++) {
			Run("wait 0.5");
			offsets.Add(clouds.GetMatrix("_MyProjector").m13);
		}
		Assert.All(offsets, o => Assert.True(o >= 0 && o < 1));
		// Mathf.Repeat measures each step modulo 1, so a wrap from 0.9 to 0.15 still counts as
		// 0.25. Every half second must add about 0.25.
		Assert.All(offsets.Zip(offsets.Skip(1), (a, b) => Mathf.Repeat(b - a, 1)), step => Assert.InRange(step, 0.24f, 0.26f));
		// At least one offset must be smaller than the one before it, which shows the offset
		// wrapped within the eight samples.
		Assert.Contains(offsets.Zip(offsets.Skip(1)), p => p.Second < p.First);
	}

	[Fact]
	public void RotateAndRotator_TurnByTheirDegreesPerSecond() {
		Guest();
		Transform radar = Any("radar").transform, globe = Any("globe").transform;
		float z = radar.localEulerAngles.z, y = globe.localEulerAngles.y;
		Run("wait 1");
		// Angles are compared modulo 360 because Euler angles wrap. For example, 350 to 35 gives a
		// turn of 45.
		Assert.Equal(45, Mathf.Repeat(radar.localEulerAngles.z - z, 360), 1);
		Assert.Equal(20, Mathf.Repeat(globe.localEulerAngles.y - y, 360), 1);
		// Switching to world space must keep the same rate of 45 degrees per second.
		radar.GetComponent<Rotate>().isLocal = false;
		z = radar.eulerAngles.z;
		Run("wait 1");
		Assert.Equal(45, Mathf.Repeat(radar.eulerAngles.z - z, 360), 1);
	}

	[Fact]
	public void LoadingScene_LoadsTheNextScene() {
		// The loading screen reads PlayerData.nextScene, so it must be set before LoadLevel.
		PlayerData.nextScene = "LogIn";
		Engine.LoadLevel("LoadingScreen");
		Run("wait 0.1");
		Assert.Equal("LogIn", Engine.loadedLevel);
	}
}
