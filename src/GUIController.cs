/*
 * Drives the menu panels and the audio. Every screen change goes through BringInMenu, which
 * dismisses all seven panels, records current_menu, shows the chosen panel and sets the time
 * scale. Button handlers pair a menu change with a click sound, and several of them call
 * GameController.Reset before returning to play or to the main menu. GameController reads
 * current_menu to decide whether play is running, and it calls GameEnd when a run finishes. Music
 * and effect volumes are loaded from PlayerPrefs and saved back through the two sliders.
 */
using UnityEngine;
using System.Collections.Generic;

public class GUIController : MonoBehaviour {

	public UIPanel main_menu;
	public UIPanel options_menu;
	public UIPanel pause_menu;
	public UIPanel game_menu;
	public UIPanel game_over_screen;
	public UIPanel credits;
	public UIPanel tutorial;

	public enum Menu{Main, Options, Pause, GameOver, Game, Credits, Tutorial};
	[HideInInspector]
	public Menu current_menu;
	public GameController controller;

	public UISlider music_slider;
	public UISlider sfx_slider;
	public AudioSource music_source;
	public AudioSource sfx_source;

	public SpriteText score_text;
	public SpriteText eol_score_text;

	public AudioClip button_sound;
	public AudioClip play_sound;
	public AudioClip game_end;
	public AudioClip[] coin_sounds;


	/// <summary>
	/// The menu to return to when Options is saved. Only Main_Menu_Options sets it, so until then
	/// it holds the enum default, Main.
	/// </summary>
	Menu options_flow;

	public PackedSprite game_over_sprite;

	// Use this for initialization
	void Awake () {
		// Stored volumes default to 1.0 when they were never saved. The callbacks are attached
		// only after the sources have received these values, and from then on every slider move is
		// both saved and applied.
		BringInMenu(Menu.Main);

		music_slider.Value = PlayerPrefs.GetFloat("music_volume", 1.0f);
		sfx_slider.Value = PlayerPrefs.GetFloat("sfx_volume", 1.0f);

		music_source.volume = music_slider.Value;
		sfx_source.volume = sfx_slider.Value;

		music_slider.SetValueChangedDelegate(MusicChanged);
		sfx_slider.SetValueChangedDelegate(SfxChanged);
	}

	void AskForReview(){
	    
	    EtceteraAndroid.askForReview( 3, 24, 5, "Like the game?",
				             "We'd really appreciate a positive review?");
	}

#region BUTTONS

	void PlayButtonSound ()
	{
		// PlayOneShot scales by the stored effect volume on top of sfx_source.volume, which holds
		// the same value, so a setting of 0.5 plays the clip at 0.25.
		sfx_source.PlayOneShot (play_sound, PlayerPrefs.GetFloat ("sfx_volume", 1.0f));
	}

	void RegularButtonSound ()
	{
		sfx_source.PlayOneShot (button_sound, PlayerPrefs.GetFloat ("sfx_volume", 1.0f));
	}

	void PlayEndSound ()
	{
		sfx_source.PlayOneShot (game_end, PlayerPrefs.GetFloat ("sfx_volume", 1.0f));
	}

	public void PlayCoinSound ()
	{
		// The integer overload of Random.Range excludes its upper bound, so with three clips the
		// index is 0, 1 or 2.
		int rand = Mathf.RoundToInt (Random.Range (0, coin_sounds.Length));
		sfx_source.PlayOneShot (coin_sounds [rand], PlayerPrefs.GetFloat ("sfx_volume", 1.0f));
	}

#region GAME_OVER

	void GameOver_Share ()
	{
		// The title uses the rounded score with group separators. The picture comes from the entry
		// for the last death type, and GetDeath falls back to the first entry when none matches.
		var parameters = new Dictionary<string, object> {
						{ "link",        controller.game_link_android },
						{ "name",        "I scored " + Mathf.RoundToInt(controller.score).ToString("n0") + " in " + controller.game_name},
						{ "picture",     controller.GetDeath(controller.last_death_type).remote_url },
					};
		
		Prime31.FacebookCombo.showFacebookShareDialog( parameters );
	}

#endregion

#region MAIN_MENU

	void Main_Menu_Play ()
	{
		BringInMenu (Menu.Game);
		PlayButtonSound ();
	}

	void Main_Menu_Options ()
	{
		options_flow = Menu.Main;
		BringInMenu (Menu.Options);
		RegularButtonSound ();
	}

	void Main_Menu_Acheivements ()
	{
		Prime31.GameServicesCombo.showAchievements ();
		RegularButtonSound ();
	}

	void Main_Menu_Credits ()
	{
		BringInMenu (Menu.Credits);
		RegularButtonSound ();
	}

	void Credits_Ok ()
	{
		BringInMenu (Menu.Main);
		RegularButtonSound ();
	}

	void Main_Menu_Tutorial ()
	{
		BringInMenu (Menu.Tutorial);
		RegularButtonSound ();
	}

	void Tutorial_Ok ()
	{
		BringInMenu (Menu.Main);
		RegularButtonSound ();
	}

#endregion

#region OPTIONS

	void Options_Save ()
	{
		BringInMenu (options_flow);
		RegularButtonSound ();
	}

#endregion

#region GAME_END_MENU

	void GameEnd_Reset ()
	{
		// Reset runs before the panel switch, so score and elapsed time are zero when play starts
		// again.
		controller.Reset ();
		BringInMenu (Menu.Game);
		PlayButtonSound ();
	}

	void GameEnd_Menu ()
	{
		controller.Reset ();
		BringInMenu (Menu.Main);
		RegularButtonSound ();
	}

#endregion

#region GAME_MENU

	void Game_Pause ()
	{
		BringInMenu (Menu.Pause);
		RegularButtonSound ();
	}

#endregion

#region PAUSE_MENU

	void Pause_Resume ()
	{
		BringInMenu (Menu.Game);
		RegularButtonSound ();
	}

	void Pause_Restart ()
	{
		controller.Reset ();
		BringInMenu (Menu.Game);
		PlayButtonSound ();
	}

	void Pause_Quit ()
	{
		controller.Reset ();
		BringInMenu (Menu.Main);
		RegularButtonSound ();
	}

#endregion

	void MusicChanged (IUIObject obj)
	{
		PlayerPrefs.SetFloat ("music_volume", music_slider.Value);
		music_source.volume = music_slider.Value;
	}

	void SfxChanged (IUIObject obj)
	{
		PlayerPrefs.SetFloat ("sfx_volume", sfx_slider.Value);
		sfx_source.volume = sfx_slider.Value;
	}
	#endregion

	public void GameEnd ()
	{
		BringInMenu (Menu.GameOver);

		eol_score_text.Text = Mathf.RoundToInt (controller.score).ToString ("n0");
		PlayEndSound ();

		// Plays the death's own animation when the sprite has one by that name, and otherwise
		// plays the generic one.
		if (game_over_sprite.GetAnim (controller.GetDeath (controller.last_death_type).sprite_name) != null) {
			game_over_sprite.PlayAnim (controller.GetDeath (controller.last_death_type).sprite_name);
		} else {
			game_over_sprite.PlayAnim ("generic");
		}
	}

	void BringInMenu (Menu option)
	{
		// Every switch restores normal speed first. Only Pause stops time, and
		// GameController.Update applies its ramped speed again once the Game menu is back.
		Time.timeScale = 1.0f;
		HideAllMenus ();
		current_menu = option;
		if (option == Menu.Main)
						main_menu.BringIn ();
				else if (option == Menu.Options)
						options_menu.BringIn ();
				else if (option == Menu.Pause) {
						pause_menu.BringIn ();
						Time.timeScale = 0.0f;
				} else if (option == Menu.GameOver) {
			// The review prompt is requested every time the game-over panel comes in.
			AskForReview();
						game_over_screen.BringIn ();
				} else if (option == Menu.Game)
						game_menu.BringIn ();
				else if (option == Menu.Credits)
						credits.BringIn ();
		else if (option == Menu.Tutorial)
			tutorial.BringIn ();
	}

	void HideAllMenus ()
	{
		main_menu.Dismiss ();
		options_menu.Dismiss ();
		pause_menu.Dismiss ();
		game_over_screen.Dismiss ();
		game_menu.Dismiss ();
		credits.Dismiss ();
		tutorial.Dismiss ();
	}
	
	// Update is called once per frame
	void Update () {
		// Refreshed every frame; a score of 1234.6 shows as 1,235, using the culture's group
		// separator.
		score_text.Text = Mathf.RoundToInt (controller.score).ToString ("n0");
	}
}
