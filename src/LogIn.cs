/*
 * Runs the title-screen login and registration flow. Start converts the normalized layout into
 * pixel rectangles and prepares the button textures. It then either shows the login panel or, when
 * remember-me is stored, logs in at once with the saved credentials. Update calls whichever
 * handler is held in status each frame, forming a small state machine of login, registration and
 * notification screens; status is null while a login request is pending. Connection coroutines
 * report back through OnLogin, OnRegister and OnGetProfile, which parse the JSON reply, update the
 * notification texts, and either return to a screen or load the Shop scene.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Boo.Lang.Runtime;
using MiniJSON;
using UnityEngine;
using json = MiniJSON.Json;

[Serializable]
public class LoginData
{
    public string id;

    public string username;

    public LoginData()
    {
    }
}

[Serializable]
public class Login : MonoBehaviour
{
    public Transform login;

    public Transform register;

    public GUITexture reg_btn;

    public GUITexture back_btn;

    /// <summary>
    /// Normalized rectangle of the login username field; Start converts it to textPixelRect.
    /// </summary>
    public Rect textRect;

    public Rect passRect;

    public Font[] fnts;

    public Font fnt;

    /// <summary>
    /// Transforms whose position and scale, in viewport units measured from the element's centre,
    /// mark where the registration text fields are drawn.
    /// </summary>
    public Transform usernameField;

    public Transform emailField;

    public Transform passwordField;

    public Transform passwordConfirmField;

    public Transform referalField;

    private Rect userNameRect;

    private Rect emailRect;

    private Rect passwordRect;

    private Rect passwordConfirmRect;

    private Rect referalRect;

    private GUIStyle guiStyle;

    /// <summary>
    /// Contents of the login fields; restored from PlayerPrefs keys text0 and text1 when
    /// remember-me is set.
    /// </summary>
    private string userName = string.Empty;

    private string password = string.Empty;

    private Rect textPixelRect;

    private Rect passPixelRect;

    private GUITexture rememberMeBox;

    private GUITexture logInBtn;

    private GUITexture guestBtn;

    private GUITexture createAccount;

    private GameObject connecting;

    private Transform connectingBox;

    private GUITexture backBtn;

    private GUIText topText;

    private GUIText btmText;

    /// <summary>
    /// Handler for the current screen, called by Update every frame; null means input is ignored
    /// while a request is pending.
    /// </summary>
    private Action status;

    private GUITexture rememberMeTick;

    private string _username = string.Empty;

    private string _email = string.Empty;

    private string _password = string.Empty;

    private string _passwordConfirm = string.Empty;

    private string _referal = string.Empty;

    /// <summary>
    /// Tells ShowingNotif whether its back button returns to the registration panel or to the login
    /// panel.
    /// </summary>
    private bool isRegistering;

    public WWW www;

    public virtual void Start()
    {
        // Squeezes the login panel horizontally to keep an 800x480 layout in proportion. At
        // 1600x900 the scale is (900/480)/(1600/800) = 0.9375.
        this.login.transform.localScale = new Vector3(Screen.height / 480f / (Screen.width / 800f), this.login.transform.localScale.y, this.login.transform.localScale.z);
        float scaleX = this.login.transform.localScale.x;
        float scaledWidth = Screen.width / scaleX;
        this.textPixelRect = new Rect(this.textRect.x / scaleX * scaledWidth, this.textRect.y * Screen.height, this.textRect.width * scaledWidth, this.textRect.height * Screen.height);
        this.passPixelRect = new Rect(this.passRect.x / scaleX * scaledWidth, this.passRect.y * Screen.height, this.passRect.width * scaledWidth, this.passRect.height * Screen.height);
        // Converts a centre-based viewport rectangle into GUI pixels and flips y, because GUI
        // coordinates start at the top. For example, a centre x of 0.5 and width 0.4 on an
        // 800-pixel screen gives x = 240 and width = 320.
        this.userNameRect = new Rect((this.usernameField.position.x - this.usernameField.localScale.x * 0.5f) * Screen.width, (1 - this.usernameField.position.y - this.usernameField.localScale.y * 0.5f) * Screen.height, this.usernameField.localScale.x * Screen.width, this.usernameField.localScale.y * Screen.height);
        this.emailRect = new Rect((this.emailField.position.x - this.emailField.localScale.x * 0.5f) * Screen.width, (1 - this.emailField.position.y - this.emailField.localScale.y * 0.5f) * Screen.height, this.emailField.localScale.x * Screen.width, this.emailField.localScale.y * Screen.height);
        this.passwordRect = new Rect((this.passwordField.position.x - this.passwordField.localScale.x * 0.5f) * Screen.width, (1 - this.passwordField.position.y - this.passwordField.localScale.y * 0.5f) * Screen.height, this.passwordField.localScale.x * Screen.width, this.passwordField.localScale.y * Screen.height);
        this.passwordConfirmRect = new Rect((this.passwordConfirmField.position.x - this.passwordConfirmField.localScale.x * 0.5f) * Screen.width, (1 - this.passwordConfirmField.position.y - this.passwordConfirmField.localScale.y * 0.5f) * Screen.height, this.passwordConfirmField.localScale.x * Screen.width, this.passwordConfirmField.localScale.y * Screen.height);
        this.referalRect = new Rect((this.referalField.position.x - this.referalField.localScale.x * 0.5f) * Screen.width, (1 - this.referalField.position.y - this.referalField.localScale.y * 0.5f) * Screen.height, this.referalField.localScale.x * Screen.width, this.referalField.localScale.y * Screen.height);
        // Every button needs its pixel inset computed before it is first hit-tested.
        this.logInBtn = this.login.transform.FindChild("btn_login").guiTexture;
        this.transformToPixelInset(this.logInBtn);
        this.guestBtn = this.login.transform.FindChild("btn_guest").guiTexture;
        this.transformToPixelInset(this.guestBtn);
        this.rememberMeBox = this.login.transform.FindChild("btn_remember").guiTexture;
        this.transformToPixelInset(this.rememberMeBox);
        this.rememberMeTick = this.login.transform.FindChild("rememberMe").guiTexture;
        this.transformToPixelInset(this.rememberMeTick);
        this.createAccount = this.login.transform.FindChild("btn_register").guiTexture;
        this.transformToPixelInset(this.createAccount);
        this.connecting = GameObject.Find("Connecting");
        this.connectingBox = this.connecting.transform.FindChild("Notification").transform;
        this.backBtn = this.connectingBox.FindChild("BackBtn").guiTexture;
        this.topText = this.connectingBox.FindChild("Top Text").guiText;
        this.btmText = this.connectingBox.FindChild("Bottom Text").guiText;
        // Starts on the login screen unless the remember-me branch below replaces it with null.
        this.status = this.ShowingLogIn;
        this.connecting.SetActive(false);
        this.connectingBox.localScale = new Vector3(this.login.transform.localScale.x, this.connectingBox.localScale.y, this.connectingBox.localScale.z);
        // A stored rememberMe value of 1 skips the login screen and sends the saved username and
        // password straight away.
        if (PlayerPrefs.GetInt("rememberMe", 0) == 0)
        {
            this.rememberMeTick.gameObject.SetActive(false);
        }
        else
        {
            this.rememberMeTick.gameObject.SetActive(true);
            this.userName = PlayerPrefs.GetString("text0", string.Empty);
            this.password = PlayerPrefs.GetString("text1", string.Empty);
            this.topText.text = "Connecting To Server";
            this.btmText.text = "Please wait";
            this.connecting.SetActive(true);
            this.backBtn.gameObject.SetActive(false);
            if (this.rememberMeTick.gameObject.activeInHierarchy)
            {
                PlayerPrefs.SetString("text0", this.userName);
                PlayerPrefs.SetString("text1", this.password);
            }
            base.StartCoroutine(Connection.LogIn(this.userName, this.password, this.OnLogin));
            // Clears the handler so no clicks are handled until OnLogin sets a new one.
            this.status = null;
        }
        this.register.gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns a texture's scale-based size into a fixed pixel inset centred on its position, then
    /// zeroes its scale so that only the inset decides its size. The width is also multiplied by
    /// the login panel's aspect factor, so this must run after Start has set that scale.
    /// </summary>
    private void transformToPixelInset(GUITexture image)
    {
        float width = image.transform.localScale.x * Screen.width * this.login.localScale.x;
        Rect pixelInset = image.pixelInset;
        pixelInset.width = width;
        image.pixelInset = pixelInset;
        float height = image.transform.localScale.y * Screen.height;
        pixelInset = image.pixelInset;
        pixelInset.height = height;
        image.pixelInset = pixelInset;
        float x = -image.pixelInset.width / 2;
        pixelInset = image.pixelInset;
        pixelInset.x = x;
        image.pixelInset = pixelInset;
        float y = -image.pixelInset.height / 2;
        pixelInset = image.pixelInset;
        pixelInset.y = y;
        image.pixelInset = pixelInset;
        image.transform.localScale = Vector3.zero;
    }

    /// <summary>
    /// Draws the text fields of whichever panel is active, and none while the notification box is
    /// showing.
    /// </summary>
    public virtual void OnGUI()
    {
        if (!this.connectingBox.gameObject.activeInHierarchy)
        {
            // The style is built once, on the first OnGUI call, because GUI.skin can only be read
            // inside OnGUI. GUIStyle is a reference type, so these changes also apply to the
            // skin's own textField style.
            if (RuntimeServices.EqualityOperator(this.guiStyle, null))
            {
                this.guiStyle = GUI.skin.textField;
                this.guiStyle.font = this.fnt;
                this.guiStyle.hover.background = null;
                this.guiStyle.active.background = this.guiStyle.normal.background = this.guiStyle.focused.background = null;
                this.guiStyle.border.right = 0;
                // Font size scales with screen height from 24 at 480 pixels; at 1080 pixels it is
                // 54.
                this.guiStyle.fontSize = 24 * Screen.height / 480;
                this.guiStyle.active.textColor = (this.guiStyle.focused.textColor = (this.guiStyle.normal.textColor = new Color(49f / 255f, 220f / 255f, 255f / 255f)));
            }
            if (this.login.gameObject.activeInHierarchy)
            {
                this.userName = GUI.TextField(this.textPixelRect, this.userName, 25, this.guiStyle);
                // Masks the password with '*' and limits both login fields to 25 characters.
                this.password = GUI.PasswordField(this.passPixelRect, this.password, "*"[0], 25, this.guiStyle);
            }
            else if (this.register.gameObject.activeInHierarchy)
            {
                // Removes every character except letters, digits, space and underscore from the
                // username before drawing it, with a 20-character limit.
                this._username = GUI.TextField(this.userNameRect, Regex.Replace(this._username, "[^a-zA-Z0-9 _]", string.Empty), 20, this.guiStyle);
                this._email = GUI.TextField(this.emailRect, this._email, 50, this.guiStyle);
                this._password = GUI.PasswordField(this.passwordRect, this._password, "*"[0], 160, this.guiStyle);
                this._passwordConfirm = GUI.PasswordField(this.passwordConfirmRect, this._passwordConfirm, "*"[0], 160, this.guiStyle);
                this._referal = GUI.TextField(this.referalRect, this._referal, 20, this.guiStyle);
                // Removes line breaks after editing from the email and both password fields.
                this._email = Regex.Replace(this._email, "\r?\n|\r", string.Empty);
                this._password = Regex.Replace(this._password, "\r?\n|\r", string.Empty);
                this._passwordConfirm = Regex.Replace(this._passwordConfirm, "\r?\n|\r", string.Empty);
            }
        }
    }

    /// <summary>
    /// Login screen handler; each button is tested on its own on mouse release, so several can act
    /// in the same frame.
    /// </summary>
    private void ShowingLogIn()
    {
        if (Input.GetMouseButtonUp(0))
        {
            // Login needs a username of at least 3 characters; the password length is not checked.
            if (this.logInBtn.gameObject.activeInHierarchy && this.logInBtn.HitTest(Input.mousePosition) && this.userName.Length >= 3)
            {
                this.topText.text = "Connecting To Server";
                this.btmText.text = "Please wait";
                this.connecting.SetActive(true);
                this.backBtn.gameObject.SetActive(false);
                if (this.rememberMeTick.gameObject.activeInHierarchy)
                {
                    // When remember-me is ticked, both credentials are written to PlayerPrefs
                    // before the request is sent.
                    PlayerPrefs.SetString("text0", this.userName);
                    PlayerPrefs.SetString("text1", this.password);
                }
                print("Logging In");
                base.StartCoroutine(Connection.LogIn(this.userName, this.password, this.OnLogin));
                this.status = null;
            }
            if (this.createAccount.HitTest(Input.mousePosition))
            {
                this.login.gameObject.SetActive(false);
                this.register.gameObject.SetActive(true);
                this.status = this.ShowingRegister;
                this.isRegistering = true;
            }
            if (this.guestBtn.HitTest(Input.mousePosition))
            {
                // Guest mode clears the token, sets the name to GUEST, starts loading progress
                // with no callback, and loads the Shop scene immediately.
                Connection.isGuest = true;
                Connection.token = null;
                Connection.userName = "GUEST";
                this.topText.text = "Playing As Guest";
                this.btmText.text = "Starting game";
                base.StartCoroutine(Connection.LoadProgress(null));
                Application.LoadLevel("Shop");
            }
            if (this.rememberMeBox.HitTest(Input.mousePosition))
            {
                // Toggles the tick and stores the new state as 1 or 0 for the next start.
                this.rememberMeTick.gameObject.SetActive(!this.rememberMeTick.gameObject.activeInHierarchy);
                PlayerPrefs.SetInt("rememberMe", (!this.rememberMeTick.gameObject.activeInHierarchy) ? 0 : 1);
            }
        }
    }

    /// <summary>
    /// Registration screen handler for the register and back buttons.
    /// </summary>
    private void ShowingRegister()
    {
        if (Input.GetMouseButtonUp(0))
        {
            if (this.reg_btn.gameObject.activeInHierarchy && this.reg_btn.HitTest(Input.mousePosition))
            {
                // A password mismatch shows the notification with a back button. isRegistering is
                // still true, so going back returns to the registration panel.
                if (this._password != this._passwordConfirm)
                {
                    this.topText.text = "Registration Failed";
                    this.btmText.text = "Password Mismatch";
                    this.backBtn.gameObject.SetActive(true);
                    this.connecting.SetActive(true);
                    this.register.gameObject.SetActive(false);
                    this.status = this.ShowingNotif;
                }
                else
                {
                    this.topText.text = "Please wait";
                    this.btmText.text = "Connecting To Server";
                    this.backBtn.gameObject.SetActive(false);
                    this.connecting.SetActive(true);
                    this.register.gameObject.SetActive(false);
                    this.status = this.ShowingNotif;
                    // The back button stays hidden until OnRegister reports a result.
                    base.StartCoroutine(Connection.Register(this._username, this._password, this._referal, this._email, this.OnRegister));
                }
            }
            if (this.back_btn.gameObject.activeInHierarchy && this.back_btn.HitTest(Input.mousePosition))
            {
                this.isRegistering = false;
                this.connecting.gameObject.SetActive(false);
                this.register.gameObject.SetActive(false);
                this.login.gameObject.SetActive(true);
                this.status = this.ShowingLogIn;
            }
        }
    }

    /// <summary>
    /// Notification handler: the back button closes the box and reopens the panel chosen by
    /// isRegistering.
    /// </summary>
    private void ShowingNotif()
    {
        if (Input.GetMouseButtonUp(0) && this.backBtn.gameObject.activeInHierarchy && this.backBtn.HitTest(Input.mousePosition))
        {
            this.connecting.gameObject.SetActive(false);
            if (this.isRegistering)
            {
                this.register.gameObject.SetActive(true);
                this.status = this.ShowingRegister;
            }
            else
            {
                this.login.gameObject.SetActive(true);
                this.status = this.ShowingLogIn;
            }
        }
    }

    /// <summary>
    /// Callback from Connection.Register. The string "404" marks a connection failure; anything
    /// else is parsed as JSON.
    /// </summary>
    private void OnRegister(string res)
    {
        if (res == "404")
        {
            this.topText.text = "Connection Failure";
            this.btmText.text = "No Internet Connection";
            this.backBtn.gameObject.SetActive(true);
            this.connecting.SetActive(true);
            this.status = this.ShowingNotif;
        }
        else
        {
            try
            {
                // A reply that is not a JSON object leaves dictionary null, and a missing key
                // throws; both cases end in the catch below.
                Dictionary<string, object> dictionary = json.Deserialize(res) as Dictionary<string, object>;
                if (RuntimeServices.EqualityOperator(dictionary["status"], "100"))
                {
                    this.topText.text = "Registration Complete";
                    this.btmText.text = string.Empty;
                    this.connecting.SetActive(true);
                    this.backBtn.gameObject.SetActive(true);
                    this.register.gameObject.SetActive(false);
                    this.login.gameObject.SetActive(false);
                    // status is still ShowingNotif from when the request was sent, and
                    // isRegistering is now false, so the back button leads to the login panel.
                    this.isRegistering = false;
                }
                else
                {
                    this.topText.text = "Registration Failed";
                    // The server's message is converted to a string if it is not one already.
                    object obj = dictionary["message"];
                    if (!(obj is string))
                    {
                        obj = RuntimeServices.Coerce(obj, typeof(string));
                    }
                    this.btmText.text = (string)obj;
                    this.backBtn.gameObject.SetActive(true);
                    this.connecting.SetActive(true);
                    this.status = this.ShowingNotif;
                }
            }
            catch (Exception ex)
            {
                // Any parse or lookup failure shows a generic error with a back button.
                print(ex.Message);
                this.topText.text = "Something is wrong";
                this.btmText.text = "Please try again later";
                this.backBtn.gameObject.SetActive(true);
                this.connecting.SetActive(true);
                this.status = this.ShowingNotif;
            }
        }
    }

    /// <summary>
    /// Callback from Connection.LogIn. The connecting box is already visible here because both
    /// login paths turn it on before sending.
    /// </summary>
    private void OnLogin(string res)
    {
        if (res == "404")
        {
            this.topText.text = "Connection Failure";
            this.btmText.text = "No Internet Connection";
            this.backBtn.gameObject.SetActive(true);
            this.status = this.ShowingNotif;
        }
        else
        {
            try
            {
                Dictionary<string, object> dictionary = json.Deserialize(res) as Dictionary<string, object>;
                print(res);
                print(dictionary);
                // A status of "100" means success; anything else is shown as a wrong username or
                // password.
                if (RuntimeServices.EqualityOperator(dictionary["status"], "100"))
                {
                    Connection.isGuest = false;
                    this.topText.text = "Log In Success";
                    this.btmText.text = "Starting game";
                    // The user id is converted to a string and stored in Connection.userID before
                    // the profile request.
                    object obj = dictionary["user_id"];
                    if (!(obj is string))
                    {
                        obj = RuntimeServices.Coerce(obj, typeof(string));
                    }
                    Connection.userID = (string)obj;
                    // status stays null, so no input is handled while the profile and progress
                    // load.
                    base.StartCoroutine(Connection.GetProfile(Connection.userID, this.OnGetProfile));
                }
                else
                {
                    this.topText.text = "Wrong Username";
                    this.btmText.text = "or Password";
                    this.backBtn.gameObject.SetActive(true);
                    this.status = this.ShowingNotif;
                }
            }
            catch (Exception ex)
            {
                print(ex.Message);
                this.topText.text = "Something is wrong";
                this.btmText.text = "Please try again later";
                this.backBtn.gameObject.SetActive(true);
                this.status = this.ShowingNotif;
            }
        }
    }

    public virtual void OnGetProfile(string res)
    {
        print(res);
        // Loads the Shop scene only after progress has finished loading.
        base.StartCoroutine(Connection.LoadProgress(() => Application.LoadLevel("Shop")));
    }

    /// <summary>
    /// Escape quits the application on any screen. Otherwise the current screen handler runs, if
    /// one is set.
    /// </summary>
    public virtual void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
        if (this.status != null)
        {
            this.status();
        }
    }
}
