/*
 * Counts a TextMesh number up from 10–15% of a random maximum, one step per repeating invoke, and
 * stops once the count passes that maximum. Start waits one frame before it reads PlayerData.
 * OnEnable restarts the count each time the object is enabled.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
[AddComponentMenu("Misc/Casualty Counter")]
public class CasualtyCtr : MonoBehaviour {
	TextMesh tm;
	int maxCasualty = 0;
	int casualty = 0;
	
	void OnEnable ()
	{
		casualty = (int)(maxCasualty * UnityEngine.Random.Range(0.1f, 0.15f));
		CancelInvoke("AddCasualty");
		InvokeRepeating("AddCasualty", 0, UnityEngine.Random.Range(0.2f, 0.6f));
	}
	
	IEnumerator Start () {
		tm = gameObject.GetComponent(typeof(TextMesh)) as TextMesh;
		yield return null;
		maxCasualty = (int)(PlayerData.level * 100 * UnityEngine.Random.Range(8, 10) - PlayerData.totalSurvivorSaved * UnityEngine.Random.value * 10);
		// The integer overload excludes its upper bound, so this sets exactly 500.
		if (maxCasualty < 500) maxCasualty = 500 * UnityEngine.Random.Range(1, 2);
		casualty = (int)(maxCasualty * UnityEngine.Random.Range(0.1f, 0.15f));
		InvokeRepeating("AddCasualty", 0, UnityEngine.Random.Range(0.1f, 0.25f));
	}
	
	void AddCasualty()
	{
		if (tm) tm.text = casualty.ToString();
		casualty++;
		if (casualty > maxCasualty) CancelInvoke("AddCasualty");
	}
}
