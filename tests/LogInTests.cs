using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LogInTests : Game {
	[Fact]
	public void LogIn_ConnectsLoadsProgressAndOpensTheShop() {
		Seed(Alice);
		Engine.LoadLevel("LogIn");
		Run("click userNameBox", "type alice", "click passwordBox", "type pw");
		GUIText top = Any("Top Text").GetComponent<GUIText>();
		var seen = new List<string>();
		for (int i = 0; i < 50; i++) {
			// Step 0 presses btn_login and step 1 releases it; the other 48 steps wait 0.02 s
			// each, about 0.96 s in all.
			if (i < 2) Mouse("btn_login", i == 0); else Run("wait 0.02");
			// Only changes of the text are kept, so the assert checks the order of messages, not
			// how many steps each stays.
			if (seen.Count == 0 || seen[^1] != top.text) seen.Add(top.text);
		}
		Assert.Equal(new[] { "", "Connecting To Server", "Log In Success" }, seen);
		Assert.Equal("Shop", Engine.loadedLevel);
		Assert.Equal("alice", Text("nameTag"));
		Assert.Equal("777", Text("Cash"));
	}

	[Theory] // a short name, a wrong password, the server stopped ("404")
	[InlineData("al", "pw", false, null, null)]
	[InlineData("alice", "bad", false, "Wrong Username", "or Password")]
	[InlineData("alice", "pw", true, "Connection Failure", "No Internet Connection")]
	public void LogIn_Failures(string user, string password, bool serverStopped, string top, string bottom) {
		Seed(Alice);
		if (serverStopped) server.Stop();
		LogIn(user, password);
		Assert.Equal("LogIn", Engine.loadedLevel);
		// For the short name no Connecting panel may show at all, so there is no message to check.
		if (top == null) { Assert.False(Shown("Connecting")); return; }
		Assert.Equal((top, bottom), (Text("Top Text"), Text("Bottom Text")));
		Run("click BackBtn");
		Assert.False(Shown("Connecting"));
		Assert.True(Shown("btn_login"));
	}

	[Fact]
	public void RememberMe_LogsInByItselfNextTime() {
		Seed(Alice);
		Engine.LoadLevel("LogIn");
		Run("click btn_remember");
		Assert.True(Shown("rememberMe"));
		Run("click userNameBox", "type alice", "click passwordBox", "type pw", "click btn_login");
		Assert.Equal("Shop", Engine.loadedLevel);
		// Clearing the session leaves remember me as the only way the second visit to LogIn can
		// reach the Shop.
		Connection.userName = Connection.token = null;
		Engine.LoadLevel("LogIn");
		Run("wait 0.5");
		Assert.Equal("Shop", Engine.loadedLevel);
		Assert.Equal("alice", Text("nameTag"));
	}

	[Fact]
	public void Register_CreatesTheAccount_BackReturnsToLogIn() {
		Engine.LoadLevel("LogIn");
		Run("click btn_register", "click usernameField", "type bob", "click emailField", "type bob@x.org",
			"click passwordField", "type pw1", "click passwordConfirmField", "type pw1", "click reg_btn");
		Assert.Equal("Registration Complete", Text("Top Text"));
		Run("click BackBtn", "click btn_register", "click back_btn");
		Assert.False(Shown("reg_btn"));
		Run("click userNameBox", "type bob", "click passwordBox", "type pw1", "click btn_login");
		Assert.Equal("bob", Text("nameTag"));
	}

	[Theory] // passwords that differ, a taken name
	[InlineData("pw2", "Password Mismatch")]
	[InlineData("pw1", "Username already taken")]
	public void Register_Failures(string confirm, string message) {
		Seed(Alice);
		Engine.LoadLevel("LogIn");
		Run("click btn_register", "click usernameField", "type alice", "click passwordField", "type pw1",
			"click passwordConfirmField", "type " + confirm, "click reg_btn");
		Assert.Equal(("Registration Failed", message), (Text("Top Text"), Text("Bottom Text")));
		Run("click BackBtn");
		Assert.True(Shown("reg_btn"));
	}

	[Fact]
	public void Guest_PlaysWithTheLocalSave() {
		Guest("""{"Cash":1234}""");
		Assert.Equal("Shop", Engine.loadedLevel);
		Assert.Equal("GUEST", Text("nameTag"));
		Assert.Equal("1234", Text("Cash"));
	}

	[Fact]
	public void LogOut_ReturnsToLogInAndClearsRememberMe() {
		Seed(Alice);
		Engine.LoadLevel("LogIn");
		Run("click btn_remember", "click userNameBox", "type alice", "click passwordBox", "type pw", "click btn_login",
			"click settingsBtn", "click LogOut");
		Assert.Equal("LogIn", Engine.loadedLevel);
		// After logging out, half a second must pass without an automatic log in, since remember
		// me was cleared.
		Run("wait 0.5");
		Assert.Equal("LogIn", Engine.loadedLevel);
		Assert.False(Shown("rememberMe"));
		// The default of 1 makes a missing key fail; only a stored 0 passes.
		Assert.Equal(0, PlayerPrefs.GetInt("rememberMe", 1));
	}
}
