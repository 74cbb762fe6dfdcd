/*
 * Sizes and centres a GUITexture once at start, then each frame plays its audio clip when the left
 * button is released over it. While the button is held over it, the texture swaps to altImage.
 * Start saves the original texture so Update can restore it.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Misc/Button")]
public class Button : MonoBehaviour
{
	public float height = 64;
	public float width = 128;
	public Texture2D altImage;
	
	private Texture2D oriImage;
	
	void Start()
	{
		oriImage = (Texture2D)guiTexture.texture;
		Rect inset;
		Vector3 scale;
		// Positive sizes are scaled from an 800x480 reference, so a width of 128 on a
		// 1600-pixel-wide screen becomes 256 pixels.
		if (height > 0 && width > 0)
		{
			float newWidth = width * (Screen.width/800f);
			inset = guiTexture.pixelInset;
			inset.width = newWidth;
			guiTexture.pixelInset = inset;
			float newHeight = height * (Screen.height/480f);
			inset = guiTexture.pixelInset;
			inset.height = newHeight;
			guiTexture.pixelInset = inset;
		}
		else
		if (height != -123 || width != -123)
		{
			int newWidth = Mathf.RoundToInt(transform.localScale.x * Screen.width * ((Screen.height/480f)) / (Screen.width/800f));
			inset = guiTexture.pixelInset;
			inset.width = newWidth;
			guiTexture.pixelInset = inset;
			int newHeight = Mathf.FloorToInt(transform.localScale.y * Screen.height);
			inset = guiTexture.pixelInset;
			inset.height = newHeight;
			guiTexture.pixelInset = inset;
		}
		else return;
		// The inset origin is moved back by half its size, so the texture is centred on the
		// transform position.
		float offsetX = - guiTexture.pixelInset.width * 0.5f;
		inset = guiTexture.pixelInset;
		inset.x = offsetX;
		guiTexture.pixelInset = inset;
		float offsetY = - guiTexture.pixelInset.height * 0.5f;
		inset = guiTexture.pixelInset;
		inset.y = offsetY;
		guiTexture.pixelInset = inset;
		// With x and y scale at zero, the pixel inset alone sets the on-screen size.
		scale = transform.localScale;
		scale.y = 0;
		transform.localScale = scale;
		scale = transform.localScale;
		scale.x = 0;
		transform.localScale = scale;
	}
	
	void Update()
	{
		if (Input.GetMouseButtonUp(0))
			if (guiTexture.HitTest(Input.mousePosition))
				if (audio)
				if (SettingData.sound)
				audio.PlayOneShot(audio.clip);
		// Without an alternate image, the press swap is skipped, but the click sound above still
		// plays.
		if (altImage == null) return;
		
		if (Input.GetMouseButton(0))
			if (guiTexture.HitTest(Input.mousePosition))
				guiTexture.texture = altImage;
			else guiTexture.texture = oriImage;
		else guiTexture.texture = oriImage;
	}
}
