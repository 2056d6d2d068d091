/*
 * Drives one round of the game as a frame-by-frame state machine over GameStates. Button_Play
 * starts a black fade and switches to WAITGAME, and the round ends when ComputerScore is called.
 * Update then waits timeToRanking seconds in COMPUTESCORE, moves to GAMEOVER and calls SetGameOver
 * once. SetGameOver saves the best score, shows medals and runs the EndAudio coroutine. The fade
 * and hit-flash timers are plain fields, which Update and the button handlers share.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public enum GameStates{
	START,
	WAITGAME,
	INGAME,
	COMPUTESCORE,
	GAMEOVER
};

public class GameController : MonoBehaviour {
	public  GameObject backgroundDay;
	public  GameObject backgroundNight;
	public  bool canChoseBackground;
	public  int randomBackground;
	public  GameObject player;
	public  GameObject redBird;
	public  GameObject yellowBird;
	public  GameObject blueBird;
	public  GameObject birdSelected;
	public  int randomBird;
	public  Vector3 startPlayerPosition;
	public  Vector3 waitGamePlayerPosition;
	public  GameObject panelStart;
	public  GameObject panelWait;
	public  GameObject panelInGame;
	public  GameObject panelGameOver;
	public  GameObject panelHit;
	public  float timerHit;
	public  Text numberScore;
	public  Text finalScore;
	public  Text bestScore;
	public  Image imageNewBestScore;
	public  Image[] medals;
	public  int score;
	/// <summary>
	/// Seconds spent in COMPUTESCORE so far; it is set back to 0 when the game-over screen is
	/// shown.
	/// </summary>
	private float currentTimeToRanking;
	public  float timeToRanking = 1.0f;
	public  AudioSource audioSource;
	public  AudioClip audioClipPoint;
	public  AudioClip audioClipHit;
	public  AudioClip audioClipSwooshing;
	public  int hit;
	public  GameStates currentState;
	public  Image imageGameOver;
	public  GameObject panelScoreboard;
	public  Vector3 startPositionPanelScoreboard;
	public  GameObject panelButtons;
	public  Animation animationGameOver;
	public  AnimationClip animationClipGameOver;
	public  AnimationClip animationClipScoreboard;
	public  GameObject panelBlackFade;
	public  Image imageBlackFadeOut;
	public  float alphaBlackFadeOut;
	public  float factorBlackFadeOut = 0.01f;
	public  bool fadeoutBlack;
	public  Image imageGetReady;
	public  Image imageTutorial;
	public  float alphaWait;
	public  float factorWait = 0.01f;
	public  bool fadeoutWait;
	public  string webURL = "https://www.studio.example";
	public  string gameURL = "https://play.google.com/store/apps/details?id=com.example.mazegame&hl=pt_BR";

	// Use this for initialization
	void Start () {
		// The scoreboard's scene position is saved here, and ResetGame puts the panel back there
		// after the game-over animation has moved it.
		startPositionPanelScoreboard = panelScoreboard.transform.position;
		player.transform.position = startPlayerPosition;
		HideGameOver();
		panelInGame.SetActive(false);
		// fadeoutBlack is true, so Update does not raise this alpha and the first screen stays
		// unfaded.
		alphaBlackFadeOut = 0.1f;
		fadeoutBlack = true;
		birdSelected = yellowBird;

		alphaWait = 1.0f;
		fadeoutWait = false;
	}
	
	// Update is called once per frame
	void Update () {

		//Prevent Sleep Screen
		if(Application.platform == RuntimePlatform.IPhonePlayer ){
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		if(Input.GetKey(KeyCode.Escape)){
			Application.Quit();
		}

		numberScore.text = score.ToString();
		// Both picks are redrawn every frame but only applied when a fade ends with
		// canChoseBackground set. Range(0,3) yields 0 to 2, so night is chosen one time in three;
		// Range(0,4) yields 0 to 3.
		randomBackground = Random.Range(0,3);
		randomBird = Random.Range(0,4);

		timerHit += Time.deltaTime;
		// The hit flash stays visible for about 0.1 s after ComputerScore resets timerHit.
		if(timerHit > 0.1f){
			panelHit.SetActive(false);
		}

		if(fadeoutWait){
			alphaWait -= factorWait;
		}else{
			alphaWait += factorWait;
		}

		

		// Clamp the get-ready and tutorial alpha to the 0 to 1 range.
		if(alphaWait <= 0.0f){
			alphaWait = 0.0f;
		}else if(alphaWait >= 1.0f){
			alphaWait = 1.0f;
		}

		imageGetReady.color = new Color(1.0f, 1.0f, 1.0f, alphaWait);
		imageTutorial.color = new Color(1.0f, 1.0f, 1.0f, alphaWait);
		

		// While fading, alpha rises 0.01 per frame. Starting from 0.1, it reaches 1 after about 90
		// frames, so the speed depends on frame rate.
		if(!fadeoutBlack){
			alphaBlackFadeOut += factorBlackFadeOut;
		}

		// Alpha stays at 1 or above once the fade ends, so this block repeats every frame in
		// WAITGAME. The random picks happen only once, because RandomBackground clears
		// canChoseBackground.
		if(alphaBlackFadeOut >= 1.0f){
			if(currentState == GameStates.WAITGAME){
				if(canChoseBackground){
					RandomBackground();
					RandomBird();
				}

				fadeoutBlack = true;
				imageBlackFadeOut.enabled = false;
				panelBlackFade.SetActive(false);
				player.SetActive(true);
				numberScore.enabled = true;
				panelWait.SetActive(true);
			}
		}

		imageBlackFadeOut.color = new Color(0.0f, 0.0f, 0.0f, alphaBlackFadeOut);
		
		switch(currentState){
			case GameStates.START:{
				panelStart.SetActive(true);
				player.transform.position = startPlayerPosition;
				fadeoutWait = false;
			}break;

			case GameStates.WAITGAME:{
				panelStart.SetActive(false);
				panelInGame.SetActive(true);
			}break;

			case GameStates.INGAME:{
				numberScore.text = score.ToString();
			}break;

			case GameStates.COMPUTESCORE:{
				panelWait.SetActive(false);
				currentTimeToRanking += Time.deltaTime;

				// With the default of 1.0, the game-over screen appears about one second after the
				// hit. The state change means SetGameOver runs only once.
				if(currentTimeToRanking > timeToRanking){
					currentState = GameStates.GAMEOVER;
					currentTimeToRanking = 0;
					numberScore.enabled = false;
					numberScore.text = score.ToString();

					SetGameOver(score);
				}

			}break;
			

			case GameStates.GAMEOVER:
			{
				numberScore.enabled = false;
				fadeoutWait = false;
			}
			break;
		}
	}

	public GameStates GetCurrentState(){
		return currentState;
	}

	/// <summary>
	/// The hit guard plays the hit sound and flash once per round, even if this is called again.
	/// ResetGame sets hit back to 0.
	/// </summary>
	public void ComputerScore(){
		currentState = GameStates.COMPUTESCORE;
		if(hit == 0){
			audioSource.Stop();
			audioSource.PlayOneShot(audioClipHit);
			timerHit = 0;
			panelHit.SetActive(true);
			hit = 1;
		}
	}

	private void ResetGame(){
		// Only the zero alpha matters here; it makes the game-over title invisible until its
		// animation runs.
		Color colorTransparent = new Color(255f, 255f, 255f, 0f);

		panelScoreboard.transform.position = startPositionPanelScoreboard;
		panelButtons.SetActive(false);
		imageGameOver.color = colorTransparent;
		hit = 0;

		player.transform.position = waitGamePlayerPosition;
		player.GetComponent<Player>().RestartRotation();
		// Every Pipe found in the scene is deactivated, so none are left over from the last round.
		Pipe[] allPipes = (Pipe[])FindObjectsOfType(typeof(Pipe));

		for(int i = 0; i < allPipes.Length; i++){
			allPipes[i].gameObject.SetActive(false);
		}
	}

	public void SetGameOver(int scoreInGame){
		// PlayerPrefs.GetInt returns 0 when the key is missing, so the first positive score
		// becomes the best.
		if(scoreInGame > PlayerPrefs.GetInt("Score")){
			PlayerPrefs.SetInt("Score", scoreInGame);
			imageNewBestScore.enabled = true;
		}

		finalScore.text = scoreInGame.ToString();
		bestScore.text = PlayerPrefs.GetInt("Score").ToString();

		// Medals go by tens: for example, 25 enables medals[1]. Scores under 10 get none, and 40
		// or more needs a fourth entry in medals.
		if(scoreInGame >= 10 && scoreInGame <= 19){
			medals[0].enabled = true;
		}else if(scoreInGame >= 20 && scoreInGame <= 29){
			medals[1].enabled = true;
		}else if(scoreInGame >= 30 && scoreInGame <= 39){
			medals[2].enabled = true;
		}else if(scoreInGame >= 40){
			medals[3].enabled = true;
		}

		panelGameOver.SetActive(true);
		// The coroutine is started by its name, so renaming EndAudio would break this call.
		StartCoroutine("EndAudio");
	}

	/// <summary>
	/// This clears the medals and the new-best mark, so a later SetGameOver shows only the current
	/// result.
	/// </summary>
	public void HideGameOver(){
		panelGameOver.SetActive(false);
		imageNewBestScore .enabled = false;

		foreach(Image i in  medals){
			i.enabled = false;
		}
	}

	public void Button_Rate(){
		Application.OpenURL(gameURL);
	}

	public void Button_Play(){
		// The fade starts at 0.1 and rises in Update. The player and score stay hidden until it
		// ends in WAITGAME.
		panelBlackFade.SetActive(true);
		alphaBlackFadeOut = 0.1f;
		fadeoutBlack = false;
		imageBlackFadeOut.enabled = true;
		player.SetActive(false);

		panelWait.SetActive(false);
		numberScore.enabled = false;

		canChoseBackground = true;

		// The reset happens before the state change, so Update's WAITGAME fade logic sees a clean
		// scene.
		ResetGame();
		currentState = GameStates.WAITGAME;
		score = 0;
		HideGameOver();
	}

	public void Button_WebPage(){
		Application.OpenURL(webURL);
	}

	public void RandomBackground(){
		if(randomBackground == 0){
			backgroundDay.SetActive(false);
			backgroundNight.SetActive(true);
		}else{
			backgroundDay.SetActive(true);
			backgroundNight.SetActive(false);
		}

		canChoseBackground = false;
	}


	public void RandomBird(){
		// 0 is blue and 1 is red; both 2 and 3 fall back to yellow.
		if(randomBird == 0){
			yellowBird.SetActive(false);
			blueBird.SetActive(true);
			redBird.SetActive(false);
			birdSelected = blueBird;
		}else if(randomBird == 1){
			yellowBird.SetActive(false);
			blueBird.SetActive(false);
			redBird.SetActive(true);
			birdSelected = redBird;
		}else{
			yellowBird.SetActive(true);
			blueBird.SetActive(false);
			redBird.SetActive(false);
			birdSelected = yellowBird;
		}
	}

	public void AddScore(){
		score++;
		audioSource.PlayOneShot(audioClipPoint);
	}

	public void OriginalFlappyBird(){
		SceneManager.LoadScene("Flappy Bird");
	}


	public void RealFlappyBird(){
		SceneManager.LoadScene("Real Flappy Bird");
	}

	IEnumerator EndAudio()
	{
		// The buttons appear about 1.75 s after game over: the scoreboard starts after 0.75 s,
		// then one more second passes.
		animationGameOver.Play("GameOverAnimation");
		audioSource.PlayOneShot(audioClipSwooshing);
		yield return new WaitForSeconds(0.75f);
		animationGameOver.Play("Scoreboard");
		audioSource.PlayOneShot(audioClipSwooshing);

		yield return new WaitForSeconds(1.0f);
		panelButtons.SetActive(true);
		yield return null;
	}
}
