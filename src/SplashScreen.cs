/*
 * Plays an intro sequence as a chain of stage handlers held in status. Each frame, Update calls
 * the current stage with deltaTime; the stage animates one element and, when it finishes, stores
 * the next stage. Start hides every element and makes the background black. The stages then slide
 * the black cover away, fade in the frame, brighten the background to white, grow and fade the
 * first logo, fade the second logo in and out, and flicker and collapse the title before loading
 * the "LogIn" scene. ctr is a timer shared by the stages and reset between them.
 */
using UnityEngine;
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using Boo.Lang;

[Serializable]
public class SplashScreen : MonoBehaviour
{
    public Transform logo;
    public GUITexture logoAl;
    public Transform black;
    public GUITexture grid;
    public GameObject splat;
    public GUITexture title;
    public Material backMat;
    public GUITexture frame;
    private Color32 backColor;
    private ICallable status;
    /// <summary>
    /// Shared stage timer; ShowLogo expects it at 0 on entry, which the constructor ensures.
    /// </summary>
    private float ctr;

    public SplashScreen()
    {
        ctr = 0;
    }

    public virtual void Start()
    {
        logo.localScale = Vector3.one * 0.25f;
        Color logoColor = ((GUITexture)logo.GetComponentInChildren(typeof(GUITexture))).color;
        logoColor.a = 0;
        ((GUITexture)logo.GetComponentInChildren(typeof(GUITexture))).color = logoColor;
        Color logoAlColor = logoAl.color;
        logoAlColor.a = 0;
        logoAl.color = logoAlColor;
        backColor.a = 255;
        Color frameColor = frame.color;
        frameColor.a = 0;
        frame.color = frameColor;
        Color titleColor = title.color;
        titleColor.a = 0;
        title.color = titleColor;
        splat.SetActive(false);
        backColor.r = backColor.b = backColor.g = 0;
        backMat.color = backColor;
        status = new CompilerGenerated.FloatCallable(ShowGrid);
    }

    /// <summary>
    /// The cover moves right one unit per second until x passes 3.
    /// </summary>
    private void ShowGrid(float dT)
    {
        Vector3 blackPosition = black.position;
        blackPosition.x = black.position.x + dT;
        black.position = blackPosition;
        if (black.position.x > 3)
            status = new CompilerGenerated.FloatCallable(ShowFrame);
    }

    private void ShowFrame(float dT)
    {
        Color frameColor = frame.color;
        frameColor.a = frame.color.a + dT;
        frame.color = frameColor;
        if (!(frame.color.a < 1)) {
            status = new CompilerGenerated.FloatCallable(ShowBack);
            splat.SetActive(true);
        }
    }

    /// <summary>
    /// The byte cast keeps r within 0–255, and the ramp ends once another step would reach 250.
    /// With dT = 0.02 the step is 50, so r goes 50, 100, 150, 200; at 200 the threshold is 200, so
    /// r is set to 255 and the next stage begins.
    /// </summary>
    private void ShowBack(float dT)
    {
        backColor.r = ((byte)(backColor.r + dT * 2500));
        if (!(backColor.r < 250 - dT * 2500)) {
            backColor.r = 255;
            status = new CompilerGenerated.FloatCallable(ShowLogo);
        }
        backColor.b = backColor.g = backColor.r;
        backMat.color = backColor;
    }

    /// <summary>
    /// Scale follows ctr, which rises 0.25 per second, so the logo grows from 0 to full size in
    /// about 4 s, overriding the 0.25 scale set in Start.
    /// </summary>
    private void ShowLogo(float dT)
    {
        logo.localScale = Vector3.one * Mathf.Clamp01(ctr);
        Color logoColor = ((GUITexture)logo.GetComponentInChildren(typeof(GUITexture))).color;
        logoColor.a = 1;
        ((GUITexture)logo.GetComponentInChildren(typeof(GUITexture))).color = logoColor;
        ctr += dT * 0.25f;
        MonoBehaviour.print(ctr);
        if (ctr > 1)
            status = new CompilerGenerated.FloatCallable(FadeLogo);
    }

    /// <summary>
    /// Alpha drops one unit per second. Once it reaches 0 it is clamped there and ctr is cleared
    /// for the hold timer in ShowLogo2.
    /// </summary>
    private void FadeLogo(float dT)
    {
        Color logoColor = ((GUITexture)logo.GetComponentInChildren(typeof(GUITexture))).color;
        logoColor.a = ((GUITexture)logo.GetComponentInChildren(typeof(GUITexture))).color.a - dT;
        ((GUITexture)logo.GetComponentInChildren(typeof(GUITexture))).color = logoColor;
        if (!(((GUITexture)logo.GetComponentInChildren(typeof(GUITexture))).color.a > 0)) {
            Color hiddenColor = ((GUITexture)logo.GetComponentInChildren(typeof(GUITexture))).color;
            hiddenColor.a = 0;
            ((GUITexture)logo.GetComponentInChildren(typeof(GUITexture))).color = hiddenColor;
            ctr = 0;
            status = new CompilerGenerated.FloatCallable(ShowLogo2);
        }
    }

    /// <summary>
    /// Fades in over about a second. ctr counts only after full opacity, so the logo is held for a
    /// little over 3 s.
    /// </summary>
    private void ShowLogo2(float dT)
    {
        Color logoAlColor = logoAl.color;
        logoAlColor.a = logoAl.color.a + dT;
        logoAl.color = logoAlColor;
        if (!(logoAl.color.a < 1)) {
            Color fullColor = logoAl.color;
            fullColor.a = 1;
            logoAl.color = fullColor;
            ctr += dT;
            if (ctr > 3)
                status = new CompilerGenerated.FloatCallable(FadeOut);
        }
    }

    /// <summary>
    /// The stage plays the AudioSource on this object and resets ctr for the title timing.
    /// </summary>
    private void FadeOut(float dT)
    {
        Color logoAlColor = logoAl.color;
        logoAlColor.a = logoAl.color.a - dT;
        logoAl.color = logoAlColor;
        if (!(logoAl.color.a > 0)) {
            ctr = 0;
            audio.Play();
            status = new CompilerGenerated.FloatCallable(ShowTitle);
        }
    }

    /// <summary>
    /// For the first 2 s the title shows when Random.value &lt; ctr * 0.5, so it flickers more
    /// often as time passes: about half the frames at ctr = 1. From 2 s to 3 s it keeps its last
    /// alpha. After that its height shrinks 2 units per second, and at 0 or below the login scene
    /// loads.
    /// </summary>
    private void ShowTitle(float dT)
    {
        ctr += dT;
        if (!(ctr < 2)) {
            if (ctr > 3) {
                Vector3 titleScale = title.transform.localScale;
                titleScale.y = title.transform.localScale.y - dT * 2;
                title.transform.localScale = titleScale;
                if (!(title.transform.localScale.y > 0)) {
                    Color hiddenColor = title.color;
                    hiddenColor.a = 0;
                    title.color = hiddenColor;
                    Application.LoadLevel("LogIn");
                }
            }
        }
        else  {
            Color titleColor = title.color;
            titleColor.a = UnityEngine.Random.value >= ctr * 0.5f ? 0 : 1;
            title.color = titleColor;
        }
    }

    public virtual void Update()
    {
        // Start always assigns a first stage, so status is set before the first call here.
        status.Call(new object[]{Time.deltaTime});
    }
}
