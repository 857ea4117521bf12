// The game's scene, put together in code from the real classes as the scene file would hold it:
// objects built inactive, fields set, then switched on. Art is placeholder: sprites have a width
// and animation names only.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using PathologicalGames;

public class GameScene {
    public GameController game;
    public GUIController gui;
    public GameCamera camera;
    public GameObject pause_button;
    public UIPanel hud;

    static readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>
    /// A root object is built inactive and switched on with the scene; a parentless prefab is
    /// never switched on.
    /// </summary>
    internal static GameObject Make(string name, Transform parent = null, string tag = "Untagged", bool prefab = false) {
        var g = new GameObject(name) { tag = tag };
        if (parent != null) g.transform.parent = parent;
        else {
            g.SetActive(false);
            if (!prefab) roots.Add(g);
        }
        return g;
    }

    internal static T Add<T>(string name, Transform parent = null, bool prefab = false) where T : Component, new() => Make(name, parent, prefab: prefab).AddComponent<T>();

    internal static void SwitchOn() {
        foreach (var g in roots) g.SetActive(true);
        roots.Clear();
    }

    static PackedSprite Sprite(string name, Transform parent, float width, params string[] animations) {
        var s = Add<PackedSprite>(name, parent, parent == null);
        s.width = width;
        s.animations = animations;
        return s;
    }

    static void Box(GameObject g, float width, float height, float offset_y, bool trigger = false) {
        var c = g.AddComponent<Collider2D>();
        c.size = new Vector2(width, height);
        c.offset = new Vector2(0, offset_y);
        c.isTrigger = trigger;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };

    public static GameScene Build() {
        Engine.Clear();
        UnityEngine.Random.InitState(1);
        var s = new GameScene();
        var game = s.game = Add<GameController>("game");
        var gui = s.gui = Add<GUIController>("gui");

        var character = Add<CharacterController>("character");
        character.transform.position = new Vector3(-8, -8.05f, 0);
        var body = character.rb = character.gameObject.AddComponent<Rigidbody2D>();
        body.gravityScale = 10;
        Box(character.gameObject, 1, 2, 1);
        character.character_sprite = Sprite("character_sprite", character.transform, 2, "idle", "run", "jump_up", "jump_down", "flip", "die");
        character.sfx_source = character.gameObject.AddComponent<AudioSource>();
        character.jump_1 = Clip("jump_1");
        character.jump_2 = Clip("jump_2");
        character.controller = game;

        s.camera = Add<GameCamera>("camera");
        s.camera.character = character.transform;

        var ground = Add<GroundSpawner>("ground");
        ground.pool = ground.gameObject.AddComponent<SpawnPool>();
        ground.pool.poolName = "Ground";
        ground.ground_object_sprite = Sprite("ground_tile", ground.transform, 20);
        ground.ground_object = ground.ground_object_sprite.gameObject;
        ground.ground_object.layer = 8;
        // The top at -8.1 is just below the character's start height of -8.05.
        Box(ground.ground_object, 20, 7.2f, 0);
        ground.controller = game;
        ground.character = character.transform;
        ground.stage_1_objects = Stage(game, 1, Obstacle.DeathType.Protesters);
        ground.stage_2_objects = Stage(game, 2, Obstacle.DeathType.Dog);
        ground.stage_3_objects = Stage(game, 3, Obstacle.DeathType.Drowned, Obstacle.DeathType.HitLampost);
        ground.stage_4_objects = Stage(game, 4, Obstacle.DeathType.Runover);
        ground.stage_5_objects = Stage(game, 5, Obstacle.DeathType.HitBarrier);
        ground.stage_6_objects = Stage(game, 6, Obstacle.DeathType.Generic, null);

        Add<SpawnPool>("bg_pool").poolName = "BGPool";
        var parallax = Add<ParallaxScrolling>("background");
        parallax.parallax_objects = new[] { Sprite("hills", null, 80).gameObject, Sprite("city", null, 60).gameObject };
        parallax.parallax_speed = new[] { 0.1f, 0.3f };
        parallax.character = character.transform;

        game.game_name = "City Runner";
        game.game_link_iOS = "https://example.com/ios";
        game.game_link_android = "https://example.com/android";
        game.parallax = parallax;
        game.character = character;
        game.ground = ground;
        game.gui_controller = gui;

        UIPanel Panel(string name, Transform parent) => Add<UIPanel>(name, parent);
        gui.main_menu = Panel("main_menu", gui.transform);
        gui.options_menu = Panel("options_menu", gui.transform);
        gui.pause_menu = Panel("pause_menu", gui.transform);
        gui.game_menu = Panel("game_menu", gui.transform);
        gui.game_over_screen = Panel("game_over_screen", gui.transform);
        gui.credits = Panel("credits", gui.transform);
        gui.tutorial = Panel("tutorial", gui.transform);
        gui.controller = game;
        gui.music_slider = Add<UISlider>("music_slider", gui.options_menu.transform);
        gui.sfx_slider = Add<UISlider>("sfx_slider", gui.options_menu.transform);
        gui.music_source = Add<AudioSource>("music", gui.transform);
        gui.sfx_source = Add<AudioSource>("sfx", gui.transform);
        s.hud = Panel("hud", gui.game_menu.transform);
        s.hud.gameObject.AddComponent<BringInAuto>();
        gui.score_text = Add<SpriteText>("score", s.hud.transform);
        gui.eol_score_text = Add<SpriteText>("final_score", gui.game_over_screen.transform);
        gui.button_sound = Clip("button");
        gui.play_sound = Clip("play");
        gui.game_end = Clip("game_end");
        gui.coin_sounds = new[] { Clip("coin_1"), Clip("coin_2") };
        gui.game_over_sprite = Sprite("death", gui.game_over_screen.transform, 10, "generic", "protesters", "eaten", "drowned", "lampost", "runover", "hit_sign");
        s.pause_button = Make("pause_button", gui.game_menu.transform);
        s.pause_button.transform.localPosition = new Vector3(300, 200, 0);
        s.pause_button.AddComponent<ScreenRatioAdapt>();

        SwitchOn();
        // The first frame runs before anything can be pressed, as the player shows it.
        Engine.Frame(1 / 60f);
        return s;
    }

    /// <summary>
    /// A section prefab for each death: a coin ahead of an obstacle, which has no Obstacle
    /// component where the death is null.
    /// </summary>
    static GameObject[] Stage(GameController game, int stage, params Obstacle.DeathType?[] deaths) => Array.ConvertAll(deaths, death => {
        var section = Make("stage_" + stage + "_" + (death?.ToString() ?? "plain"), null, "collider_objects", true);
        section.AddComponent<LevelPart>();
        var coin = Make("coin", section.transform, "pickup");
        coin.transform.localPosition = new Vector3(-5, 0, 0);
        Box(coin, 1, 1, 0.5f, true);
        var pickup = coin.AddComponent<Pickup>();
        pickup.pickup_value = 5;
        pickup.controller = game;
        pickup.panel = coin.AddComponent<UIPanel>();
        var obstacle = Make("obstacle", section.transform, "obst");
        obstacle.transform.localPosition = new Vector3(5, 0, 0);
        Box(obstacle, 1, 2, 1);
        if (death != null) obstacle.AddComponent<Obstacle>().death_type = death.Value;
        return section;
    });

    /// <summary>
    /// Runs one typed command: frames, a key, a touch, a volume, or a GUI button by name.
    /// </summary>
    public void Command(string line) {
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        float Number(int i) => float.Parse(words[i], CultureInfo.InvariantCulture);
        if (int.TryParse(words[0], out int frames))
            for (int i = 0; i < frames && !Application.hasQuit; i++) Engine.Frame(1 / 60f);
        else if (words[0] == "space" || words[0] == "escape") Input.PressKey(Enum.Parse<KeyCode>(words[0], true));
        else if (words[0] == "touch") Input.BeginTouch(new Vector2(Number(1), Number(2)));
        else if (words[0] == "music") gui.music_slider.Value = Number(1);
        else if (words[0] == "sfx") gui.sfx_slider.Value = Number(1);
        else gui.gameObject.SendMessage(words[0]);
    }

    /// <summary>
    /// One line of what the screen shows, read from the game's objects.
    /// </summary>
    public string Status() {
        var character = game.character;
        var line = string.Format(CultureInfo.InvariantCulture, "menu {0} | score {1} | x {2:0.00} y {3:0.00} {4} | ground {5} | timeScale {6:0.##} | music {7:0.##} sfx {8:0.##}",
            gui.current_menu, gui.score_text.Text, character.transform.position.x, character.transform.position.y,
            character.character_sprite.GetCurAnim()?.name, game.ground.ground_objects.Count, Time.timeScale, gui.music_source.volume, gui.sfx_source.volume);
        if (gui.current_menu == GUIController.Menu.GameOver) line += " | game over: " + gui.game_over_sprite.GetCurAnim()?.name + ", score " + gui.eol_score_text.Text;
        return line;
    }
}
