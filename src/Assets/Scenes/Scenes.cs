// The scenes "Menu" and "Game", built in code in place of Unity's scene files: each creates the scripts' objects and sets their fields as the inspector would.
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public static class Scenes
{
    /// <summary>
    /// Engine.Frame looks up SceneManager.next in this table, so Register must come before the
    /// first load; calling it again only overwrites the same two entries.
    /// </summary>
    public static void Register()
    {
        SceneManager.scenes["Menu"] = Menu;
        SceneManager.scenes["Game"] = Game;
    }

    /// <summary>
    /// Objects go into Engine.objects in the order they are created here. That order is the order
    /// in which Awake, Start and Update run, and the order in which Host prints them.
    /// </summary>
    static void Menu()
    {
        var logic = Manager(true);
        var bird = Bird();
        var loader = Common(logic, bird);
        var menu = Add<MainMenu>("MainMenu");
        menu.personalBest = Text("PersonalBest", "");
        menu.options = Text("OptionsPanel", "OPTIONS").gameObject;
        menu.optionsAnimator = menu.options.AddComponent<Animator>();
        menu.sounds = Text("SoundPanel", "SOUND").gameObject;
        menu.soundAnimator = menu.sounds.AddComponent<Animator>();
        var sound = Add<ModifySound>("ModifySound");
        sound.logic = logic.gameObject;
        sound.birdSource = bird.GetComponent<AudioSource>();
        // The three bars are children of the sound panel, so Host shows and slides them only while
        // that panel is shown; each slide calls ChangeSoundTemp.
        sound.soundScroll = Scroll("SoundVolume", menu.sounds, sound);
        sound.musicScroll = Scroll("MusicVolume", menu.sounds, sound);
        sound.birdScroll = Scroll("BirdVolume", menu.sounds, sound);
        Button("Play", null, loader.GoToGame);
        Button("Options", null, menu.OpenOptions);
        Button("Quit", null, logic.QuitGame);
        // Reset, Sound and Back sit under the options panel, and Save and Back under the sound
        // panel, so each button is shown only while its panel is, and two objects share the name
        // Back.
        Button("Reset", menu.options, menu.ResetBestScore);
        Button("Sound", menu.options, () => { menu.OpenSound(); sound.SetTempValue(); });
        Button("Back", menu.options, menu.CloseOptions);
        Button("Save", menu.sounds, sound.ChangeSound);
        // StopChange runs before the panel closes; the tests expect volumes that were slid but not
        // saved to be back at their earlier values after this Back.
        Button("Back", menu.sounds, () => { sound.StopChange(); menu.CloseSound(); });
    }

    static void Game()
    {
        var logic = Manager(false);
        var bird = Bird();
        bird.gameObject.layer = 3;
        bird.upSpeed = 5;
        var loader = Common(logic, bird);
        // The ground's box is 100 by 10, centred 20 below the object, so around the origin it
        // spans y -25 to -15.
        Box(new GameObject("Ground"), 100, 10, -20, false);
        var pipe = Prefab("Pipe");
        pipe.AddComponent<PipeScript>().pipeSpeed = 5;
        pipe.AddComponent<AudioSource>();
        pipe.AddComponent<TriggerScript>().score = Clip("score");
        // Boxes are offset from the pipe's position: the solid 2-by-40 boxes at +24 and -24 reach
        // in to y +4 and -4, and the 1-by-8 trigger fills the gap between them. With the bird's
        // 1-by-1 box, a bird centre within 3.5 of the pipe's y touches only the trigger.
        Box(pipe, 2, 40, 24, false);
        Box(pipe, 2, 40, -24, false);
        Box(pipe, 1, 8, 0, true);
        var spawner = Add<SpawnScript>("PipeSpawner");
        spawner.transform.position = new Vector3(12, 0);
        spawner.pipe = pipe;
        logic.gameOver = Text("GameOver", "GAME OVER").gameObject;
        logic.pauseMenu = Text("PauseMenu", "PAUSE").gameObject;
        // Both panels start inactive, so they and the buttons parented to them are hidden and
        // skipped by frames until something sets them active.
        logic.gameOver.SetActive(false);
        logic.pauseMenu.SetActive(false);
        logic.beginText = Text("BeginText", "Press Space").gameObject;
        logic.score = Text("Score", "0");
        logic.bestScore = Text("BestScore", "");
        logic.newBest = Clip("newBest");
        logic.lose = Clip("lose");
        Button("Resume", logic.pauseMenu, logic.ClosePauseMenu);
        Button("Menu", logic.pauseMenu, loader.GoToMenu);
        Button("Quit", logic.pauseMenu, logic.QuitGame);
        Button("Restart", logic.gameOver, loader.RestartGame);
        Button("Menu", logic.gameOver, loader.GoToMenu);
    }

    /// <summary>
    /// Two AudioSources sit on one object: GetComponent&lt;AudioSource&gt; returns audioSource, the
    /// first one added, and Host prints both volumes in this order.
    /// </summary>
    static GameManager Manager(bool inMenu)
    {
        var logic = Add<GameManager>("Manager");
        // The tag lets FindGameObjectWithTag("Manager") reach this object; that call returns the
        // first tagged object, and each scene makes one.
        logic.gameObject.tag = "Manager";
        logic.inMenu = inMenu;
        logic.audioSource = logic.gameObject.AddComponent<AudioSource>();
        logic.musicSource = logic.gameObject.AddComponent<AudioSource>();
        return logic;
    }

    static BirdScript Bird()
    {
        var bird = Add<BirdScript>("Bird");
        bird.gameObject.AddComponent<Animator>();
        bird.gameObject.AddComponent<Rigidbody2D>();
        bird.gameObject.AddComponent<AudioSource>();
        Box(bird.gameObject, 1, 1, 0, false);
        bird.flap = Clip("flap");
        bird.bouncingSound = Clip("bouncingSound");
        return bird;
    }

    // The cloud spawner, the black screen and the transition loader, alike in both scenes.
    static TransitionLoader Common(GameManager logic, BirdScript bird)
    {
        var cloud = Prefab("Cloud");
        cloud.AddComponent<CloudScript>().cloudSpeed = 4;
        var clouds = Add<SpawnCloud>("CloudSpawner");
        clouds.transform.position = new Vector3(20, 0);
        clouds.cloud = cloud;
        // The RectTransform is an extra component beside the object's own Transform, and the
        // transform property returns that first Transform, not this one.
        var screen = Add<BlackScreen>("BlackScreen");
        screen.animator = screen.gameObject.AddComponent<Animator>();
        screen.rectTransform = screen.gameObject.AddComponent<RectTransform>();
        var loader = Add<TransitionLoader>("TransitionLoader");
        loader.blackScreen = screen;
        loader.logic = logic;
        loader.bird = bird;
        return loader;
    }

    static T Add<T>(string name, GameObject parent = null) where T : Component, new()
    {
        var g = new GameObject(name);
        // A null parent leaves the object at the root; the GameObject constructor has already
        // added it to Engine.objects.
        g.transform.parent = parent?.transform;
        return g.AddComponent<T>();
    }

    // A prefab is an asset, not part of the running scene.
    static GameObject Prefab(string name)
    {
        // Removing it from Engine.objects keeps it out of frames, physics and Host's screen, while
        // the returned reference still takes components and can be copied by Object.Instantiate.
        var g = new GameObject(name);
        Engine.objects.Remove(g);
        return g;
    }

    /// <summary>
    /// Only the name is set; AudioSource prints that name when the clip is played, and the tests
    /// count those lines.
    /// </summary>
    static AudioClip Clip(string name) => new AudioClip { name = name };

    static TextMeshProUGUI Text(string name, string text)
    {
        var t = Add<TextMeshProUGUI>(name);
        t.text = text;
        return t;
    }

    /// <summary>
    /// A null panel makes a root button, shown whenever the scene is.
    /// </summary>
    static void Button(string name, GameObject panel, Action click) => Add<Button>(name, panel).onClick = click;

    static Scrollbar Scroll(string name, GameObject panel, ModifySound sound)
    {
        var bar = Add<Scrollbar>(name, panel);
        bar.onDrag = sound.ChangeSoundTemp;
        return bar;
    }

    /// <summary>
    /// Offsets are measured from the object's position, and isTrigger decides whether an overlap
    /// sends OnTriggerEnter2D or OnCollisionEnter2D.
    /// </summary>
    static void Box(GameObject g, float width, float height, float y, bool trigger)
    {
        var box = g.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.offset = new Vector2(0, y);
        box.isTrigger = trigger;
    }
}
