/*
 * Drives the main menu as a small state machine: the status delegate holds the handler for the
 * visible screen, and MenuUpdate forwards each frame's delta time to it. Main-screen buttons start
 * coroutines that wait 0.2 seconds, swap which screen object is active, then point status at that
 * screen's handler, with ToMainScreen as the shared way back. The leaderboard is filled from the
 * JSON string Connection.LoadScore hands to OnScoreLoaded, and the player's own rank arrives later
 * through OnGetRank. Start loads achievement textures into lists shared through Achievments, which
 * CheckPage1 and CheckPage2 read by index.
 */
using UnityEngine;
using System.Collections;
using Boo;
using Boo.Lang;
using Boo.Lang.Runtime;
using MiniJSON;



[System.Serializable]
[AddComponentMenu("Shop/Main Menu")]
public class MainMenu : MonoBehaviour {
	/// <summary>
	/// Locked and unlocked achievement textures, index i-1 holding achievement i; filled in Start
	/// and handed to Achievments so the page checks can read them.
	/// </summary>
	System.Collections.ArrayList achvLocked = new System.Collections.ArrayList();
	System.Collections.ArrayList achvUnlocked = new System.Collections.ArrayList();
	public GUIText nameTag;
	public GUITexture startBtn;
	public GUITexture achieveBtn;
	public GUITexture highScoreBtn;
	public GUITexture settingsBtn;
	public GUITexture creditsBtn;

	public  GameObject mainScreen;
	public  GameObject settingsScreen;
	public  GameObject highScoreScreen;
	public  GameObject inboxScreen;
	public  GameObject creditsScreen;
	public GameObject achieveScreen;

	/// <summary>
	/// Ten leaderboard rows; OnScoreLoaded writes indices 0 to 9, so both arrays need at least ten
	/// entries.
	/// </summary>
	public GUIText[] highScoreNames;
	public GUIText[] highScoreScores;
	public GUIText highScoreMyName;
	public GUIText highScoreMyRank;
	public GUIText highScoreMyScore;

	public GUITexture creditBackBtn;
	public GUITexture achieveBackBtn; 
	public GUITexture achieveNextBtn;
	public GUITexture achievePrevBtn;
	public GUITexture highScoreBackBtn;
	public GUITexture settingsBackBtn;

	public GUITexture[] inboxBars;
	public GUITexture inboxSendBtn;
	public GUITexture inboxClaimItemBtn;
	public GUITexture inboxClaimHelpBtn;
	public GUITexture inboxTray;
	public GUITexture inboxSniper;
	public GUITexture inboxBackBtn;
	public Texture2D[] claimItemImages;
	public Texture2D[] claimHelpImages;
	public Texture2D[] itemIcons;
	public string[] itemNames;

	public GameObject exitYesNo;
	public GUITexture exitYes;
	public GUITexture exitNo;

    /// <summary>
    /// Each setting has an ON and an OFF button, and one of each pair is active to match its
    /// SettingData flag; Start and every Settings frame re-sync them.
    /// </summary>
    public GUITexture invertXON;
    public GUITexture invertYON;
    public GUITexture goreON;
    public GUITexture soundON;
    public GUITexture musicXON;
    public GUITexture LogOut;
    public GUITexture invertXOFF;
    public GUITexture invertYOFF;
    public GUITexture goreOFF;
    public GUITexture soundOFF;
    public GUITexture musicXOFF;

    public Material creditMat;

    public GameObject achievePage1;
    public GameObject achievePage2;
    public string[] achievements;

    /// <summary>
    /// Indexed by achievement, 0 to 18 across the two pages; Start hides the first maxValue of
    /// them, so the array needs at least that many.
    /// </summary>
    public GUITexture[] shareBtn;
	GameObject world;

	public GameObject loadingScreen;

	ShopManager shopManager;

	/// <summary>
	/// Handler for the visible screen, called by MenuUpdate with delta time; null until Start
	/// assigns MainUpdate.
	/// </summary>
	System.Action<float> status;
	/// <summary>
	/// Shows only the main screen and sets every settings toggle from SettingData so each ON/OFF
	/// pair agrees with the stored flag.
	/// </summary>
	public virtual void Start(){
		nameTag.text = Connection.userName;
		
		shopManager = (ShopManager) Camera.main.GetComponent(typeof(ShopManager));
		status = MainUpdate;

		mainScreen.SetActive (true);
		settingsScreen.SetActive (false);
		highScoreScreen.SetActive (false);
		inboxScreen.SetActive (false);
		creditsScreen.SetActive (false);

        invertXON.gameObject.SetActive(SettingData.invertX);
        invertYON.gameObject.SetActive(SettingData.invertY);
        goreON.gameObject.SetActive(SettingData.gore);
        soundON.gameObject.SetActive(SettingData.sound);
        musicXON.gameObject.SetActive(SettingData.music);

        invertXOFF.gameObject.SetActive(!SettingData.invertX);
        invertYOFF.gameObject.SetActive(!SettingData.invertY);
        goreOFF.gameObject.SetActive(!SettingData.gore);
        soundOFF.gameObject.SetActive(!SettingData.sound);
        musicXOFF.gameObject.SetActive(!SettingData.music);

        // Achievement numbers start at 1, so achievement i's locked (_1) and unlocked (_2)
        // textures land at list index i-1; for example achiev3_1 becomes achvLocked[2]. CheckPage2
        // reads index 18, so maxValue must be at least 19.
        for (int i = 1; i <= (int)AchievementIDs.maxValue; i++)
        {
            achvLocked.Add((Texture2D)Resources.Load("Images/Achievements/achiev" + i.ToString() + "_1", typeof(Texture2D)));
            achvUnlocked.Add((Texture2D)Resources.Load("Images/Achievements/achiev" + i.ToString() + "_2", typeof(Texture2D)));
        }
        Achievments.achvLocked = achvLocked;
        Achievments.achvUnlocked = achvUnlocked;

        for (int i = 0; i < (int)AchievementIDs.maxValue; i++)
            shareBtn[i].gameObject.SetActive(false);
	}

	/// <summary>
	/// Status changes only after the 0.2 second wait, so MainUpdate keeps handling input until the
	/// settings screen is shown.
	/// </summary>
	IEnumerator ShowSetting(){
		yield return new WaitForSeconds(.2f);
		mainScreen.SetActive(false);
		settingsScreen.SetActive(true);
		status = Settings;
	}

	IEnumerator ShowCredits(){
		yield return new WaitForSeconds(.2f);
		// Resets the scroll to offset 1 so the credits start from the same position each time they
		// are opened.
		Vector2 tmp = creditMat.mainTextureOffset;
		tmp.y = 1;
		creditMat.mainTextureOffset = tmp;
		mainScreen.SetActive(false);
		creditsScreen.SetActive(true);
		status = Credits;
	}

    IEnumerator ShowAchievements()
    {
        yield return new WaitForSeconds(.2f);
        Vector2 tmp = creditMat.mainTextureOffset;
        tmp.y = 1;
        creditMat.mainTextureOffset = tmp;
        mainScreen.SetActive(false);
        achieveScreen.SetActive(true);
        achievePage1.SetActive(true);
        achievePage2.SetActive(false);

        // CheckPage1 fills page 1 with locked or unlocked images from the current Achievments
        // flags.
        StartCoroutine(CheckPage1());
        status = Achievements;
    }

	/// <summary>
	/// Reacts only on a frame with a mouse release, an Escape press, or while PlayerData.isFromGame
	/// is set, which sends the player to the shop menu without a click.
	/// </summary>
	void MainUpdate(float dT){
		if(Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape) || PlayerData.isFromGame){
			// Escape takes priority over every button and opens the quit confirmation, handing
			// control to ExitYesNo.
			if(Input.GetKeyDown(KeyCode.Escape)){
				exitYesNo.SetActive(true);
				status = ExitYesNo;	
				return;
			}

			// An inactive start button ends the check, so neither isFromGame nor any later button
			// is handled in that case.
			if(!startBtn.gameObject.activeInHierarchy)
				return;
			if(startBtn.HitTest(Input.mousePosition) || PlayerData.isFromGame){
				// Clearing the flag makes the automatic jump to the shop happen once per return
				// from the game.
				PlayerData.isFromGame = false;
				StartCoroutine(shopManager.ChangeStatus(ShopStatus.shopMenu));
				return;
			}

            if (achieveBtn.gameObject.activeInHierarchy)
                if (achieveBtn.HitTest(Input.mousePosition))
                {
                    StartCoroutine(ShowAchievements());
                    return;
                }


			if(highScoreBtn.gameObject.activeInHierarchy)
			if(highScoreBtn.HitTest(Input.mousePosition)){
				// The high-score screen is only shown once the load finishes and OnScoreLoaded
				// runs.
				StartCoroutine(Connection.LoadScore(OnScoreLoaded));
				return;
			}


			if(settingsBtn.gameObject.activeInHierarchy)
			if(settingsBtn.HitTest(Input.mousePosition)){
				StartCoroutine(ShowSetting());
				return;
			}
			
			if(creditsBtn.gameObject.activeInHierarchy)
			if(creditsBtn.HitTest(Input.mousePosition)){
				StartCoroutine(ShowCredits());
				return;
			}
		}
	}

	/// <summary>
	/// Switches to the high-score screen before parsing, so the catch block must send the player
	/// back with ToMainScreen when the response cannot be read.
	/// </summary>
	void OnScoreLoaded(string score){
		mainScreen.SetActive (false);
		highScoreScreen.SetActive (true);
		status = HighScore;
		
		print("1...");
		
		System.Collections.Generic.List<object> deserialized;
		try
		{
			// A successful response is a JSON array of player objects; an error response that is
			// an object makes this cast throw, and the catch below reparses it as a dictionary to
			// read its message.
			deserialized = (System.Collections.Generic.List<object>) Json.Deserialize(score);
			print("2...");
            
			System.Collections.Generic.Dictionary<string, object> dict = null;

			print( deserialized.Count);
            
			// Always fills ten rows: with 3 results, rows 0 to 2 get server data and rows 3 to 9
			// the placeholder name with score 0.
			for (int i = 0; i < 10; i++)
			{
                if (i < deserialized.Count)
				{
					dict = (System.Collections.Generic.Dictionary<string, object>) deserialized[i];
                     
					// An empty full_name falls back to username.
					if (!object.Equals(dict["full_name"], string.Empty))
						highScoreNames[i].text = (string)dict["full_name"];
					else
						highScoreNames[i].text = (string)dict["username"];
                     
					// The cast requires highscore to be a JSON string; any other type throws
					// InvalidCastException and lands in the catch, possibly after earlier rows
					// were filled.
					highScoreScores[i].text = (string)dict["highscore"];
				}
				else
				{
					highScoreNames[i].text = "John Doe";
					highScoreScores[i].text = "0";
				}
			}
			//--show my high score---
			
			highScoreMyName.text = Connection.userName;
			// Guests are shown as unlisted, but GetRank is still started below for them too.
			if (Connection.isGuest)
			{
				highScoreMyRank.text =  "UNLISTED";
				highScoreMyScore.text = "0";
			}
			
			StartCoroutine(Connection.GetRank(OnGetRank));
		}
		catch (System.Exception e)
		{
			// Returns to the main screen after 0.2 seconds whichever notification follows.
			StartCoroutine(ToMainScreen());
			print(e.Message);
            try
            {
				System.Collections.Generic.Dictionary<string, object> dict = (System.Collections.Generic.Dictionary<string, object>) Json.Deserialize(score);

				shopManager.ShowNotification("CANT LOAD LEADERBOARD", (string)dict["message"], null);

				// Resets every row, including any the failed parse had already filled.
				for (int i = 0; i < 10; i++)
				{
						highScoreNames[i].text = "John Doe";
						highScoreScores[i].text = "0";
				}
            }
            catch (System.Exception)
            {
				// Reached when the reply cannot be read as an object with a string message field.
				shopManager.ShowNotification("CANT LOAD LEADERBOARD", "PLEASE TRY AGAIN LATER", new CallableAction(args => ToMainScreen()));
            }
		}
	}

	/// <summary>
	/// The rank string "404" marks a player without a rank and shows UNLISTED with score 0; any
	/// other value is shown as it arrives.
	/// </summary>
	public virtual void OnGetRank(string rank, string score)
	{
		if (rank != "404")
		{
			highScoreMyRank.text = rank;
			highScoreMyScore.text = score;
		}
		else
		{
			highScoreMyRank.text = "UNLISTED";
			highScoreMyScore.text = "0";
		}
	}
	


	/// <summary>
	/// Scrolls the credits texture down 0.05 units per second from offset 1 and wraps back to 1
	/// once it drops below -0.25, so one pass covers 1.25 units and takes 25 seconds.
	/// </summary>
	void Credits(float dT){
		float x = creditMat.mainTextureOffset.y - dT*.05f;
		Vector2 tmp = creditMat.mainTextureOffset;
		tmp.y = x;
		creditMat.mainTextureOffset = tmp;

		if(!(creditMat.mainTextureOffset.y >= -.25f)){
			tmp = creditMat.mainTextureOffset;
			tmp.y = 1;
			creditMat.mainTextureOffset = tmp;
		}

		// Escape closes the credits even when the pointer is not over the back button, but only
		// while that button is active.
		if(Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape))
		{
			if(creditBackBtn.gameObject.activeInHierarchy)
			if(creditBackBtn.HitTest(Input.mousePosition) || Input.GetKeyDown(KeyCode.Escape))
			{
				StartCoroutine(ToMainScreen());
			}
		}
	}

    /// <summary>
    /// Back or Escape leaves the screen; prev and next swap which page object is active and refresh
    /// its images.
    /// </summary>
    void Achievements(float dT)
    {
        if (Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape))
        {

            if (achieveBackBtn.gameObject.activeInHierarchy)
                if (achieveBackBtn.HitTest(Input.mousePosition) || Input.GetKeyDown(KeyCode.Escape))
                {
                    StartCoroutine(ToMainScreen());
                    return;
                }

            // Page buttons respond only to clicks, not to Escape.
            if (Input.GetMouseButtonUp(0))
            {
                if (achievePrevBtn.gameObject.activeInHierarchy)
                    if (achievePrevBtn.HitTest(Input.mousePosition))
                    {
                        achievePage1.SetActive(true);
                        achievePage2.SetActive(false);
                        StartCoroutine(CheckPage1());
                    }

                if (achieveNextBtn.gameObject.activeInHierarchy)
                    if (achieveNextBtn.HitTest(Input.mousePosition))
                    {
                        achievePage2.SetActive(true);
                        achievePage1.SetActive(false);
                        StartCoroutine(CheckPage2());
                    }
            }
        }
    }

    #region Check achievements
    /// <summary>
    /// Waits Time.fixedDeltaTime seconds, then finds each child achiev1_N on page 1 and shows list
    /// index N-1 unlocked if its Achievments flag is set, otherwise locked; for example flushedDown
    /// chooses between the index 3 textures for achiev1_4.
    /// </summary>
    IEnumerator CheckPage1()
    {
        yield return new WaitForSeconds(Time.fixedDeltaTime);
        achievePage1.transform.FindChild("achiev1_1").guiTexture.texture = ((Achievments.melonPopper) ? Achievments.achvUnlocked[0] : Achievments.achvLocked[0]) as Texture2D;
        achievePage1.transform.FindChild("achiev1_2").guiTexture.texture = ((Achievments.skullCracker) ? Achievments.achvUnlocked[1] : Achievments.achvLocked[1]) as Texture2D;
        achievePage1.transform.FindChild("achiev1_3").guiTexture.texture = ((Achievments.miseryLovesCompany) ? Achievments.achvUnlocked[2] : Achievments.achvLocked[2]) as Texture2D;
        achievePage1.transform.FindChild("achiev1_4").guiTexture.texture = ((Achievments.flushedDown) ? Achievments.achvUnlocked[3] : Achievments.achvLocked[3]) as Texture2D;
        achievePage1.transform.FindChild("achiev1_5").guiTexture.texture = ((Achievments.howThe) ? Achievments.achvUnlocked[4] : Achievments.achvLocked[4]) as Texture2D;
        achievePage1.transform.FindChild("achiev1_6").guiTexture.texture = ((Achievments.friendOrFoe) ? Achievments.achvUnlocked[5] : Achievments.achvLocked[5]) as Texture2D;
        achievePage1.transform.FindChild("achiev1_7").guiTexture.texture = ((Achievments.theSurgeon) ? Achievments.achvUnlocked[6] : Achievments.achvLocked[6]) as Texture2D;
        achievePage1.transform.FindChild("achiev1_8").guiTexture.texture = ((Achievments.thePerfectionist) ? Achievments.achvUnlocked[7] : Achievments.achvLocked[7]) as Texture2D;
        achievePage1.transform.FindChild("achiev1_9").guiTexture.texture = ((Achievments.chainReaction) ? Achievments.achvUnlocked[8] : Achievments.achvLocked[8]) as Texture2D;
        achievePage1.transform.FindChild("achiev1_10").guiTexture.texture = ((Achievments.itemUser) ? Achievments.achvUnlocked[9] : Achievments.achvLocked[9]) as Texture2D;
        // Hides share buttons 0 to 9, those belonging to page 1.
        for (int i = 0; i < 10; i++)
            shareBtn[i].gameObject.SetActive(false);
    }

    /// <summary>
    /// Same lookup for page 2, whose children continue the achiev1_N numbering from 11 to 19 and
    /// use list indices 10 to 18.
    /// </summary>
    IEnumerator CheckPage2()
    {
        yield return new WaitForSeconds(Time.fixedDeltaTime);
        achievePage2.transform.FindChild("achiev1_11").guiTexture.texture = ((Achievments.magnumFiesta) ? Achievments.achvUnlocked[10] : Achievments.achvLocked[10]) as Texture2D;
        achievePage2.transform.FindChild("achiev1_12").guiTexture.texture = ((Achievments.feelTheRush) ? Achievments.achvUnlocked[11] : Achievments.achvLocked[11]) as Texture2D;
        achievePage2.transform.FindChild("achiev1_13").guiTexture.texture = ((Achievments.tooMuchCaffeine) ? Achievments.achvUnlocked[12] : Achievments.achvLocked[12]) as Texture2D;
        achievePage2.transform.FindChild("achiev1_14").guiTexture.texture = ((Achievments.bigZeroFGiven) ? Achievments.achvUnlocked[13] : Achievments.achvLocked[13]) as Texture2D;
        achievePage2.transform.FindChild("achiev1_15").guiTexture.texture = ((Achievments.letThemIn) ? Achievments.achvUnlocked[14] : Achievments.achvLocked[14]) as Texture2D;
        achievePage2.transform.FindChild("achiev1_16").guiTexture.texture = ((Achievments.noOneLeftBehind) ? Achievments.achvUnlocked[15] : Achievments.achvLocked[15]) as Texture2D;
        achievePage2.transform.FindChild("achiev1_17").guiTexture.texture = ((Achievments.itsGettingTightHere) ? Achievments.achvUnlocked[16] : Achievments.achvLocked[16]) as Texture2D;
        achievePage2.transform.FindChild("achiev1_18").guiTexture.texture = ((Achievments.massDriver) ? Achievments.achvUnlocked[17] : Achievments.achvLocked[17]) as Texture2D;
        achievePage2.transform.FindChild("achiev1_19").guiTexture.texture = ((Achievments.theMan) ? Achievments.achvUnlocked[18] : Achievments.achvLocked[18]) as Texture2D;


        // Hides share buttons 10 to 18, offset by the ten on page 1.
        for (int i = 0; i < 9; i++)
            shareBtn[i + 10].gameObject.SetActive(false);
    }
    #endregion


	/// <summary>
	/// Turns every sub-screen off rather than only the current one, so any screen can return
	/// through it; the exit dialog is not touched.
	/// </summary>
	IEnumerator ToMainScreen(){
		yield return new WaitForSeconds(.2f);
		mainScreen.SetActive (true);
        achieveScreen.SetActive(false);
		creditsScreen.SetActive (false);
		highScoreScreen.SetActive (false);
		inboxScreen.SetActive (false);
		settingsScreen.SetActive (false);
		status = MainUpdate;
	}


	/// <summary>
	/// Leaves the leaderboard on a back-button click or Escape, provided the back button is active.
	/// </summary>
	void HighScore(float dT){
		if(Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape)){
			if(highScoreBackBtn.gameObject.activeInHierarchy)
			if(highScoreBackBtn.HitTest(Input.mousePosition) || Input.GetKeyDown(KeyCode.Escape)){
				StartCoroutine(ToMainScreen());
				return;
			}
		}
	}

	/// <summary>
	/// Clears the remembered login, shows the loading screen, deactivates this menu's whole root
	/// hierarchy and hides the guns before loading the LogIn scene.
	/// </summary>
	void LoggedOut(){
		PlayerPrefs.SetInt("rememberMe",0);
		loadingScreen.SetActive(true);
		transform.root.gameObject.SetActive(false);
		shopManager.itemManager.HideGuns();
		Application.LoadLevel ("LogIn");
	}


	/// <summary>
	/// Clicking an ON button clears its flag and clicking an OFF button sets it; the music pair
	/// also stops or plays the main camera's AudioSource.
	/// </summary>
	void Settings(float dT){
		if(Input.GetMouseButtonUp(0) || Input.GetKeyDown(KeyCode.Escape)){

            // Visibility is re-synced only at the end of the method, so a flag flipped by an ON
            // check cannot be flipped back by the OFF check in the same frame: with invertX true,
            // invertXOFF is still inactive when its check runs.
            if (invertXON.gameObject.activeInHierarchy)
                if (invertXON.HitTest(Input.mousePosition))
                    SettingData.invertX = false;

            if (invertYON.gameObject.activeInHierarchy)
                if (invertYON.HitTest(Input.mousePosition))
                    SettingData.invertY = false;

            if (goreON.gameObject.activeInHierarchy)
                if (goreON.HitTest(Input.mousePosition))
                    SettingData.gore = false;

            if (soundON.gameObject.activeInHierarchy)
                if (soundON.HitTest(Input.mousePosition))
                    SettingData.sound = false;

            if (musicXON.gameObject.activeInHierarchy)
                if (musicXON.HitTest(Input.mousePosition))
                {
                    SettingData.music = false;
                    ((AudioSource)Camera.main.GetComponent(typeof(AudioSource))).Stop();
                }

            if (invertXOFF.gameObject.activeInHierarchy)
                if (invertXOFF.HitTest(Input.mousePosition))
                    SettingData.invertX = true;

            if (invertYOFF.gameObject.activeInHierarchy)
                if (invertYOFF.HitTest(Input.mousePosition))
                    SettingData.invertY = true;

            if (goreOFF.gameObject.activeInHierarchy)
                if (goreOFF.HitTest(Input.mousePosition))
                    SettingData.gore = true;

            if (soundOFF.gameObject.activeInHierarchy)
                if (soundOFF.HitTest(Input.mousePosition))
                    SettingData.sound = true;

            if (musicXOFF.gameObject.activeInHierarchy)
                if (musicXOFF.HitTest(Input.mousePosition))
                {
                    SettingData.music = true;
                    ((AudioSource)Camera.main.GetComponent(typeof(AudioSource))).Play();
                }

			// Escape inside the settings block returns to the main screen; only a click logs out.
			if(settingsBackBtn.gameObject.activeInHierarchy)
				if(settingsBackBtn.HitTest(Input.mousePosition) || Input.GetKeyDown(KeyCode.Escape)){
				StartCoroutine(ToMainScreen());
			}
			if(LogOut.gameObject.activeInHierarchy)
				if(LogOut.HitTest(Input.mousePosition)){
				// Unlike LoggedOut, this path also marks the session as guest before returning to
				// the LogIn scene.
				PlayerPrefs.SetInt("rememberMe",0);
				Connection.isGuest = true;
				loadingScreen.SetActive(true);
				transform.root.gameObject.SetActive(false);
				shopManager.itemManager.HideGuns();
				Application.LoadLevel ("LogIn");
			}
        }
        // Runs every frame, not only on input, so the buttons always mirror SettingData, including
        // changes made earlier in this frame.
        invertXON.gameObject.SetActive(SettingData.invertX);
        invertYON.gameObject.SetActive(SettingData.invertY);
        goreON.gameObject.SetActive(SettingData.gore);
        soundON.gameObject.SetActive(SettingData.sound);
        musicXON.gameObject.SetActive(SettingData.music);

        invertXOFF.gameObject.SetActive(!SettingData.invertX);
        invertYOFF.gameObject.SetActive(!SettingData.invertY);
        goreOFF.gameObject.SetActive(!SettingData.gore);
        soundOFF.gameObject.SetActive(!SettingData.sound);
        musicXOFF.gameObject.SetActive(!SettingData.music);
	}

	
	/// <summary>
	/// Only a mouse release is handled here, so Escape does not close the dialog, and a click on
	/// neither button leaves it open.
	/// </summary>
	public virtual void ExitYesNo(float dT){
		if(Input.GetMouseButtonUp(0)){
			if(exitYes.HitTest(Input.mousePosition))
				Application.Quit();
			else if(exitNo.HitTest(Input.mousePosition)){
				exitYesNo.SetActive(false);
				status = MainUpdate;	
			}
		}
	}

	
	/// <summary>
	/// Single per-frame entry point; the null check covers calls made before Start has set status.
	/// </summary>
	public virtual void MenuUpdate(float dT){
		if(status != null)
			status(dT);
	}
}
