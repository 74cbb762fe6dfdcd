/*
 * Scales one axis at start so content laid out for the editing screen size keeps its aspect ratio.
 */
using UnityEngine;

[System.Serializable]
[AddComponentMenu("Misc/Fix Aspect Ratio")]
public class FixedAspectRatio : MonoBehaviour
{
	public float edittingScreenWidth = 480;
	public float edittingScreenHeight = 320;
	
	void Start ()
	{
		float ratio;
		Vector3 scale;
		// On a 1920x1080 screen the ratio is (1080/320)/(1920/480) = 0.84375, so x shrinks to
		// that.
		ratio = (Screen.height/edittingScreenHeight) / (Screen.width/edittingScreenWidth);
		if (ratio < 1)
		{
			scale = transform.localScale;
			scale.x = ratio;
			transform.localScale = scale;
		}
		else
		{
			scale = transform.localScale;
			scale.y = 1/ratio;
			transform.localScale = scale;
			scale = transform.localScale;
			scale.x = 1;
			transform.localScale = scale;
		}
		
		print(transform.localScale);
	}
}
