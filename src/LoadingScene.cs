/*
 * Loads the scene named in PlayerData.nextScene as soon as this scene starts.
 */
using UnityEngine;
using System;

[Serializable]
public class LoadingScene : MonoBehaviour {
	void Start ()
	{
		LoadNextLevel();
	}
	
	void LoadNextLevel()
	{
		Application.LoadLevel(PlayerData.nextScene);
	}
}
