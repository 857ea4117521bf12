/*
 * Holds the state of a run. Score and elapsed time grow each frame while the GUI shows the Game
 * menu, and game speed ramps up after thirty seconds. Awake builds the death table before anything
 * can look it up, then starts the ad and social services. GameEnd records the death type,
 * schedules an advert, hands off to the GUI's game-over screen and submits the rounded score.
 * Reset zeroes the run and resets the scrolling scenery, the character and the ground.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Prime31;

public class GameController : MonoBehaviour
{
	public string game_name;
	public string game_link_iOS;
	public string game_link_android;
	public ParallaxScrolling parallax;
	public CharacterController character;
	public GroundSpawner ground;
	public GUIController gui_controller;


	[HideInInspector]
	public float score;
	public float time_since_start;
	public float scaled_ts;
	public Obstacle.DeathType last_death_type;
	public List<Death> deaths = new List<Death>();

	/// <summary>
	/// Linear search by type. A type with no match yields the first entry, which is Generic once
	/// SetupDeaths has run.
	/// </summary>
	public Death GetDeath(Obstacle.DeathType type){

		for(int i =0; i<deaths.Count; i ++){
			if(deaths[i].type == type){
				return(deaths[i]);
			}
		}

		return(deaths[0]);
	}

	private void SetupDeaths(){
		// Clearing first means running the setup again never duplicates entries.
		deaths.Clear();

		deaths.Add(new Death(Obstacle.DeathType.Generic, "generic", "http://www.studio-one.example/generic.jpg") );
		deaths.Add(new Death(Obstacle.DeathType.Protesters, "protesters", "http://www.studio-two.example/runner/iconprotest.png") );
		deaths.Add(new Death(Obstacle.DeathType.Dog, "eaten", "http://www.studio-two.example/runner/icondog.png") );
		deaths.Add(new Death(Obstacle.DeathType.Drowned, "drowned", "http://www.studio-two.example/runner/icondrown.png") );
		deaths.Add(new Death(Obstacle.DeathType.HitLampost, "lampost", "http://www.studio-two.example/runner/iconlamp.png") );
		deaths.Add(new Death(Obstacle.DeathType.Runover, "runover", "http://www.studio-two.example/runner/iconcar.png") );
		deaths.Add(new Death(Obstacle.DeathType.HitBarrier, "hit_sign", "http://www.studio-two.example/runner/iconbarrier.png") );
	}

	private void Awake ()
	{
		SetupDeaths();

		Chartboost.init ("YOUR_IOS_APP_ID", "YOUR_IOS_APP_SIGNATURE", "YOUR_ANDROID_APP_ID", "YOUR_ANDROID_APP_SIGNATURE", true);
		FacebookCombo.init();

		// add your key and secret right up front
	    TwitterCombo.init( "YOUR_TWITTER_CONSUMER_KEY", "YOUR_TWITTER_CONSUMER_SECRET" );

		Chartboost.cacheInterstitial("None");
		ShowAdvert();
		Application.targetFrameRate = 300;
	}

	public void Reset ()
	{
		parallax.Reset ();
		character.Reset ();
		ground.Reset ();
		score = 0.0f;
		time_since_start = 0.0f;
	}

	public bool InGame ()
	{
		if (gui_controller.current_menu == GUIController.Menu.Game)
						return true;
				return false;
	}

	public void ShowAdvert(float delay = 0.0f)
	{
		StartCoroutine (iShowAdvert (delay));
	}

	/// <summary>
	/// WaitForSeconds uses scaled time. At game end, BringInMenu has already reset the scale to 1,
	/// so a delay of 1 lasts one second.
	/// </summary>
	IEnumerator iShowAdvert (float delay)
	{
		// Allow the sound to play through
		yield return new WaitForSeconds (delay);
		Chartboost.showInterstitial ("None");

	}

	public void PostScore (int score)
	{
		GameServicesCombo.submitScore (score);
	}

	public void GameEnd (Obstacle.DeathType type = Obstacle.DeathType.Generic)
	{
		// Stored before the GUI call, because GUIController.GameEnd looks up this type to choose
		// its animation.
		last_death_type = type;
		ShowAdvert(1.0f);
		gui_controller.GameEnd ();
		PostScore (Mathf.RoundToInt (score));
		ground.level_ended = true;
	}

	public void AddScore (int val)
	{
		score += val;
	}

	private void Update ()
	{
		if (InGame ()) {
			score +=Time.deltaTime;
			time_since_start += Time.deltaTime;
			// After 30 s, speed rises by 1 for every 180 s: at 120 s it is 1 + 90/180 = 1.5, and
			// it reaches the cap of 4 at 570 s. Because deltaTime is scaled, this clock itself
			// runs faster as speed rises.
			if(time_since_start < 30.0f)
				Time.timeScale = 1.0f;
			else
				Time.timeScale = Mathf.Clamp(1.0f + (time_since_start-30.0f)/180.0f, 0.0f, 4.0f);
		}
	}
}
