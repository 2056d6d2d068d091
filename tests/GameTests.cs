using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// One class, so that no two tests share the engine's static state at once.
public class GameTests {
	/// <summary>
	/// Scene.Load empties GameObject.all first, so objects from an earlier test are not stepped;
	/// the single frame then calls Start and the first Update.
	/// </summary>
	static GameController Load () {
		GameController game = Scene.Load();
		Frames(1);
		return game;
	}

	/// <summary>
	/// Each frame subtracts 1/60 from a pending WaitForSeconds, so 60 frames make one second of
	/// coroutine time; Frames(80) is about 1.33 s.
	/// </summary>
	static void Frames (int count) {
		for(int i = 0; i < count; i++){
			Engine.Frame(1 / 60f);
		}
	}

	// What the stand-in engine prints while the action runs.
	static string[] Output (Action action) {
		// The writer stays installed after the action, so later prints also go into it until
		// another Output call replaces it.
		StringWriter output = new StringWriter();
		Console.SetOut(output);
		action();
		// Each WriteLine ends in a newline, and RemoveEmptyEntries drops the empty piece after the
		// last one.
		return output.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries);
	}

	[Fact]
	public void TitleScreen () {
		GameController game = Load();
		Assert.Equal(GameStates.START, game.currentState);
		Assert.True(game.panelStart.activeSelf);
		Assert.False(game.panelInGame.activeSelf || game.panelGameOver.activeSelf);
		Assert.Equal(game.startPlayerPosition, game.player.transform.position);
		Assert.False(game.imageNewBestScore.enabled || game.medals.Any(m => m.enabled));
	}

	[Fact]
	public void PlayFadesToTheWaitScreenFromAFinishedGame () {
		GameController game = Load();
		game.ComputerScore();
		// Going by the hit test below, game over is reached about 67 frames after the hit and the
		// buttons about 50 frames later, so 200 frames finish the whole sequence.
		Frames(200);
		Vector3 start = game.panelScoreboard.transform.position;
		// These values are moved off their start so the asserts below show that Button_Play puts
		// them back.
		game.panelScoreboard.transform.position = new Vector3(0, 5, 0);
		game.player.transform.eulerAngles = new Vector3(0, 0, 30);
		game.score = 7;

		game.Button_Play();
		Assert.Equal(GameStates.WAITGAME, game.currentState);
		Assert.DoesNotContain(GameObject.all, o => o.name == "pipe" && o.activeSelf);
		Assert.False(game.panelButtons.activeSelf);
		Assert.Equal(game.waitGamePlayerPosition, game.player.transform.position);
		Assert.Equal(Vector3.zero, game.player.transform.eulerAngles);
		Assert.Equal(start, game.panelScoreboard.transform.position);
		Assert.Equal(0, game.score);

		// Nothing is picked or shown until the screen is fully black.
		Frames(80);
		// At 80 frames the background may be picked, but the player is still hidden; by 95 frames
		// the wait screen is up.
		Assert.True(game.canChoseBackground);
		Assert.False(game.player.activeSelf);
		Frames(15);
		Assert.True(game.panelWait.activeSelf && game.player.activeSelf && game.numberScore.enabled);
		Assert.False(game.panelBlackFade.activeSelf);
		Assert.Single(new[]{ game.backgroundDay, game.backgroundNight }, o => o.activeSelf);
		GameObject[] birds = { game.redBird, game.yellowBird, game.blueBird };
		Assert.Same(birds.Single(o => o.activeSelf), game.birdSelected);

		// Picked once per Play.
		foreach(GameObject bird in birds){
			bird.SetActive(false);
		}
		// Thirty more frames with every bird hidden show that no frame picks or shows a bird
		// again.
		Frames(30);
		Assert.DoesNotContain(birds, o => o.activeSelf);
	}

	[Fact]
	public void BackdropAndBirdRules () {
		GameController game = Load();
		for(int n = 0; n < 3; n++){
			game.randomBackground = n;
			game.RandomBackground();
			// Value 0 gives night and 1 or 2 give day.
			Assert.Equal(n == 0, game.backgroundNight.activeSelf);
			Assert.Equal(n != 0, game.backgroundDay.activeSelf);
		}
		GameObject[] birds = { game.blueBird, game.redBird, game.yellowBird };
		for(int n = 0; n < 4; n++){
			game.randomBird = n;
			game.RandomBird();
			// Value 0 gives blue, 1 red, and both 2 and 3 give yellow.
			Assert.Same(birds[Math.Min(n, 2)], game.birdSelected);
			Assert.Same(game.birdSelected, birds.Single(o => o.activeSelf));
		}
	}

	[Fact]
	public void AddScoreCountsAndPlaysThePoint () {
		GameController game = Load();
		Assert.Equal(new[]{ "sound: point", "sound: point" }, Output(() => { game.AddScore(); game.AddScore(); }));
		Assert.Equal(2, game.score);
		Frames(1);
		Assert.Equal("2", game.numberScore.text);
	}

	[Fact]
	public void TheHitFlashesOnceThenShowsTheScoreboard () {
		GameController game = Load();
		game.Button_Play();
		Frames(100);
		// The second call prints nothing, so the hit sound plays once.
		Assert.Equal(new[]{ "sound: hit" }, Output(() => { game.ComputerScore(); game.ComputerScore(); }));
		Assert.True(game.panelHit.activeSelf);
		// The flash lasts more than 5 frames and is gone by frame 7.
		Frames(5);
		Assert.True(game.panelHit.activeSelf);
		Assert.False(game.panelWait.activeSelf);
		Frames(2);
		Assert.False(game.panelHit.activeSelf);
		Assert.Empty(Output(game.ComputerScore));
		Assert.False(game.panelHit.activeSelf);

		// Seven plus 50 frames after the hit the state is still COMPUTESCORE, and by 67 frames it
		// is GAMEOVER.
		Frames(50);
		Assert.Equal(GameStates.COMPUTESCORE, game.currentState);
		Frames(10);
		Assert.Equal(GameStates.GAMEOVER, game.currentState);
		Assert.False(game.numberScore.enabled);
		Assert.True(game.panelGameOver.activeSelf);
	}

	[Fact]
	public void TheScoreboard () {
		GameController game = Load();
		// A stored best of 0 makes 12 a new best.
		PlayerPrefs.SetInt("Score", 0);
		Assert.Equal(new[]{ "animation: GameOverAnimation", "sound: swooshing" }, Output(() => game.SetGameOver(12)));
		Assert.Equal(new[]{ "animation: Scoreboard", "sound: swooshing" }, Output(() => Frames(46)));
		// The buttons appear between 96 and 116 frames after SetGameOver.
		Frames(50);
		Assert.False(game.panelButtons.activeSelf);
		Frames(20);
		Assert.True(game.panelButtons.activeSelf);
		Assert.Equal("12", game.finalScore.text);
		Assert.Equal("12", game.bestScore.text);
		Assert.True(game.imageNewBestScore.enabled && game.medals[0].enabled);

		game.HideGameOver();
		Assert.False(game.imageNewBestScore.enabled || game.medals[0].enabled);
		game.SetGameOver(11);
		Assert.Equal("12", game.bestScore.text);
		Assert.False(game.imageNewBestScore.enabled);

		// The medal bands at their edges; -1 is none.
		foreach((int score, int medal) in new[]{ (9, -1), (10, 0), (19, 0), (20, 1), (29, 1), (30, 2), (39, 2), (40, 3) }){
			game.HideGameOver();
			game.SetGameOver(score);
			Assert.Equal(Enumerable.Range(0, 4).Select(i => i == medal), game.medals.Select(m => m.enabled));
		}
	}

	[Fact]
	public void ButtonsAndKeys () {
		GameController game = Load();
		Assert.Equal(new[]{ "open: " + game.gameURL }, Output(game.Button_Rate));
		Assert.Equal(new[]{ "open: " + game.webURL }, Output(game.Button_WebPage));

		// The scene buttons are the public methods that load a scene.
		string[] scenes = typeof(GameController).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
			.Where(m => m.GetParameters().Length == 0)
			.Select(m => string.Join(",", Output(() => m.Invoke(game, null)).Where(l => l.StartsWith("scene: "))))
			.Where(scene => scene != "").ToArray();
		Assert.Equal(2, scenes.Distinct().Count(s => !s.Contains(',')));

		Assert.DoesNotContain("quit", Output(() => Frames(1)));
		Input.held.Add(KeyCode.Escape);
		// A frame with Escape held prints quit.
		Assert.Contains("quit", Output(() => Frames(1)));
		Input.held.Clear();

		Screen.sleepTimeout = 0;
		Application.platform = RuntimePlatform.IPhonePlayer;
		// One frame on IPhonePlayer sets the timeout to NeverSleep, which is -1.
		Frames(1);
		Application.platform = RuntimePlatform.LinuxPlayer;
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
	}

	[Fact]
	public void GetReadyFadesOutAndBack () {
		GameController game = Load();
		// The title screen clears fadeoutWait every frame; in game it stays as set.
		game.currentState = GameStates.INGAME;
		game.fadeoutWait = true;
		Frames(1);
		// One frame lowers alpha by 0.01, so 100 frames empty it and 120 leave a margin; the sum
		// of 2 below means both images are back at alpha 1.
		Assert.Equal(0.99, game.imageGetReady.color.a, 3);
		Frames(120);
		Assert.Equal(0, game.imageGetReady.color.a + game.imageTutorial.color.a);
		game.fadeoutWait = false;
		Frames(1);
		Assert.Equal(0.01, game.imageTutorial.color.a, 3);
		Frames(120);
		Assert.Equal(2, game.imageGetReady.color.a + game.imageTutorial.color.a);
	}
}
