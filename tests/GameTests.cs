using System;
using System.Linq;
using UnityEngine;
using Xunit;

// One class, so that no two tests share the engine's static state at once.
public class GameTests {
	static GameController Load () {
		GameController game = Scene.Load();
		Frames(1);
		return game;
	}

	static void Frames (int count) {
		for(int i = 0; i < count; i++){
			Engine.Frame(1 / 60f);
		}
	}

	[Fact]
	public void PlayFadesToTheWaitScreen () {
		GameController game = Load();
		Assert.Equal(GameStates.START, game.currentState);
		Assert.True(game.panelStart.activeSelf);
		game.Button_Play();
		Frames(95);
		Assert.True(game.panelWait.activeSelf && game.player.activeSelf && game.numberScore.enabled);
		Assert.False(game.panelBlackFade.activeSelf);
		Assert.Single(new[]{ game.backgroundDay, game.backgroundNight }, o => o.activeSelf);
		GameObject[] birds = { game.redBird, game.yellowBird, game.blueBird };
		Assert.Same(birds.Single(o => o.activeSelf), game.birdSelected);
	}
}
