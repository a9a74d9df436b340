using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the example's scenes on the engine stand-in, each test with its own saved values.</summary>
public class GameTests
{
	/// <summary>
	/// xUnit creates a new instance for each test, so each test gets its own empty temp file for
	/// PlayerPrefs.
	/// </summary>
	readonly string prefs = Path.GetTempFileName();

	public GameTests()
	{
		Scenes.Register();
		Social.reportedScores.Clear();
		Launch();
	}

	/// <summary>Saved values are read back and Main loads, as on a new start.</summary>
	void Launch()
	{
		// Setting path drops the cached values, so the next read loads them from this file.
		PlayerPrefs.path = prefs;
		SceneManager.LoadScene("Main");
	}

	static T Find<T>() => Object.FindObjectsOfType<T>().FirstOrDefault();

	static void Frames(int count)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame();
	}

	static void Tap()
	{
		// Frame clears Input at its end, so the tap counts for exactly this one frame.
		Input.tap = true;
		Engine.Frame();
	}

	/// <summary>A tap at 18° hits the first set's left block 14 frames later; the bounce then hits a block.</summary>
	static void ScoreOneAndCrash()
	{
		Frames(5);
		Tap();
		Frames(120);
	}

	static BlockGenerator.GenerateProbabilityData[] Row(params int[] weights) =>
		new[] { new BlockGenerator.GenerateProbabilityData { probability = weights } };

	static BlockGenerator.LotsParams Lots(params int[] weights)
	{
		var lots = new BlockGenerator.LotsParams { changeProbabilityScore = 3, generateProbabilityData = Row(weights) };
		lots.InitializeProbabilityDict();
		return lots;
	}

	[Fact]
	public void DrawsSkipZeroWeightsAndNeverGiveRowZeroTwiceInARow()
	{
		// Index 2 has weight 0 and is never drawn; index 0, at 5 in 7, shows up within 300 draws,
		// yet never twice running.
		var lots = Lots(5, 1, 0, 1);
		var draws = Enumerable.Range(0, 300).Select(i => lots.DrawLotsBlockDataIndex(false)).ToList();
		Assert.DoesNotContain(2, draws);
		Assert.Contains(0, draws);
		Assert.DoesNotContain(draws.Zip(draws.Skip(1)), pair => pair.First == 0 && pair.Second == 0);
	}

	[Fact]
	public void ThePerfectFlagForcesRowThreeAndCountsAsThePreviousDraw()
	{
		var lots = Lots(1000000, 0, 0, 1);
		// Index 0 is already shut out on the first draw, which leaves index 3 as the only weight;
		// after the forced 3, index 0 is allowed again and its 1000000 against 1 wins.
		Assert.Equal(3, lots.DrawLotsBlockDataIndex(false));
		Assert.Equal(3, lots.DrawLotsBlockDataIndex(true));
		Assert.Equal(0, lots.DrawLotsBlockDataIndex(false));
	}

	[Fact]
	public void TheTableChangesOnlyOnEachChangeProbabilityScoreThBlockScore()
	{
		var lots = Lots(0, 1, 0, 0);
		lots.generateProbabilityData = Row(0, 0, 1, 0);
		// The new row is taken up at 6, a multiple of changeProbabilityScore 3, but not at 4 or 5.
		lots.ChangeProbabilityDict(4);
		lots.ChangeProbabilityDict(5);
		Assert.Equal(1, lots.DrawLotsBlockDataIndex(false));
		lots.ChangeProbabilityDict(6);
		Assert.Equal(2, lots.DrawLotsBlockDataIndex(false));
	}

	[Fact]
	public void TheStartShowsTheBestFillsTheSetsAheadAndHidesTheBanner()
	{
		Assert.Equal("high score\n0", Find<UIController>().highScoreText.text);
		Assert.Equal(6, Camera.main.orthographicSize);
		AdBanner.Show();
		Engine.Frame();
		Assert.False(AdBanner.shown);
		var sets = Find<BlockGenerator>().transform;
		// Five sets are built ahead, as beforeGenerateBlockSetNum sets, and the first of them has
		// both blocks.
		Assert.Equal(5, sets.childCount);
		Assert.Equal(2, sets.GetChild(0).childCount);
		PlayerPrefs.SetInt("score", 7);
		PlayerPrefs.Save();
		Launch();
		Assert.Equal("high score\n7", Find<UIController>().highScoreText.text);
	}

	[Fact]
	public void A16By9ScreenKeepsTheDefaultView()
	{
		// Screen size is static; the next test's constructor sets the tall screen back through
		// Register.
		Screen.height = 1920;
		Screen.width = 1080;
		SceneManager.LoadScene("Main");
		Assert.Equal(5, Camera.main.orthographicSize);
	}

	[Fact]
	public void ATackleIntoABlockScoresFollowsItAndBouncesRight()
	{
		var ui = Find<UIController>();
		Frames(5);
		var firstSet = Find<BlockGenerator>().transform.GetChild(0);
		Tap();
		Frames(14);
		Assert.Equal(1, firstSet.childCount);
		Assert.Equal(-1, Find<ParticleSystem>().velocityOverLifetime.xMultiplier);
		float hitX = Find<PlayerController>().transform.position.x;
		Frames(10);
		Assert.True(Find<PlayerController>().transform.position.x > hitX);
		// The score label lags the hit: it still shows 0 ten frames on and shows 1 only after
		// twenty more.
		Assert.Equal("0", ui.scoreText.text);
		Frames(20);
		Assert.Equal("1", ui.scoreText.text);
		Assert.Equal(3, Camera.main.transform.position.y, 3);
	}

	[Fact]
	public void ATapWhileBouncingTacklesASecondBlockAndOnlySevenSetsStay()
	{
		var ui = Find<UIController>();
		Frames(5);
		Tap();
		Tap();
		Frames(13);
		Tap();
		var player = Find<PlayerController>().transform;
		var from = player.position;
		Engine.Frame();
		// The step taken in one frame points along the player's z angle, measured from straight
		// up.
		Assert.Equal(player.eulerAngles.z, Vector2.SignedAngle(Vector2.up, player.position - from), 3);
		Frames(24);
		Assert.Equal(2, ui.GetScore());
		Assert.Equal(7, Find<BlockGenerator>().transform.childCount);
		ui.SetScore(10);
		Engine.Frame();
		Assert.Equal(7, Find<BlockGenerator>().transform.childCount);
		// After the score is set to 10 there are still seven sets, and every block is at y ≥ 8 ×
		// 2.5 = 20.
		Assert.All(Object.FindObjectsOfType<BlockController>(), block => Assert.True(block.transform.position.y >= 8 * 2.5f));
	}

	[Fact]
	public void ATackleIntoAWallEndsTheRunAndLoadsTheResultOnTop()
	{
		// After 29 frames of turning, the tackle heads into a wall instead of a block.
		Frames(29);
		Tap();
		Frames(30);
		Assert.Null(Find<PlayerController>());
		Assert.Single(Object.FindObjectsOfType<ParticleSystem>());
		var game = Find<GameController>();
		Assert.False(game.scoreText.enabled || game.tapToTackleText.enabled);
		Assert.Same(Camera.main.transform, game.titleCanvas.transform.parent);
		Assert.Equal("0", Find<ResultSceneController>().scoreText.text);
		Assert.True(AdBanner.shown);
	}

	[Fact]
	public void ATapOnTheResultLoadsMainAfreshWithTheNewBest()
	{
		ScoreOneAndCrash();
		Assert.Equal("1", Find<ResultSceneController>().scoreText.text);
		Tap();
		Frames(10);
		Assert.Null(Find<ResultSceneController>());
		Assert.Equal(30, Find<PlayerController>().transform.eulerAngles.z, 3);
		Assert.Equal("0|high score\n1|tap to tackle", string.Join("|", Object.FindObjectsOfType<Text>().Select(text => text.text)));
	}

	[Fact]
	public void ThePerfectToggleGivesEveryNewSetBothBlocksUntilToggledBack()
	{
		var generator = Find<BlockGenerator>();
		generator.ToggleIsPerfectBlockGenerate();
		Engine.Frame();
		Find<UIController>().SetScore(20);
		Engine.Frame();
		for (int i = 0; i < 7; i++)
			Assert.Equal(2, generator.transform.GetChild(i).childCount);
		generator.ToggleIsPerfectBlockGenerate();
		var draws = Enumerable.Range(0, 100).Select(i => generator.lotsParams.DrawLotsBlockDataIndex(generator.isPerfectBlockGenerate));
		Assert.Contains(draws, index => index != 3);
	}

	[Fact]
	public void OnlyANewBestIsSavedAndReportedAndItSurvivesARestart()
	{
		ScoreOneAndCrash();
		Assert.Contains("score=1", File.ReadAllLines(prefs));
		Tap();
		ScoreOneAndCrash();
		Assert.Equal(new long[] { 1 }, Social.reportedScores);
		Launch();
		Assert.Equal("high score\n1", Find<UIController>().highScoreText.text);
	}

	/// <summary>One launch of the start in folder, which keeps the saved values; gives its last line.</summary>
	static string Run(string folder, string commands)
	{
		var start = new ProcessStartInfo("dotnet", typeof(Scenes).Assembly.Location) { WorkingDirectory = folder, RedirectStandardInput = true, RedirectStandardOutput = true };
		using var process = Process.Start(start);
		process.StandardInput.Write(commands);
		process.StandardInput.Close();
		return process.StandardOutput.ReadToEnd().Trim().Split('\n').Last();
	}

	[Fact]
	public void TheReviewIsAskedAtANewBestPast300SecondsOfPlayCarriedAcrossARestart()
	{
		// Separate processes are needed because Common reads the saved reviewTime only in its
		// static constructor, once per process.
		var folder = Directory.CreateTempSubdirectory().FullName;
		// 300 s of spinning, then a tackle into the wall: the play time is saved, but no best is made.
		Assert.EndsWith("reviews 0 | leaderboard []", Run(folder, "wait 18000\nwait 29\ntap\nwait 60\n"));
		// The second launch carries on from the saved 300 s and makes a best of 1, so one review
		// is requested and one score is reported.
		Assert.EndsWith("reviews 1 | leaderboard [1]", Run(folder, "wait 5\ntap\nwait 120\n"));
	}

	[Fact]
	public void TheJumperIsPushedSidewaysAndJumpsOnlyFromTheGround()
	{
		var log = new StringWriter();
		Console.SetOut(log);
		SceneManager.LoadScene("Jumper");
		var body = Find<Rigidbody>();
		Input.horizontal = 1;
		Input.space = true;
		Engine.Frame();
		// One frame of Horizontal 1 adds 10/60 to x, and a jump from the ground sets the y
		// velocity to 10.
		Assert.Equal(10 / 60f, body.velocity.x, 5);
		Assert.Equal(10, body.velocity.y);
		body.velocity = default;
		// At y 3 the body's box bottom is at 2.5, clear of the ground's top at 0.5, so the jump
		// key does nothing.
		body.transform.position = new Vector3(0, 3, 0);
		Input.space = true;
		Engine.Frame();
		Assert.Equal(0, body.velocity.y);
		Assert.Equal("Jump" + Environment.NewLine, log.ToString());
	}
}
