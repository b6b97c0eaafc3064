/*
 * Public actions for menu controls: switching audio mixer snapshots, resuming game time, and
 * saving the level number to PlayerPrefs.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

[Serializable]
public class scriptsForMenu : MonoBehaviour 
{
	public AudioMixerSnapshot SoundOn;
	public AudioMixerSnapshot SoundOff;

	/// <summary>
	/// A transition time of 0 switches snapshots immediately.
	/// </summary>
	public virtual void SoundUnmute() { SoundOn.TransitionTo(0);	}
	public virtual void SoundMute() { SoundOff.TransitionTo(0); }

	public virtual void timeStart() {	Time.timeScale = 1f;}
	public virtual void SavePrefs() {	PlayerPrefs.Save ();}
	public virtual void SetLevelNumber(int number)
	{
		PlayerPrefs.SetInt("LevelNumber", number);
		PlayerPrefs.Save ();//чтобы сохранились данные для пользователя модели
	}
}
