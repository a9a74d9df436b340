// The start: builds the scenes as their scene files would, and runs frames from typed commands.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.iOS;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Scenes
{
	/// <summary>Registers the scenes and sets a tall phone's screen and 1/60 s frames.</summary>
	public static void Register()
	{
		// Each scene is a builder delegate; SceneManager.LoadScene runs it after a Single load has
		// destroyed every object, so a reload rebuilds the scene from scratch.
		SceneManager.scenes["Main"] = BuildMain;
		SceneManager.scenes["Result"] = BuildResult;
		SceneManager.scenes["Jumper"] = BuildJumper;
		// The tests expect Main's camera to end at orthographicSize 6 on this 1125×2436 screen,
		// and at the default 5 on 1080×1920.
		Screen.width = 1125;
		Screen.height = 2436;
		// A fixed step: Engine.Frame adds it to Time.time, so 60 frames are one second and "wait
		// 18000" plays 300 s.
		Time.deltaTime = 1 / 60f;
	}

	/// <summary>
	/// The GameObject constructor registers the object with the engine, but Awake runs only in
	/// Engine.Wake after the scene builder returns, so fields assigned after Add are set before
	/// Awake.
	/// </summary>
	static T Add<T>(Vector3 position = default, string tag = "Untagged") where T : Component, new()
	{
		var gameObject = new GameObject { tag = tag };
		gameObject.transform.position = position;
		return gameObject.AddComponent<T>();
	}

	/// <summary>
	/// An inactive prefab is skipped by FindObjectsOfType, so it never updates and its collider is
	/// never hit; an Instantiate copy starts active.
	/// </summary>
	static GameObject Prefab<T>(string tag = "Untagged") where T : Component, new()
	{
		var prefab = Add<T>(default, tag).gameObject;
		prefab.SetActive(false);
		return prefab;
	}

	static Text AddText(string text)
	{
		var label = Add<Text>();
		label.text = text;
		return label;
	}

	static void BuildMain()
	{
		var camera = Add<Camera>(new Vector3(0, 0, -10), "MainCamera").gameObject.AddComponent<CameraController>();
		camera.followDuration = 0.5f;
		camera.followOffsetY = 3;

		var ui = Add<UIController>();
		ui.scoreText = AddText("0");
		ui.highScoreText = AddText("high score\n0");

		var game = Add<GameController>();
		game.scoreText = ui.scoreText;
		game.tapToTackleText = AddText("tap to tackle");
		game.titleCanvas = Add<Canvas>();

		var block = Prefab<BoxCollider2D>("Block");
		block.GetComponent<BoxCollider2D>().size = new Vector2(1.2f, 0.5f);
		block.AddComponent<BlockController>().crashEffect = Prefab<ParticleSystem>();
		var generator = Add<BlockGenerator>();
		generator.ui = ui;
		generator.block = block;
		generator.offsetPos = new Vector2(1, 0);
		generator.intervalY = 2.5f;
		generator.beforeGenerateBlockSetNum = 5;
		// Weights for none, right, left and both; the opening row gives both after the first set.
		int[][] rows = { new[] { 1, 0, 0, 3 }, new[] { 1, 2, 2, 3 }, new[] { 2, 3, 3, 2 }, new[] { 2, 4, 4, 1 } };
		generator.lotsParams = new BlockGenerator.LotsParams {
			changeProbabilityScore = 3,
			firstProbabilityTopIndex = 2,
			topUpIndexInterval = 1,
			generateProbabilityData = rows.Select(row => new BlockGenerator.GenerateProbabilityData { probability = row }).ToArray(),
		};

		var player = Add<PlayerController>(new Vector3(0, -3, 0));
		player.crashEffect = Prefab<ParticleSystem>();
		player.ui = ui;
		player.circleCastParams = new PlayerController.CircleCastParams { radius = 0.3f, checkCollisionNumPerFrame = 4 };
		player.moveSpeed = 12;
		player.rotSpeed = 180;
		player.boundFirstVelocity = new Vector2(3, 6);
		player.boundAccelerationX = 6;

		// Walls at x = ±3 and 0.4 wide, so their inner faces are at ±2.8; the 100000 height covers
		// any height the player reaches.
		foreach (var x in new[] { -3f, 3f })
			Add<BoxCollider2D>(new Vector3(x, 0, 0), "Wall").size = new Vector2(0.4f, 100000);
	}

	/// <summary>
	/// Only a Single load destroys the existing objects, so an Additive load builds this next to
	/// Main's objects.
	/// </summary>
	static void BuildResult()
	{
		Add<ResultSceneController>().scoreText = AddText("0");
	}

	/// <summary>A ground on layer 0 and, standing on it, a body with JumperMan.</summary>
	static void BuildJumper()
	{
		// The ground is centred at the origin on the default layer 0, so its top face is at y 0.5.
		Add<BoxCollider>().size = new Vector3(20, 1, 20);
		var body = Add<Rigidbody>(new Vector3(0, 1, 0));
		body.gameObject.AddComponent<BoxCollider>();
		body.gameObject.AddComponent<JumperMan>();
	}

	/// <summary>What the screen and the stand-ins show.</summary>
	public static string Describe()
	{
		// Only enabled labels are listed, with newlines flattened so that each report stays on one
		// output line.
		var shown = Object.FindObjectsOfType<Text>().Where(text => text.enabled).Select(text => text.text.Replace('\n', ' '));
		// This is null once a crash has destroyed the player, and the player part is then left
		// out.
		var player = Object.FindObjectsOfType<PlayerController>().FirstOrDefault()?.transform;
		var camera = Camera.main;
		// This indexes the first live BlockGenerator, so it suits Main only; each child of the
		// generator is a set, whose own children are its blocks.
		var sets = Object.FindObjectsOfType<BlockGenerator>()[0].transform;
		return string.Join(" | ", shown)
			+ $" | blocks a set {string.Join(" ", Enumerable.Range(0, sets.childCount).Select(i => sets.GetChild(i).childCount))}"
			+ (player == null ? "" : $" | player ({player.position.x:0.00}, {player.position.y:0.00}) {player.eulerAngles.z:0}°")
			+ $" | camera y {camera.transform.position.y:0.00} size {camera.orthographicSize}"
			+ $" | banner {(AdBanner.shown ? "shown" : "hidden")} | reviews {Device.reviewRequests}"
			+ $" | leaderboard [{string.Join(", ", Social.reportedScores)}]";
	}

	static void Main(string[] args)
	{
		bool jumper = args.FirstOrDefault() == "jumper";
		Register();
		// Called outside a frame, the load and its Awake calls happen at once.
		SceneManager.LoadScene(jumper ? "Jumper" : "Main");
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			int frames = 1;
			switch (words.FirstOrDefault())
			{
				// If the count doesn't parse, the guard fails and the line falls to default as
				// unknown; "wait 0" runs no frame but still prints.
				case "wait" when words.Length == 2 && int.TryParse(words[1], out frames):
					break;
				// The when guards tie each command to its scene, so a command for the other scene
				// is reported unknown.
				case "tap" when !jumper:
					Input.tap = true;
					break;
				case "perfect" when !jumper:
					Object.FindObjectsOfType<BlockGenerator>()[0].ToggleIsPerfectBlockGenerate();
					// The toggle takes effect at once; no frame runs, but the state is still
					// printed.
					frames = 0;
					break;
				case "left" when jumper:
				case "right" when jumper:
					// Frame clears Input at its end, so a command's input lasts only its first
					// frame.
					Input.horizontal = words[0] == "left" ? -1 : 1;
					break;
				case "jump" when jumper:
					Input.space = true;
					break;
				default:
					Console.WriteLine("unknown command: " + line);
					continue;
			}
			for (int i = 0; i < frames; i++)
				Engine.Frame();
			var velocity = jumper ? Object.FindObjectsOfType<Rigidbody>()[0].velocity : default;
			Console.WriteLine(jumper ? $"velocity ({velocity.x:0.00}, {velocity.y:0.00}, {velocity.z:0.00})" : Describe());
		}
	}
}
