/*
 * Runs scene transitions as coroutines around a black screen. On load it plays the reveal and
 * resets the screen two seconds later. Each exit covers the screen, waits two seconds, then loads
 * a scene through the game manager. The manager's menu flag picks which entry sequence runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TransitionLoader : MonoBehaviour
{
    public BlackScreen blackScreen;
    public GameManager logic;
    public BirdScript bird;
    public bool inMenu;

    void Awake()
    {
        inMenu = logic.inMenu;
        if(inMenu)
        {
            StartMenu();
        }

        else
        {
            StartGame();
        }
    }

    public void StartMenu()
    {
        StartCoroutine(_StartMenu());
    }

    IEnumerator _StartMenu()
    {
        blackScreen.ShowScreen();
        yield return new WaitForSeconds(2f);
        blackScreen.Idle();
    }

    public void GoToGame()
    {
        StartCoroutine(_GoToGame());
    }

    IEnumerator _GoToGame()
    {
        bird.LaunchFlyingAnim();
        yield return new WaitForSeconds(1f);
        blackScreen.HideScreen();
        yield return new WaitForSeconds(2f);
        logic.RestartGame();
    }

    public void GoToMenu()
    {
        StartCoroutine(_GoToMenu());
    }

    IEnumerator _GoToMenu()
    {

        // Time scale must be 1 before waiting, since a pause leaves it at 0 and WaitForSeconds
        // would never finish; clearing the pause flag keeps the bird from setting it back to 0.
        Time.timeScale = 1;
        logic.gameIsOver = true;
        logic.gameIsPaused = false;
        logic.gameIsRunning = false;
        blackScreen.HideScreen();
        yield return new WaitForSeconds(2f);
        logic.StartMenu();
    }

    public void RestartGame()
    {
        StartCoroutine(_RestartGame());
    }

    IEnumerator _RestartGame()
    {
        blackScreen.HideScreen();
        yield return new WaitForSeconds(2f);
        logic.RestartGame();
    }

    public void StartGame()
    {
        logic.gameIsOver = true;
        StartCoroutine(_StartGame());
    }

    IEnumerator _StartGame()
    {

        blackScreen.ShowScreen();
        yield return new WaitForSeconds(2f);
        logic.gameIsOver = false;
        blackScreen.Idle();
    }
}
