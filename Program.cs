// The start: does the engine's part and no more. It builds the scene that Unity would load, runs
// frames, and takes typed commands that stand for button presses and device events (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public static class Program
{
	// Labels that stand under the widget they belong to.
	static Dictionary<string, string> labelParents = new Dictionary<string, string> {
		{ "labDailyAdd", "dailyGo" }, { "labStartVideo", "startVideoGo" }, { "labGameVideo", "gameVideoGo" }, { "labCostTim", "timeGo" },
	};

	public static void Main(string[] args)
	{
		if (args.Length > 0) {
			Application.platform = Enum.Parse<RuntimePlatform>(args[0]);
		}
		LoadScene();
		PrintScreen();

		string line;
		while ((line = Console.ReadLine()) != null) {
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				continue;
			}
			string arg = words.Length > 2 ? words[2] : null;
			GameObject go = GameObject.Find(words[0]);
			if (words[0] == "wait" && words.Length > 1) {
				Engine.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
			}
			else if (words[0] == "back") {
				Engine.Run(Engine.step, KeyCode.Escape);
			}
			else if (words[0] == "ad" && words.Length > 1) {
				UIManager.selfInstance.VAinstance.OnCallBack(int.Parse(words[1]), arg ?? "");
			}
			else if (words[0] == "native" && words.Length > 1) {
				UIManager.selfInstance.VNinstance.OnCallBack(int.Parse(words[1]), arg ?? "");
			}
			else if (words[0] == "network" && words.Length > 1) {
				Application.internetReachability = words[1] == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
			}
			else if (go == null || words.Length < 2) {
				Console.WriteLine("unknown: " + line);
				continue;
			}
			else if (words[1] == "SetActive") {
				go.SetActive(arg == "true");
			}
			else {
				go.SendMessage(words[1], arg);
			}
			PrintScreen();
		}
	}

	// The scene: the managers, the game, then the panels under the canvas, all but the game panel hidden.
	public static void LoadScene()
	{
		Engine.Load();
		UIManager ui = new GameObject("UIManager").AddComponent<UIManager>();
		GameSingle game = new GameObject("Game").AddComponent<GameSingle>();
		game.touchBase = Child("TouchBase", game.gameObject).AddComponent<TouchBase>();
		game.topWidget = Child("TopWidget", game.gameObject).AddComponent<TopWidget>();
		ui.VAinstance = new GameObject("VectorAdsInstance").AddComponent<VectorAdsInstance>();
		ui.VNinstance = new GameObject("VectorNativeInstance").AddComponent<VectorNativeInstance>();
		ui.kbl = new GameObject("KeyBackListener").AddComponent<KeyBackListener>();
		AudioSystem audio = new GameObject("AudioSystem").AddComponent<AudioSystem>();
		audio.audioSource = audio.gameObject.AddComponent<AudioSource>();
		audio.clips = new[] { new AudioClip { name = "btn" } };

		GameObject canvas = new GameObject("Canvas");
		ui.gamePanel = Panel<GamePanel>("GamePanel", canvas);
		ui.pausePanel = Panel<BasePanel>("PausePanel", canvas);
		ui.resumePanel = Panel<BasePanel>("ResumePanel", canvas);
		ui.passPanel = Panel<PassPanel>("PassPanel", canvas);
		ui.settingPanel = Panel<BasePanel>("SettingPanel", canvas);
		ui.skinsPanel = Panel<BasePanel>("SkinsPanel", canvas);
		ui.historyPanel = Panel<HistoryPanel>("HistoryPanel", canvas);
		ui.historyPanel.items = Enumerable.Range(1, 5).Select(i => Fill(Child("HistoryItem" + i, ui.historyPanel.gameObject).AddComponent<HistoryItem>())).ToArray();
		ui.howToPlayPanel = Panel<BasePanel>("HowToPlayPanel", canvas);
		ui.cheatPanel = Panel<BasePanel>("CheatPanel", canvas);

		ui.gamePanel.gameObject.SetActive(true);
		Engine.Run(Engine.step);
	}

	static GameObject Child(string name, GameObject parent)
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent.transform);
		return go;
	}

	static T Panel<T>(string name, GameObject canvas) where T : MonoBehaviour
	{
		GameObject go = Child(name, canvas);
		go.SetActive(false);
		return Fill(go.AddComponent<T>());
	}

	// Fills the fields as the scene would: an object for each widget and label, the logos with an image.
	static T Fill<T>(T mb) where T : MonoBehaviour
	{
		foreach (FieldInfo field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)) {
			GameObject parent = labelParents.TryGetValue(field.Name, out string widget) ? (GameObject)typeof(T).GetField(widget).GetValue(mb) : mb.gameObject;
			if (field.FieldType == typeof(Sprite)) {
				field.SetValue(mb, new Sprite { name = field.Name });
			}
			else if (field.FieldType == typeof(GameObject)) {
				GameObject go = Child(field.Name, parent);
				if (field.Name.StartsWith("logo")) {
					go.AddComponent<Image>();
				}
				field.SetValue(mb, go);
			}
			else if (field.FieldType == typeof(GameObject[])) {
				field.SetValue(mb, Enumerable.Range(0, 3).Select(i => Child(field.Name + i, parent)).ToArray());
			}
			else if (field.FieldType.IsSubclassOf(typeof(Component))) {
				field.SetValue(mb, Child(field.Name, parent).AddComponent(field.FieldType));
			}
		}
		return mb;
	}

	// Every object shown, indented under its parent, with its text or its sprite's name.
	static void PrintScreen()
	{
		GameSingle game = (GameSingle)Game.main;
		Console.WriteLine("---- board: " + game.status + ", " + game.controlBalls + " balls, timeScale " + Time.timeScale);
		PrintObject(GameObject.Find("Canvas"), 0);
	}

	static void PrintObject(GameObject go, int depth)
	{
		if (!go.activeSelf) {
			return;
		}
		string text = go.GetComponent<Text>()?.text ?? go.GetComponent<TextMeshProUGUI>()?.text ?? go.GetComponent<Image>()?.sprite?.name;
		Console.WriteLine(new string(' ', depth * 2) + go.name + (string.IsNullOrEmpty(text) ? "" : ": " + text));
		foreach (Transform child in go.transform.children) {
			PrintObject(child.gameObject, depth + 1);
		}
	}
}
