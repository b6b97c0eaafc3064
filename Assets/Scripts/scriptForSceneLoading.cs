/*
 * Creates the saved level number with 0 on first run, then loads the scene at build index 5
 * asynchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[Serializable]
public class scriptForSceneLoading : MonoBehaviour 
{
	public virtual void Awake()
	{
		if (PlayerPrefs.HasKey ("LevelNumber") == false)//на первый запуск
		{
			PlayerPrefs.SetInt ("LevelNumber", 0);
			PlayerPrefs.Save ();
		}
	}

	public virtual IEnumerator Start() 
	{
		AsyncOperation async = SceneManager.LoadSceneAsync (5);
		yield return async;
	}
}
