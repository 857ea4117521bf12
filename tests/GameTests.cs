/*
 * Drives the running game through its scene as a player would and checks the resulting state and
 * printed output. Each test builds a fresh GameScene, whose base-class setup gives it its own
 * PlayerPrefs file and captures the Console. It then sends text commands to scene.Command in
 * order: button names, input such as "space", "escape" or "touch x y", slider moves such as "music
 * 0.25", and bare numbers. After "60" the score reads 1, so a number runs that many frames of
 * about 1/60 s of game time. The assertions read the controllers' fields, the sprites' current
 * animations and the captured log.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using Menu = GUIController.Menu;

public class GameTests : SceneTest {
    readonly GameScene scene;
    /// <summary>
    /// These shortcuts go back through the scene on every use, so they always reach the scene's
    /// current objects.
    /// </summary>
    GUIController gui => scene.gui;
    GameController game => scene.game;
    CharacterController character => game.character;
    Transform body => character.transform;
    PackedSprite sprite => character.character_sprite;

    /// <summary>
    /// The SceneTest constructor runs first, so the prefs path and output capture are already in
    /// place when Build runs.
    /// </summary>
    public GameTests() {
        scene = GameScene.Build();
    }

    void Run(params string[] commands) {
        foreach (var c in commands) scene.Command(c);
    }

    // Plays frame by frame until the run ends, at the first section's obstacle.
    void RunToDeath() {
        Run("Main_Menu_Play");
        // The loop stops on the first frame the menu leaves Game, normally at game over. The cap
        // of 300 frames keeps a run that never dies from looping forever.
        for (int i = 0; i < 300 && gui.current_menu == Menu.Game; i++) Run("1");
    }

    [Fact]
    public void Start_brings_up_the_main_menu_with_saved_volumes_and_an_advert() {
        Assert.Equal(Menu.Main, gui.current_menu);
        Assert.True(gui.main_menu.gameObject.activeSelf);
        Assert.Equal(1f, gui.music_source.volume);
        Assert.Equal(1f, gui.sfx_source.volume);
        Assert.Equal(7, game.deaths.Count);
        // These calls are already printed during Build, before any command has run.
        foreach (var call in new[] { "Chartboost.init(", "FacebookCombo.init()", "TwitterCombo.init(", "Chartboost.cacheInterstitial(None)", "Chartboost.showInterstitial(None)" })
            Assert.Contains(call, output.ToString());
    }

    [Fact]
    public void Menu_buttons_bring_in_their_menus() {
        Run("Main_Menu_Acheivements");
        // The button's call is printed directly before its click sound.
        Assert.Contains("GameServicesCombo.showAchievements()\nsound button", output.ToString());
        var panels = new[] { gui.main_menu, gui.options_menu, gui.pause_menu, gui.game_menu, gui.game_over_screen, gui.credits, gui.tutorial };
        foreach (var (button, menu) in new[] {
            ("Main_Menu_Options", Menu.Options), ("Options_Save", Menu.Main), ("Main_Menu_Credits", Menu.Credits), ("Credits_Ok", Menu.Main),
            ("Main_Menu_Tutorial", Menu.Tutorial), ("Tutorial_Ok", Menu.Main), ("Main_Menu_Play", Menu.Game), ("Game_Pause", Menu.Pause),
            ("Pause_Resume", Menu.Game), ("Pause_Quit", Menu.Main) }) {
            Run(button);
            Assert.Equal(menu, gui.current_menu);
            // After every button, exactly one of the seven panels is active.
            Assert.Single(panels, p => p.gameObject.activeSelf);
        }
        Assert.Contains("sound button", output.ToString());
        Assert.Contains("sound play", output.ToString());

        Run("Main_Menu_Play", "10", "Game_Pause");
        var x = body.position.x;
        Run("10");
        // While paused, the time scale is 0, so ten frames leave the body where it was.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(x, body.position.x);
        Run("Pause_Resume", "10", "Pause_Restart");
        Assert.Equal(Menu.Game, gui.current_menu);
        Assert.Equal(0f, game.score);
        // Restarting puts the character back at x -8 with the score at 0.
        Assert.Equal(-8f, body.position.x);

        RunToDeath();
        Run("GameEnd_Reset");
        Assert.Equal(Menu.Game, gui.current_menu);
        Assert.Equal(0f, game.score);
        RunToDeath();
        Run("GameEnd_Menu");
        Assert.Equal(Menu.Main, gui.current_menu);
    }

    [Fact]
    public void Space_or_a_touch_jumps_and_jumps_again_in_the_air_once() {
        Run("Main_Menu_Play", "10");
        Assert.Equal(15f, character.rb.velocity.x);
        // A touch at 100,700 leaves the vertical speed at 0. The touch at 600,300 below jumps at
        // 29.
        Run("touch 100 700", "1");
        Assert.Equal(0f, character.rb.velocity.y);
        Run("touch 600 300", "1");
        Assert.Equal(29f, character.rb.velocity.y);
        // The second jump, in the air, sets the speed back to 29. The third, in the next step,
        // does not, so only one air jump is allowed.
        Run("10", "space", "1");
        Assert.Equal(29f, character.rb.velocity.y);
        Run("10", "space", "1");
        Assert.True(character.rb.velocity.y < 29f);
        Assert.Contains("sound jump_1", output.ToString());
        Assert.Contains("sound jump_2", output.ToString());

        RunToDeath();
        // After death, space no longer jumps; escape still quits.
        Run("30", "space", "1");
        Assert.True(character.rb.velocity.y < 29f);
        Run("escape", "1");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void Animations_follow_the_state_speed_and_direction() {
        Assert.Equal("idle", sprite.GetCurAnim().name);
        Run("Main_Menu_Play", "10");
        Assert.Equal("run", sprite.GetCurAnim().name);
        // Running plays at 15 frames per second and rising at 30.
        Assert.Equal(15f, sprite.framerate);
        Run("space", "2");
        Assert.Equal("jump_up", sprite.GetCurAnim().name);
        Assert.Equal(30f, sprite.framerate);
        Run("25");
        Assert.Equal("jump_down", sprite.GetCurAnim().name);
        Run("space", "1");
        Assert.Equal("flip", sprite.GetCurAnim().name);
        // The sprite is mirrored only by the death: its x scale is positive in flight and negative
        // on "die".
        Assert.True(sprite.transform.localScale.x > 0);
        RunToDeath();
        Assert.Equal("die", sprite.GetCurAnim().name);
        Assert.True(sprite.transform.localScale.x < 0);
    }

    [Fact]
    public void Score_grows_with_game_time_and_speed_climbs_after_30_seconds_up_to_4() {
        Run("Main_Menu_Play", "60");
        // 60 frames give a score of 1, and the text shows it rounded.
        Assert.Equal(1f, game.score, 3);
        Assert.Equal("1", gui.score_text.Text);
        // Setting time_since_start directly and running one frame picks the scale. Up to 29 s it
        // is 1, at 210 s it is 2, and at 1000 s it is held at 4.
        foreach (var (seconds, scale) in new[] { (29f, 1f), (210f, 2f), (1000f, 4f) }) {
            game.time_since_start = seconds;
            Run("1");
            Assert.Equal(scale, Time.timeScale, 2);
        }
    }

    [Fact]
    public void A_coin_is_collected_once_and_is_back_when_its_section_resets() {
        Run("Main_Menu_Play", "100");
        // The first coin of the first section is already collected after 100 frames, so the score
        // is 100/60 of time plus 5 for the coin. Collecting it again adds nothing.
        var coin = game.ground.ground_objects.Select(t => t.GetComponent<LevelPart>()).First(p => p != null).pickups[0];
        Assert.False(coin.gameObject.activeSelf);
        Assert.Equal(100 / 60f + 5, game.score, 3);
        Assert.Contains("sound coin_", output.ToString());
        coin.Collect();
        Assert.Equal(100 / 60f + 5, game.score, 3);
        Run("Game_Pause", "Pause_Restart");
        Assert.True(coin.gameObject.activeSelf);
    }

    [Fact]
    public void Ground_spawns_ahead_with_a_section_from_the_spawn_numbers_stage_every_fourth_tile() {
        Run("Main_Menu_Play");
        // With gravity off, the body stays at y 0 while it is moved tile by tile.
        character.rb.gravityScale = 0;
        var sections = new Dictionary<int, string>();
        for (int n = 0; n < 40; n++) {
            // The body jumps 20 units per step, into tile n. For example, n = 2 puts it at x 45,
            // and each section is filed under its x divided by 20, rounded.
            body.position = new Vector3(20 * n + 5, 0, 0);
            Run("1");
            foreach (var t in game.ground.ground_objects.Where(t => t.GetComponent<LevelPart>() != null))
                sections[Mathf.RoundToInt(t.position.x / 20)] = t.name;
        }
        // Sections appear only on every fourth tile from tile 1. The stage rises to 3 at tile 9
        // and then by one every second section.
        var stages = new Dictionary<int, int> { [1] = 1, [5] = 2, [9] = 3, [13] = 3, [17] = 4, [21] = 4, [25] = 5, [29] = 5, [33] = 6, [37] = 6 };
        Assert.Equal(stages.Keys, sections.Keys.OrderBy(n => n));
        foreach (var (n, stage) in stages) Assert.StartsWith("stage_" + stage, sections[n]);
        // The ground keeps 5 to 8 tiles, and the pool holds 10 to 20, so tiles are reused rather
        // than piled up.
        Assert.InRange(game.ground.ground_objects.Count, 5, 8);
        Assert.InRange(game.ground.pool.transform.Cast<Transform>().Count(), 10, 20);

        game.GameEnd();
        var ahead = game.ground.ground_objects.Max(t => t.position.x);
        body.position = new Vector3(ahead, 0, 0);
        Run("1");
        // After GameEnd, nothing more is spawned, even when the body stands at the leading edge.
        Assert.Equal(ahead, game.ground.ground_objects.Max(t => t.position.x));
        game.Reset();
        Assert.Empty(game.ground.ground_objects);
        Assert.Empty(GameObject.FindGameObjectsWithTag("collider_objects"));
    }

    [Fact]
    public void Parallax_layers_follow_the_character_at_their_speed_and_wrap() {
        Run("Main_Menu_Play", "1");
        character.rb.gravityScale = 0;
        var p = game.parallax;
        body.position = new Vector3(150, 0, 0);
        Run("2");
        // Layer 1 is 30 wide at speed 0.3: -45 is past -30, so it has wrapped once; layer 0 has not.
        Assert.Equal(new[] { 0, 1 }, p.stage_counts);
        for (int i = 0; i < 2; i++) {
            // Each layer's x is minus the body's x times its speed, plus its width once per wrap.
            // For layer 1, that is 150 × -0.3 + 30 × 1 = -15. The second copy sits one width to
            // its right.
            Assert.Equal(body.position.x * -p.parallax_speed[i] + p.parallax_widths[i] * p.stage_counts[i], p.parallax_layers[i].localPosition.x, 3);
            Assert.Equal(p.parallax_layers[i].localPosition.x + p.parallax_widths[i], p.parallax_layers_2[i].localPosition.x, 3);
        }
        game.Reset();
        // Reset clears the wrap counts and puts each layer back at 0, with its copy one width on,
        // at 30 for layer 1.
        Assert.Equal(new[] { 0, 0 }, p.stage_counts);
        Assert.Equal(0f, p.parallax_layers[1].localPosition.x);
        Assert.Equal(30f, p.parallax_layers_2[1].localPosition.x);
    }

    [Fact]
    public void The_camera_leads_the_character_by_10() {
        Run("Main_Menu_Play", "30");
        Assert.Equal(body.position.x + 10, scene.camera.transform.position.x);
        Assert.Equal(-10f, scene.camera.transform.position.z);
    }

    [Fact]
    public void An_obstacle_ends_the_run_with_its_death_on_the_game_over_screen() {
        RunToDeath();
        Assert.Equal(Menu.GameOver, gui.current_menu);
        // The first section's obstacle is the protesters' death.
        Assert.Equal(Obstacle.DeathType.Protesters, game.last_death_type);
        Assert.Equal("protesters", gui.game_over_sprite.GetCurAnim().name);
        Assert.Equal(Mathf.RoundToInt(game.score).ToString(), gui.eol_score_text.Text);
        Assert.Contains("sound game_end", output.ToString());
        Assert.Contains("EtceteraAndroid.askForReview(", output.ToString());
        Assert.Contains("GameServicesCombo.submitScore(" + gui.eol_score_text.Text + ")", output.ToString());
        // Counts the adverts shown so far. No new one appears in the 59 frames after game over,
        // but one does within the next two.
        int Adverts() => Regex.Matches(output.ToString(), "showInterstitial").Count;
        var adverts = Adverts();
        Run("59");
        Assert.Equal(adverts, Adverts());
        Run("2");
        Assert.Equal(adverts + 1, Adverts());
        Assert.True(game.ground.level_ended);
    }

    [Fact]
    public void Deaths_fall_back_to_generic() {
        Assert.Equal("generic", game.GetDeath((Obstacle.DeathType)99).sprite_name);
        Assert.Equal("eaten", game.GetDeath(Obstacle.DeathType.Dog).sprite_name);
        // With stage 1 replaced by this stage-6 object, the run dies at it, and its death type is
        // Generic.
        game.ground.stage_1_objects = new[] { game.ground.stage_6_objects[1] };
        RunToDeath();
        Assert.Equal(Obstacle.DeathType.Generic, game.last_death_type);
        // The game-over sprite now lacks a Runover animation, so it falls back to "generic".
        gui.game_over_sprite.animations = new[] { "generic" };
        game.last_death_type = Obstacle.DeathType.Runover;
        gui.GameEnd();
        Assert.Equal("generic", gui.game_over_sprite.GetCurAnim().name);
    }

    [Fact]
    public void Share_hands_on_the_link_the_score_and_the_deaths_picture() {
        RunToDeath();
        Run("GameOver_Share");
        // The share carries the score as shown on the game-over screen and the picture for the
        // protesters' death.
        Assert.Contains("FacebookCombo.showFacebookShareDialog(link: https://example.com/android, name: I scored " + gui.eol_score_text.Text
            + " in City Runner, picture: http://www.studio-two.example/runner/iconprotest.png)", output.ToString());
    }

    [Fact]
    public void A_moved_slider_sets_and_saves_its_volume_for_the_next_start() {
        Run("music 0.25", "sfx 0.5");
        Assert.Equal(0.25f, gui.music_source.volume);
        Assert.Equal(0.5f, gui.sfx_source.volume);
        // The second scene uses the same prefs file, because the path was set once in this test's
        // constructor, so it reads the saved volumes.
        var next = GameScene.Build();
        Assert.Equal(0.25f, next.gui.music_source.volume);
        Assert.Equal(0.5f, next.gui.sfx_slider.Value);
    }

    [Fact]
    public void The_hud_adapts_to_the_screen_and_brings_its_panel_in() {
        Run("Main_Menu_Play");
        // 300 / 3 × 2 = 200, and 200 × 1280 / 720 ≈ 355.56.
        Assert.Equal(300 / 3f * 2 * 1280 / 720, scene.pause_button.transform.localPosition.x, 3);
        scene.hud.Dismiss();
        scene.hud.gameObject.SetActive(true);
        Assert.True(gui.score_text.gameObject.activeSelf);
    }
}
