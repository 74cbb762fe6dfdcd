/*
 * Runs the shop screens as a state machine. ChangeStatus hides every panel, shows the one for the
 * new state, sets the background and gun visibility, and stores that state's per-frame handler in
 * status, which Update calls with deltaTime. Notifications overlay a menu and remember
 * menuBeforeNotif so they can return to it, optionally running a callback when dismissed. A cash
 * purchase starts a Connection.Purchase coroutine whose reply handler adds cash, saves PlayerData
 * and then uploads progress. While that upload runs, busy blocks all input except the
 * notification.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using System.Collections;
using Boo.Lang.Runtime;
using Boo.Lang;
using System.Collections.Generic;

[Serializable]
[AddComponentMenu("Shop/Shop Manager")]
public class ShopManager : MonoBehaviour
{
    public MainMenu mainMenu;
    public ShopMenu shopMenu;
    public WeaponSelect weaponSelect;
    public Customization customization;
    public Supplies supplies;
    public GUITexture moreCash;
    public GUITexture moreCashBack;
    public GameObject moreCashPage;
    public GUITexture cash500;
    public GUITexture cash2500;
    public GUITexture cash5000;
    public GameObject notification;
    public GameObject worldMap;
    public GameObject bg;
    public Material bgMat;
    public Texture bg1;
    public Texture bg2;
    public Gun currentGun;
    public ItemManager itemManager;
    /// <summary>
    /// State whose handler is in status; ChangeStatus updates it only after its 0.2 second delay.
    /// </summary>
    public ShopStatus currentMenu;
    /// <summary>
    /// Per-frame handler for currentMenu, called by Update with deltaTime; while it is null Update
    /// skips that call.
    /// </summary>
    private ICallable status;
    /// <summary>
    /// Menu to return to from the more-cash page; notifications never overwrite it.
    /// </summary>
    private ShopStatus prevMenu;
    /// <summary>
    /// Menu a notification returns to when it is dismissed or hidden.
    /// </summary>
    private ShopStatus menuBeforeNotif;
    /// <summary>
    /// Last cash value written to cashText, so the label is redrawn only when PlayerData.cash
    /// changes.
    /// </summary>
    private int prevCash;
    private GUIText cashText;
    private bool busy;
    /// <summary>
    /// Callback run when the notification's back button is clicked, or null for none.
    /// </summary>
    private ICallable notifOK;
    private bool changing;

    public ShopManager()
    {
        busy = false;
        changing = false;
    }

    /// <summary>
    /// If currentMenu already equals mainMenu, this switch ends at once and status stays null until
    /// another state change.
    /// </summary>
    public virtual void Start()
    {
        busy = false;
        itemManager = ((ItemManager)GetComponent(typeof(ItemManager)));
        StartCoroutine_Auto(ChangeStatus(ShopStatus.mainMenu));
        // cashText must be found before StartGame, which writes the cash amount into it.
        cashText = ((GUIText)GameObject.Find("FixedAspectRatio/CashTag/Cash").GetComponent(typeof(GUIText)));
        Time.timeScale = 1;
        // With timeScale at 1 this gives 0.05 s physics steps, which is 20 per second.
        Time.fixedDeltaTime = 0.05f * Time.timeScale;
        notification.SetActive(false);
        this.StartGame();
    }

    private string GetValueFromString(UnityScript.Lang.Array str, string key)
    {
        for (int i = 0; i < str.length; i++) {
            if ((str[i] as string).IndexOf(key) >= 0) {
                return (str[i] as string).Split(new char[]{"="[0]})[1];
            }
        }
        return null;
    }

    public virtual void ShowNotification(string text1, string text2, ICallable OnOK)
    {
        // Shows the back button and uses no picture.
        ShowNotification(text1, text2, null, OnOK);
    }

    public virtual void ShowNotification(string text1, string text2, bool showBackBtn)
    {
        // Passes no callback, so dismissing only returns to the previous menu.
        ShowNotification(text1, text2, null, null, showBackBtn);
    }

    public virtual void ShowNotification(string text1, string text2, Texture2D pic, ICallable OnOK)
    {
        ShowNotification(text1, text2, pic, OnOK, true);
    }

    /// <summary>
    /// Without a picture, text1 and text2 fill the top and bottom lines. With a picture, text1 goes
    /// beside it and text2 is not shown.
    /// </summary>
    public virtual void ShowNotification(string text1, string text2, Texture2D pic, ICallable OnOK, bool showBackBtn)
    {
        notifOK = OnOK;
        notification.transform.FindChild("BackBtn").gameObject.SetActive(showBackBtn);
        if (pic == null) {
            notification.transform.FindChild("Pic").guiTexture.enabled = false;
            notification.transform.FindChild("Pic/Side Text").guiText.text = string.Empty;
            notification.transform.FindChild("Top Text").guiText.text = text1;
            notification.transform.FindChild("Bottom Text").guiText.text = text2;
        }
        else  {
            notification.transform.FindChild("Pic").guiTexture.enabled = true;
            notification.transform.FindChild("Pic").guiTexture.texture = pic;
            notification.transform.FindChild("Pic/Side Text").guiText.text = text1;
            notification.transform.FindChild("Top Text").guiText.text = string.Empty;
            notification.transform.FindChild("Bottom Text").guiText.text = string.Empty;
        }
        notification.SetActive(true);
        // The status change happens 0.2 s later, so the current menu keeps handling input for that
        // short time.
        StartCoroutine_Auto(ChangeStatus(ShopStatus.notification));
    }

    public virtual void HideNotification()
    {
        MonoBehaviour.print("Notif Hide");
        notification.SetActive(false);
        StartCoroutine_Auto(ChangeStatus(menuBeforeNotif));
    }

    /// <summary>
    /// After the delay, currentMenu is read again, so the menu recorded as previous is the one
    /// active when the switch takes effect. Requests for the state that is already current return
    /// without any change.
    /// </summary>
    public virtual IEnumerator ChangeStatus(ShopStatus newStatus)
    {
        if (currentMenu == newStatus)
            yield break;
        yield return new WaitForSeconds(0.2f);
        // Entering a notification saves the menu beneath it. Leaving one does not overwrite
        // prevMenu, so the more-cash back button still returns to a real menu and never to a
        // notification.
        if (newStatus == ShopStatus.notification)
            menuBeforeNotif = currentMenu;
        else if (currentMenu != ShopStatus.notification)
            prevMenu = currentMenu;
        currentMenu = newStatus;
        // Every branch starts from all panels hidden. The notification object itself is shown or
        // hidden by its callers, not here.
        mainMenu.gameObject.SetActive(false);
        shopMenu.gameObject.SetActive(false);
        supplies.gameObject.SetActive(false);
        weaponSelect.gameObject.SetActive(false);
        moreCashPage.SetActive(false);
        if (newStatus == ShopStatus.mainMenu) {
            bgMat.mainTexture = bg1;
            itemManager.HideGuns();
            mainMenu.gameObject.SetActive(true);
            status = new CompilerGenerated.FloatCallable(MainMenuUpdate);
        }
        else if (newStatus == ShopStatus.shopMenu) {
            bgMat.mainTexture = bg2;
            itemManager.ShowGuns();
            shopMenu.gameObject.SetActive(true);
            status = new CompilerGenerated.FloatCallable(ShopMenu);
        }
        else if (newStatus == ShopStatus.weaponSelect) {
            bgMat.mainTexture = bg2;
            itemManager.ShowGuns();
            weaponSelect.SetGun(itemManager.GetSelectedGun());
            weaponSelect.mainButtons.SetActive(true);
            weaponSelect.customization.gameObject.SetActive(false);
            weaponSelect.gameObject.SetActive(true);
            status = new CompilerGenerated.FloatCallable(WeaponSelection);
        }
        else if (newStatus == ShopStatus.customize) {
            bgMat.mainTexture = bg2;
            itemManager.ShowGuns();
            weaponSelect.mainButtons.SetActive(false);
            weaponSelect.customization.gameObject.SetActive(true);
            weaponSelect.gameObject.SetActive(true);
            status = new CompilerGenerated.FloatCallable(this.Customization);
        }
        else if (newStatus == ShopStatus.supplies) {
            bgMat.mainTexture = bg1;
            itemManager.HideGuns();
            supplies.gameObject.SetActive(true);
            status = new CompilerGenerated.FloatCallable(this.Supplies);
        }
        else if (newStatus == ShopStatus.notification) {
            status = new CompilerGenerated.FloatCallable(Notif);
        }
        else if (newStatus == ShopStatus.moreCash) {
            itemManager.HideGuns();
            moreCashPage.SetActive(true);
            status = new CompilerGenerated.FloatCallable(MoreCash);
        }
    }

    /// <summary>
    /// The state switch is started before notifOK runs, so the callback may start its own switch,
    /// which then takes effect along with the return to menuBeforeNotif.
    /// </summary>
    private void Notif(float dT)
    {
        if ((UnityEngine.Input.GetMouseButtonUp(0) && notification.transform.FindChild("BackBtn").guiTexture.HitTest(UnityEngine.Input.mousePosition))) {
            if ((notifOK != null)) {
                notification.SetActive(false);
                StartCoroutine_Auto(ChangeStatus(menuBeforeNotif));
                notifOK.Call(new object[]{});
            }
            else  {
                notification.SetActive(false);
                StartCoroutine_Auto(ChangeStatus(menuBeforeNotif));
            }
        }
    }

    /// <summary>
    /// Music plays only if the setting allows it, using the AudioSource on the main camera.
    /// </summary>
    private void StartGame()
    {
        cashText.text = PlayerData.cash.ToString();
        if (SettingData.music)
            ((AudioSource)Camera.main.GetComponent(typeof(AudioSource))).Play();
        itemManager.StartGame();
        itemManager.ShowGuns();
    }

    private void MainMenuUpdate(float dT)
    {
        mainMenu.MenuUpdate(dT);
    }

    private void ShopMenu(float dT)
    {
        itemManager.Idle(dT);
        shopMenu.MainShop(dT);
    }

    /// <summary>
    /// The reply "-1" means not logged in and "404" means no connection. Any other reply is parsed
    /// as JSON: "y" in is_transaction_created adds 500 cash and saves; otherwise the server message
    /// is shown with commas turned into line breaks. A missing key or a non-object reply throws and
    /// is reported through the catch. In every case the button alpha goes back to 0.5, which
    /// re-enables purchases in MoreCash.
    /// </summary>
    private void BuyCash500(string res)
    {
        Dictionary<string, object> reply;
        if (res == "-1") {
            ShowNotification("PURCHASE FAILED", "YOU NEED TO LOG IN BEFORE\nMAKING ANY PURCHASE", null);
        }
        else if (res == "404") {
            ShowNotification("NO INTERNET CONNECTION", "PLEASE CHECK YOUR INTERNET CONNECTION", null);
        }
        else  {
            try {
                reply = MiniJSON.Json.Deserialize(res) as Dictionary<string, object>;
                if (object.Equals(reply["is_transaction_created"], "y")) {
                    {
                        PlayerData.cash = PlayerData.cash + 500;
                        Achievments.CheckAchievement(AchievementIDs.theMan);
                        // Saving hands its result to OnSave, which uploads it and sets busy.
                        PlayerData.Save(new CompilerGenerated.StringCallable(this.OnSave));
                    }
                }
                else  {
                    ShowNotification("PURCHASE FAILED", (reply["message"] as string).Replace(",", "\n"), null);
                }
            }
            catch (Exception err) {
                ShowNotification("PURCHASE FAILED", err.Message, null);
            }
        }
        Color buttonColor = cash500.color;
        buttonColor.a = 0.5f;
        cash500.color = buttonColor;
    }

    /// <summary>
    /// Follows the same reply rules as BuyCash500, adding 2500.
    /// </summary>
    private void BuyCash2500(string res)
    {
        Dictionary<string, object> reply;
        if (res == "-1") {
            ShowNotification("PURCHASE FAILED", "YOU NEED TO LOG IN BEFORE\nMAKING ANY PURCHASE", null);
        }
        else if (res == "404") {
            ShowNotification("NO INTERNET CONNECTION", "PLEASE CHECK YOUR INTERNET CONNECTION", null);
        }
        else  {
            try {
                reply = MiniJSON.Json.Deserialize(res) as Dictionary<string, object>;
                if (object.Equals(reply["is_transaction_created"], "y")) {
                    {
                        PlayerData.cash = PlayerData.cash + 2500;
                        Achievments.CheckAchievement(AchievementIDs.theMan);
                        PlayerData.Save(new CompilerGenerated.StringCallable(this.OnSave));
                    }
                }
                else  {
                    ShowNotification("PURCHASE FAILED", (reply["message"] as string).Replace(",", "\n"), null);
                }
            }
            catch (Exception err) {
                ShowNotification("PURCHASE FAILED", err.Message, null);
            }
        }
        Color buttonColor = cash2500.color;
        buttonColor.a = 0.5f;
        cash2500.color = buttonColor;
    }

    /// <summary>
    /// Stores the current menu as menuBeforeNotif so the HideNotification on success returns there.
    /// If that menu is still current, the switch does nothing.
    /// </summary>
    public virtual void OnSave(string str)
    {
        busy = true;
        menuBeforeNotif = currentMenu;
        StartCoroutine(Connection.SaveProgress(str, new CompilerGenerated.StringCallable(OnProgressSaved)));
    }

    /// <summary>
    /// Follows the same reply rules as BuyCash500, adding 5000.
    /// </summary>
    private void BuyCash5000(string res)
    {
        Dictionary<string, object> reply;
        if (res == "-1") {
            ShowNotification("PURCHASE FAILED", "YOU NEED TO LOG IN BEFORE\nMAKING ANY PURCHASE", null);
        }
        else if (res == "404") {
            ShowNotification("NO INTERNET CONNECTION", "PLEASE CHECK YOUR INTERNET CONNECTION", null);
        }
        else  {
            try {
                reply = MiniJSON.Json.Deserialize(res) as Dictionary<string, object>;
                if (object.Equals(reply["is_transaction_created"], "y")) {
                    {
                        PlayerData.cash = PlayerData.cash + 5000;
                        Achievments.CheckAchievement(AchievementIDs.theMan);
                        PlayerData.Save(new CompilerGenerated.StringCallable(this.OnSave));
                    }
                }
                else  {
                    ShowNotification("PURCHASE FAILED", (reply["message"] as string).Replace(",", "\n"), null);
                }
            }
            catch (Exception err) {
                ShowNotification("PURCHASE FAILED", err.Message, null);
            }
        }
        Color buttonColor = cash5000.color;
        buttonColor.a = 0.5f;
        cash5000.color = buttonColor;
    }

    /// <summary>
    /// Clicks count only while all three cash buttons have alpha exactly 0.5, the value each reply
    /// handler writes back. For example, tapping 2500 sets that button to 0.25, and every tap,
    /// including Back and Escape, is ignored until BuyCash2500 restores it.
    /// </summary>
    private void MoreCash(float dT)
    {
        if ((UnityEngine.Input.GetMouseButtonUp(0) || UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))) {
            MonoBehaviour.print(cash500.color);
            if ((cash500.color.a == 0.5f && cash2500.color.a == 0.5f && cash5000.color.a == 0.5f)) {
                if (cash500.HitTest(UnityEngine.Input.mousePosition)) {
                    Color color500 = cash500.color;
                    color500.a = 0.25f;
                    cash500.color = color500;
                    StartCoroutine(Connection.Purchase("1", "Buy 500 Cash", 1, new CompilerGenerated.StringCallable(BuyCash500)));
                }
                if (cash2500.HitTest(UnityEngine.Input.mousePosition)) {
                    Color color2500 = cash2500.color;
                    color2500.a = 0.25f;
                    cash2500.color = color2500;
                    StartCoroutine(Connection.Purchase("2", "Buy 2500 Cash", 5, new CompilerGenerated.StringCallable(BuyCash2500)));
                }
                if (cash5000.HitTest(UnityEngine.Input.mousePosition)) {
                    Color color5000 = cash5000.color;
                    color5000.a = 0.25f;
                    cash5000.color = color5000;
                    StartCoroutine(Connection.Purchase("3", "Buy 5000 Cash", 10, new CompilerGenerated.StringCallable(BuyCash5000)));
                }
                // Escape also reaches this check, because the outer condition accepts a key press
                // as well as a mouse release.
                if ((moreCashBack.HitTest(UnityEngine.Input.mousePosition) || UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape))) {
                    StartCoroutine_Auto(ChangeStatus(prevMenu));
                }
            }
        }
    }

    private void WeaponSelection(float dT)
    {
        itemManager.WeaponSelection(dT);
        weaponSelect.WeaponSelection(dT);
    }

    private void Supplies(float dT)
    {
        supplies.Supply(dT);
    }

    private void Customization(float dT)
    {
        itemManager.Idle(dT);
        customization.Customize(dT);
    }

    /// <summary>
    /// Refreshes the stats panel for a given gun without changing the shop state.
    /// </summary>
    public virtual void ShowWeaponStats(Gun gun)
    {
        weaponSelect.SetGun(gun);
    }

    public virtual void Update()
    {
        // While busy only the notification is served, so closing it can clear busy.
        if ((!itemManager.itemReady || busy && currentMenu != ShopStatus.notification))
            return;
        // The more-cash button works from any state except a notification.
        if ((UnityEngine.Input.GetMouseButtonUp(0) && moreCash.gameObject.activeInHierarchy && moreCash.HitTest(UnityEngine.Input.mousePosition) && currentMenu != ShopStatus.notification)) {
            StartCoroutine_Auto(ChangeStatus(ShopStatus.moreCash));
        }
        if (prevCash != PlayerData.cash) {
            cashText.text = PlayerData.cash.ToString();
            prevCash = PlayerData.cash;
        }
        if (status != null)
            status.Call(new object[]{Time.deltaTime});
    }

    /// <summary>
    /// On "404" the notification's callback clears busy when the player dismisses it. On any other
    /// reply the shop returns to the saved menu at once.
    /// </summary>
    internal void OnProgressSaved(string res)
    {
        if (res == "404") ShowNotification("Connection Failure", "No Internet Connection", new CompilerGenerated.VoidCallable(() => busy = false)); else {
            HideNotification();
            busy = false;
        }
    }
}
