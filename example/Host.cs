// The host's part, which Unity's player does for the game: loads GameScene, runs frames of 1/60 s
// and reads one command a line from standard input until it ends.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Host {
	const float FRAME = 1f / 60;

	public static void Main() {
		Start();
		string line;
		while ((line = Console.ReadLine()) != null) {
			Run(line);
		}
	}

	/// <summary>
	/// Registers GameScene and its assets, loads it and runs its first frame.
	/// </summary>
	public static void Start() {
		UnityEngine.Random.InitState(1);
		Engine.AddScene("GameScene", GameScene.Build);
		SceneManager.LoadScene("GameScene");
		Engine.Frame(FRAME);
	}

	/// <summary>
	/// tap, wait S, click NAME, type NAME TEXT or show.
	/// </summary>
	public static void Run(string command) {
		string[] words = command.Trim().Split(' ', 3);
		GameObject target = words.Length > 1 ? GameObject.Find(words[1]) : null;
		switch (words[0]) {
		case "tap":
			Engine.Tap();
			Engine.Frame(FRAME);
			break;
		case "wait":
			for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FRAME); i > 0; i--) {
				Engine.Frame(FRAME);
			}
			break;
		case "click" when target:
			target.GetComponent<Button>()?.onClick.Invoke();
			Toggle toggle = target.GetComponent<Toggle>();
			if (toggle) {
				toggle.isOn = !toggle.isOn;
			}
			break;
		case "type" when target && target.GetComponent<InputField>():
			target.GetComponent<InputField>().text = words.Length > 2 ? words[2] : "";
			break;
		case "show":
			Show();
			break;
		default:
			Console.WriteLine("? " + command);
			break;
		}
	}

	static void Show() {
		foreach (Text text in UnityEngine.Object.FindObjectsOfType<Text>()) {
			Console.WriteLine(text.name + ": " + text.text);
		}
		Player player = UnityEngine.Object.FindObjectOfType<Player>();
		if (!player) {
			Console.WriteLine("player: hidden");
			return;
		}
		Console.WriteLine("player: " + Position(player.transform));
		PipeSprite[] pipes = UnityEngine.Object.FindObjectsOfType<PipeSprite>();
		Array.Sort(pipes, (a, b) => a.transform.position.x.CompareTo(b.transform.position.x));
		foreach (PipeSprite pipe in pipes) {
			if (pipe.transform.position.x > player.transform.position.x) {
				Console.WriteLine(pipe.name + ": " + Position(pipe.transform));
			}
		}
	}

	static string Position(Transform transform) => string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", transform.position.x, transform.position.y);
}
