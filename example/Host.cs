// The example host: does Unity's part for the game's scripts on the stand-ins of stubs/. It creates
// the objects of each scene as Unity would load them, runs the frames, plays the FSM's part that the
// jobs need and turns typed lines into the player's clicks and button presses.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using DoozyUI;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host
{
	const float FrameTime = 1f / 30;
	static readonly List<Text> texts = new List<Text>();
	static readonly Dictionary<Text, string> textsSeen = new Dictionary<Text, string>();
	static StringBuilder output = new StringBuilder();
	static CardScript cards;
	static int sceneSeen, statesSeen, shownSeen;
	static AudioMixerSnapshot snapshotSeen;

	public static void Main(string[] args)
	{
		Console.Write(Boot(args.Length > 1 ? int.Parse(args[0]) : 1024, args.Length > 1 ? int.Parse(args[1]) : 768));
		string line;
		while ((line = Console.ReadLine()) != null)
			Console.Write(Do(line));
	}

	/// <summary>
	/// Starts the program on a screen of that size: scene 0 loads, and the frames run until the
	/// cards scene that it opens has started.
	/// </summary>
	public static string Boot(int width, int height)
	{
		Engine.Reset();
		UIManager.shown.Clear();
		AudioMixerSnapshot.active = null;
		texts.Clear();
		textsSeen.Clear();
		sceneSeen = shownSeen = 0;
		snapshotSeen = null;
		Screen.SetResolution(width, height, false);
		SceneManager.sceneBuilder = Build;
		Build(0);
		return Do("wait 0.1");
	}

	static void Build(int buildIndex)
	{
		if (buildIndex == 0)
			new GameObject("Loading").AddComponent<scriptForSceneLoading>();
		if (buildIndex != 5)
			return;
		GameObject mainCamera = new GameObject("Main Camera") { tag = "MainCamera" };
		mainCamera.transform.position = new Vector3(0, 0, -10);
		mainCamera.AddComponent<Camera>();
		mainCamera.AddComponent<CameraScript>();
		cards = new GameObject("Cards").AddComponent<CardScript>();
		// As the scene file does: each Text and InputField on its own object, named after its field.
		foreach (FieldInfo field in typeof(CardScript).GetFields())
			if (field.FieldType == typeof(Material))
				field.SetValue(cards, new Material { name = field.Name });
			else if (field.FieldType != typeof(PlayMakerFSM))
			{
				Component component = new GameObject(field.Name).AddComponent(field.FieldType);
				field.SetValue(cards, component);
				if (component is Text text)
					texts.Add(text);
			}
		cards.ScriptFSM = cards.gameObject.AddComponent<PlayMakerFSM>();
		statesSeen = 0;
		new GameObject("UI").AddComponent<UIScript>();
		scriptsForMenu menu = new GameObject("Menu").AddComponent<scriptsForMenu>();
		menu.SoundOn = new AudioMixerSnapshot { name = "SoundOn" };
		menu.SoundOff = new AudioMixerSnapshot { name = "SoundOff" };
	}

	/// <summary>
	/// Carries out one typed line and returns what a player would now see changed.
	/// </summary>
	public static string Do(string line)
	{
		output = new StringBuilder();
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		try
		{
			switch (words.Length == 0 ? string.Empty : words[0])
			{
				case "wait":
					for (double frames = Math.Round(double.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime); frames > 0; frames--)
						Step();
					break;
				case "click":
					Input.Press(float.Parse(words[1], CultureInfo.InvariantCulture), float.Parse(words[2], CultureInfo.InvariantCulture));
					Step();
					break;
				case "send":
					GameObject target = GameObject.Find(words[1]);
					if (target == null)
						output.AppendLine("no object named " + words[1]);
					else
						target.SendMessage(words[2], words.Length > 3 ? (object)int.Parse(words[3]) : null);
					break;
				case "type":
					(Screen.height <= 768 ? cards.namePlayerField : cards.namePlayerField2048).text = line.Trim().Substring(4).Trim();
					break;
				case "screen":
					Screen.SetResolution(int.Parse(words[1]), int.Parse(words[2]), false);
					Step();
					break;
				case "show":
					Show();
					break;
				default:
					output.AppendLine("unknown command: " + line);
					break;
			}
		}
		catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
		{
			output.AppendLine("cannot read: " + line);
		}
		Report();
		return output.ToString();
	}

	static void Step()
	{
		Engine.Frame(FrameTime);
		PlayFsm();
	}

	// The FSM's part that a job needs: entering RecordNew asks the UI for the name field.
	static void PlayFsm()
	{
		while (cards != null && statesSeen < cards.ScriptFSM.Fsm.states.Count)
		{
			string state = cards.ScriptFSM.Fsm.states[statesSeen++];
			output.AppendLine("FSM: " + state);
			if (state == "RecordNew")
				GameObject.Find("UI").SendMessage("ShowInputField");
		}
	}

	static void Report()
	{
		PlayFsm();
		if (SceneManager.GetActiveScene().buildIndex != sceneSeen)
			output.AppendLine("scene " + (sceneSeen = SceneManager.GetActiveScene().buildIndex) + " loaded");
		foreach (Text text in texts)
			if (text != null && text.text != (textsSeen.TryGetValue(text, out string seen) ? seen : string.Empty))
				output.AppendLine(text.name + " = " + (textsSeen[text] = text.text));
		while (shownSeen < UIManager.shown.Count)
			output.AppendLine("UI shown: " + UIManager.shown[shownSeen++]);
		if (AudioMixerSnapshot.active != snapshotSeen)
			output.AppendLine("mixer: " + (snapshotSeen = AudioMixerSnapshot.active).name);
	}

	// A card shows the sprite nearer the camera, which looks along +z: its back, or its face once
	// the card has turned.
	static void Show()
	{
		List<GameObject> board = new List<GameObject>(GameObject.FindGameObjectsWithTag("cards"));
		board.Sort((a, b) => a.transform.position.y != b.transform.position.y ? b.transform.position.y.CompareTo(a.transform.position.y) : a.transform.position.x.CompareTo(b.transform.position.x));
		foreach (GameObject card in board)
		{
			Transform face = card.transform.GetChild(0);
			Sprite sprite = (face.position.z < card.transform.position.z ? face.gameObject : card).GetComponent<SpriteRenderer>().sprite;
			Vector3 centre = Camera.main.WorldToScreenPoint(card.transform.position);
			output.AppendLine(Math.Round(centre.x) + " " + Math.Round(centre.y) + " " + (sprite == null ? "no sprite" : sprite.name));
		}
		output.AppendLine("camera size " + Camera.main.orthographicSize);
	}
}
