using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using DoozyUI;


public class UIScript : MonoBehaviour
{

// Start is called before the first frame update
void Start()

	{	


	}

	// Update is called once per frame
	void Update()
	{
		
	}

	

	void ShowInputField()
	{
		UIManager.ShowUiElement ("c1024-newrecord","Cards");
	}

	

	/// <summary>
	/// Key soundState holds 1 for on, 0 for off.
	/// </summary>
	public void SoundOn()
	{
		
		PlayerPrefs.SetInt("soundState", 1);
		// Save writes preferences to disk now, so the choice survives an abrupt quit.
		PlayerPrefs.Save();
	}
	public void SoundOff()
	{
		
		PlayerPrefs.SetInt("soundState", 0);
		PlayerPrefs.Save();
	}
	public void PauseOnOff() {
		Time.timeScale = (Time.timeScale == 0) ? 1 : 0;
    }
}
