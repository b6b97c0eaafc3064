/*
 * Keeps the attached camera orthographic and, while uniform is set, sets its size to half the
 * screen height in Awake and again every LateUpdate, so a resize is followed. It also sets two
 * static factors by exact screen width.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[Serializable]
[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
public class CameraScript : MonoBehaviour 
{
    [SerializeField] 
    bool uniform = true;
	[SerializeField]
	bool autoSetUniform = true;

	[NonSerialized]
	public static float KX;
	[NonSerialized]
	public static float KY;

	public virtual void Awake() 
	{
		// Default pair, kept when the width matches none of the cases below.
		KX = 0.625f;
		KY = 0.521f;

		if (Screen.width == 1024) 
		{
			KX = 0.5f;
			KY = 0.5f;
		}
		else if (Screen.width == 1136) 
		{
			KX = 0.555f;
			KY = 0.417f;
		}
		else if (Screen.width == 960) 
		{
			KX = 0.469f;
			KY = 0.417f;
		}
		else if (Screen.width == 480) {
			KX = 0.234f;
			KY = 0.208f;
		}
		else if (Screen.width == 1280) {
			KX = 0.625f;
			KY = 0.521f;
		}

		GetComponent<Camera> ().orthographic = true; //на всяк случай убедимся что орто
		if(uniform) SetUniform();
	}

    public virtual void LateUpdate() 
	{
        if (autoSetUniform && uniform) SetUniform();
    }

    public virtual void SetUniform() 
	{
        // Integer division happens before the float conversion, so a 769-pixel height gives 384.
        float desiredSize = Screen.height / 2;
        if (desiredSize != GetComponent<Camera>().orthographicSize) GetComponent<Camera>().orthographicSize = desiredSize;
    }
}
