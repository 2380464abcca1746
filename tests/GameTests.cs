/*
 * Drives the game through Host.Do as a player would, then checks objects, PlayerPrefs and the
 * sound lines AudioSource prints. The constructor gives each test its own temporary prefs file,
 * resets the time scale and captures console output in speaker, which Count searches; Dispose
 * deletes the file. Scenes are entered with Host.Start or the Game helper, and the Do helper fails
 * a test on any line Host refuses. Find returns the last object of a name, which after spawns is
 * the newest.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using Xunit;

// The stand-in's state is static: every test is in this one class, so none run in parallel.
public class GameTests : IDisposable
{
    readonly StringWriter speaker = new();

    public GameTests()
    {
        // Setting path also drops the cached values, so prefs written by one test never reach the
        // next.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".prefs");
        // The pause test expects pausing to set Time.timeScale to 0, so it is reset here in case
        // an earlier test ended paused.
        Time.timeScale = 1;
        Console.SetOut(speaker);
    }

    public void Dispose() => File.Delete(PlayerPrefs.path);

    static GameObject Find(string name) => Engine.objects.Last(g => g.name == name);
    static T Get<T>(string name) => Find(name).GetComponent<T>();
    static string Text(string name) => Get<TextMeshProUGUI>(name).text;
    static float X(string name) => Find(name).transform.position.x;
    static float Y(string name) => Find(name).transform.position.y;
    static bool Open(string panel) => Get<Animator>(panel).GetBool("open");
    static GameManager Logic => Get<GameManager>("Manager");
    /// <summary>
    /// Split gives one more piece than there are matches: "a flap b flap" split on "flap" gives 3
    /// pieces, a count of 2.
    /// </summary>
    int Count(string sound) => speaker.ToString().Split(sound).Length - 1;

    static void Do(params string[] lines)
    {
        // Host's refusal starts with "can't", so any refused line fails the test.
        foreach (var line in lines) Assert.DoesNotContain("can't", Host.Do(line));
    }

    // The Game scene as the menu's Play leaves it, once its fade is over.
    static void Game()
    {
        Scenes.Register();
        SceneManager.LoadScene("Game");
        // 122 frames at 60 a second is just over two seconds, and the first of them builds the
        // scene.
        Engine.Frames(122);
    }

    // Plays as a player would: flaps while the bird is below the next gap, until it scores.
    static void FlyThroughGap()
    {
        Do("space");
        // Each pass runs one frame, either a flap or a 0.02 s wait that rounds to 1 frame, so the
        // loop gives up after 900 frames, or 15 seconds.
        for (int i = 0; i < 900 && Logic.playerScore == 0 && !Logic.gameIsOver; i++)
        {
            // For a bird at x 0, a pipe's 2-wide box overlaps the bird's 1-wide box only while the
            // pipe's x is above -1.5, so -1.6 picks the nearest pipe not yet passed; with no pipe
            // the gap defaults to 0.
            var gap = Engine.objects.Where(g => g.name == "Pipe" && g.transform.position.x > -1.6).Select(g => g.transform.position.y).FirstOrDefault();
            // The bird flaps only when falling and more than 1 below the gap's centre; otherwise
            // one frame passes.
            Do(Y("Bird") < gap - 1 && Get<Rigidbody2D>("Bird").velocity.y <= 0 ? "space" : "wait 0.02");
        }
    }

    [Fact]
    public void MenuShowsBestAndResetSetsItToZero()
    {
        // This is set before Host.Start so the menu reads it when the scene starts.
        PlayerPrefs.SetInt("PlayerBest", 7);
        Host.Start();
        Assert.Equal("PERSONAL BEST: 7", Text("PersonalBest"));
        Do("click Options", "click Reset");
        Assert.Equal("PERSONAL BEST: 0", Text("PersonalBest"));
        Assert.Equal(0, PlayerPrefs.GetInt("PlayerBest"));
    }

    [Fact]
    public void OptionsAndSoundPanelsOpenAndClose()
    {
        Scenes.Register();
        SceneManager.LoadScene("Menu");
        Engine.Frame();
        // The options panel starts at scale 0 and unopened, so its Back is not shown and Host
        // refuses it.
        Assert.Equal(0, Find("OptionsPanel").transform.localScale.x);
        Assert.Contains("can't", Host.Do("click Back"));
        Do("click Options", "click Sound");
        Assert.True(Open("OptionsPanel") && Open("SoundPanel"));
        Do("click Back");
        Assert.True(Open("OptionsPanel") && !Open("SoundPanel"));
        Do("click Back");
        Assert.False(Open("OptionsPanel"));
    }

    [Fact]
    public void SoundSettingsChangeLiveSaveRestoreAndReachTheGame()
    {
        Host.Start();
        float[] Volumes() => new[] { Logic.audioSource.volume, Logic.musicSource.volume, Get<AudioSource>("Bird").volume };
        // With no saved prefs, the volumes start at sound 1, music 0.25 and bird 1.
        Assert.Equal(new[] { 1, 0.25f, 1 }, Volumes());
        Do("click Options", "click Sound", "slide SoundVolume 0", "slide MusicVolume 0", "slide BirdVolume 0", "click Back");
        // Sliding and then leaving with Back, without Save, keeps the earlier volumes.
        Assert.Equal(new[] { 1, 0.25f, 1 }, Volumes());
        PlayerPrefs.SetFloat("soundVolume", 0.5f);
        PlayerPrefs.SetFloat("musicVolume", 0.1f);
        PlayerPrefs.SetFloat("birdVolume", 1);
        Host.Start();
        Do("click Options", "click Sound");
        // Saved music 0.1 shows as a bar of 0.4 here, and a bar of 1 gives music 0.25 in the game
        // below, so in these checks the bar and the music volume differ by a factor of 4.
        Assert.Equal(0.4f, Get<Scrollbar>("MusicVolume").value, 4);
        Do("slide SoundVolume 0.2");
        Assert.Equal(0.2f, Logic.audioSource.volume, 4);
        Do("click Back");
        Assert.Equal(0.5f, Logic.audioSource.volume);
        Do("click Sound", "slide SoundVolume 0.8", "slide MusicVolume 1", "slide BirdVolume 0.3", "click Save");
        Assert.Equal(0.8f, PlayerPrefs.GetFloat("soundVolume"), 4);
        Do("click Back", "click Back", "click Play", "wait 3", "wait 0.02");
        Assert.Equal(0.8f, Logic.audioSource.volume, 4);
        Assert.Equal(0.25f, Logic.musicSource.volume, 4);
        Assert.Equal(0.3f, Get<AudioSource>("Bird").volume, 4);
    }

    [Fact]
    public void PlayFliesTheBirdFadesAndLoadsTheGame()
    {
        Host.Start();
        Do("wait 2", "click Play");
        Assert.True(Get<Animator>("Bird").GetBool("LaunchGame"));
        Do("wait 1");
        Assert.True(Get<Animator>("BlackScreen").GetBool("HideAnim"));
        Assert.Equal("Menu", SceneManager.current);
        Do("wait 2");
        Assert.Equal("Game", SceneManager.current);
    }

    [Fact]
    public void RoundFadesInThenSpaceFlapsAndPipesAndCloudsMove()
    {
        PlayerPrefs.SetInt("PlayerBest", 3);
        Scenes.Register();
        SceneManager.LoadScene("Game");
        Do("wait 0.1");
        Assert.True(Get<Animator>("BlackScreen").GetBool("ShowAnim"));
        Assert.Equal("0", Text("Score"));
        Assert.Equal("Best Score: 3", Text("BestScore"));
        Do("wait 2");
        Assert.False(Get<Animator>("BlackScreen").GetBool("ShowAnim"));
        Assert.Equal(-2020, Get<RectTransform>("BlackScreen").anchoredPosition.x);
        Do("space", "wait 0.2");
        Assert.False(Find("BeginText").activeSelf);
        Assert.True(Y("Bird") > 0.5f);
        Assert.InRange(Y("Pipe"), -8, 8);
        float pipe = X("Pipe"), cloud = X("Cloud");
        Do("wait 0.5");
        // Pipes move 5 and clouds 4 units a second, as set in Scenes, so 0.5 s moves them 2.5 and
        // 2; the 0.01 margin allows for float drift over 30 frames.
        Assert.Equal(pipe - 2.5f, X("Pipe"), 0.01f);
        Assert.Equal(cloud - 2, X("Cloud"), 0.01f);
    }

    [Fact]
    public void PassingAGapScoresWithItsSound()
    {
        Game();
        FlyThroughGap();
        Assert.Equal("1", Text("Score"));
        Assert.Equal(1, Count("plays score at volume 1.00"));
    }

    [Fact]
    public void HitEndsTheRoundAndSavesTheNewBest()
    {
        Game();
        FlyThroughGap();
        Do("wait 5");
        Assert.True(Find("GameOver").activeSelf);
        Assert.Equal(1, Count("plays newBest"));
        Assert.Equal("Best Score: " + Text("Score"), Text("BestScore"));
        Assert.Contains("PlayerBest=" + Text("Score"), File.ReadAllText(PlayerPrefs.path));
    }

    [Fact]
    public void EscapePausesAndEscapeOrResumeResumes()
    {
        Game();
        Do("escape", "escape", "wait 1");
        Assert.Equal(0, Y("Bird"));
        Do("space", "wait 0.2");
        float speed = Get<Rigidbody2D>("Bird").velocity.y;
        Do("escape");
        float y = Y("Bird"), pipe = X("Pipe");
        Do("wait 1");
        Assert.True(Find("PauseMenu").activeSelf);
        // With timeScale 0, each frame's deltaTime is 0, so gravity and movement add nothing while
        // paused.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(y, Y("Bird"));
        Assert.Equal(pipe, X("Pipe"));
        Do("escape");
        Assert.Equal(1, Time.timeScale);
        // The escape frame's physics runs at 1/60 s before Update sees the key, which changes the
        // speed by about 9.81 × gravityScale / 60; the 0.2 margin allows for that.
        Assert.Equal(speed, Get<Rigidbody2D>("Bird").velocity.y, 0.2f);
        Do("escape", "click Resume", "wait 0.02");
        Assert.False(Find("PauseMenu").activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void RestartReloadsTheGameAndMenuGoesBackWithTimeRunning()
    {
        Game();
        Do("space", "wait 5");
        var round = Logic;
        Do("click Restart", "wait 2");
        Assert.NotSame(round, Logic);
        Assert.Equal("Game", SceneManager.current);
        Do("wait 2", "space", "escape", "click Menu", "wait 2");
        Assert.Equal("Menu", SceneManager.current);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void QuitInTheMenuOrThePauseMenuSavesAndEnds()
    {
        // Host.Main is not used here, so quitting only counts and does not end the process.
        int quits = 0;
        Action quit = () => quits++;
        Application.quitting += quit;
        Host.Start();
        PlayerPrefs.SetInt("PlayerBest", 4);
        Do("click Quit");
        // The quit path saves PlayerPrefs to the file, as Application.Quit does before raising
        // quitting.
        Assert.Contains("PlayerBest=4", File.ReadAllText(PlayerPrefs.path));
        Game();
        Do("space", "escape", "click Quit");
        // The handler is removed again so that later tests' quits do not reach this counter.
        Application.quitting -= quit;
        Assert.Equal(2, quits);
    }

    [Fact]
    public void PipesAndCloudsGoPastTheirDeathZoneAndFreezeWhenPausedOrOver()
    {
        Game();
        Do("space");
        GameObject pipe = Find("Pipe"), cloud = Find("Cloud");
        // These are placed 0.05 short of x -40 and -100; 0.1 s at speeds 5 and 4 carries them 0.5
        // and 0.4 further, past the points where the test expects them to be removed.
        pipe.transform.position = new Vector3(-39.95f, 0);
        cloud.transform.position = new Vector3(-99.95f, 0);
        Do("wait 0.1");
        Assert.DoesNotContain(pipe, Engine.objects);
        Assert.DoesNotContain(cloud, Engine.objects);
        Game();
        Do("space", "wait 0.1");
        // The first pass pauses the game, and the second ends the round by waiting five seconds
        // without a flap; positions must hold in both.
        foreach (var end in new[] { "escape", "wait 5" })
        {
            Do(end);
            float pipeX = X("Pipe"), cloudX = X("Cloud");
            Do("wait 1");
            Assert.Equal(pipeX, X("Pipe"));
            Assert.Equal(cloudX, X("Cloud"));
            if (end == "escape") Do("escape");
        }
        Assert.True(Logic.gameIsOver);
    }

    [Fact]
    public void SpaceAndEscapeAreIgnoredInTheMenuWhilePausedAndAfterGameOver()
    {
        Host.Start();
        Do("escape");
        Assert.False(Logic.gameIsPaused);
        Game();
        // The second space comes while paused, and the last space and escape come after the round
        // ends; none of them acts, so one flap is heard and the pause menu stays hidden.
        Do("space", "escape", "space", "escape", "wait 5", "space", "escape");
        Assert.True(Logic.gameIsOver);
        Assert.False(Find("PauseMenu").activeSelf);
        Assert.Equal(1, Count("plays flap"));
    }

    [Fact]
    public void GapCountsOnlyTheBirdAndNothingAfterGameOver()
    {
        Game();
        Do("space");
        var pipe = Find("Pipe");
        // The stone has a body without gravity and a box but no bird script; sitting at the pipe's
        // gap centre, it must not score.
        var stone = new GameObject("Stone");
        stone.AddComponent<Rigidbody2D>().gravityScale = 0;
        stone.AddComponent<BoxCollider2D>().size = new Vector2(1, 1);
        stone.transform.position = pipe.transform.position;
        Do("wait 0.1");
        Assert.Equal(0, Logic.playerScore);
        Do("wait 5");
        int score = Logic.playerScore;
        // Moved into the gap after the round is over, the bird must not add to the score.
        Find("Bird").transform.position = pipe.transform.position;
        Do("wait 0.1");
        Assert.True(Logic.gameIsOver);
        Assert.Equal(score, Logic.playerScore);
    }

    [Fact]
    public void BestIsKeptWithTheLoseSoundWhenNotBeaten()
    {
        // One flap and a fall are expected to score less than 5, so the lose sound plays and the
        // saved best stays 5.
        PlayerPrefs.SetInt("PlayerBest", 5);
        Game();
        Do("space", "wait 5");
        Assert.Equal(1, Count("plays lose"));
        Assert.Equal(5, PlayerPrefs.GetInt("PlayerBest"));
    }
}
