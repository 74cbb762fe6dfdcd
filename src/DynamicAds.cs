/*
 * Asks Connection for an ad image link as JSON, then downloads the image it names and puts it on
 * this renderer's material.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class DynamicAds : MonoBehaviour
{
	void Start()
	{
		StartCoroutine(Connection.GetAdsImageLink(OnGetLink));
	}
	
	void OnGetLink(string res)
	{
		try
		{
			Dictionary<string, object> dict = MiniJSON.Json.Deserialize(res) as Dictionary<string, object>;
			// Bad JSON or a missing key throws here; the error is only printed and the material
			// stays unchanged.
			StartCoroutine(Connection.GetAdsImage(dict["path"] + "/" + dict["image"], OnGetAds));
		}
		catch (Exception e)
		{
			print(e.Message);
		}
	}
	
	void OnGetAds(Texture tex)
	{
		renderer.material.mainTexture = tex;
	}
}
