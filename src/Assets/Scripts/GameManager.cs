using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Audio;
using TMPro;

public class GameManager : MonoBehaviour
{
    public GameObject gameOver;
    public GameObject beginText;
    public GameObject pauseMenu;
    public bool gameIsRunning;
    public bool gameIsOver;
    public bool gameIsPaused;
    public TextMeshProUGUI score;
    public TextMeshProUGUI bestScore;
    public int playerScore;
    public int playerBest;
    public AudioSource audioSource;
    public AudioSource musicSource;
    public AudioClip newBest;
    public AudioClip lose;
    public bool inMenu;
    public bool inTransition;

    void Start ()
    {
        if(!inMenu)
        {
            playerScore = 0;
            // OutputScore also loads playerBest, which GameOver and SaveScore compare against.
            OutputScore();
        }

        gameIsRunning = false;
        gameIsOver = false;
        gameIsPaused = false;
        // Saved volumes, or the maximums when none are saved.
        audioSource.volume = PlayerPrefs.GetFloat("soundVolume", ModifySound.maxSound);
        musicSource.volume = PlayerPrefs.GetFloat("musicVolume", ModifySound.maxMusic);
    }

    void Update()
    {
        // Ouvrir le menu lorsque le joueur appuie sur echap
        if(Input.GetKeyDown(KeyCode.Escape) && !inMenu && !gameIsOver)
        {
            if(gameIsPaused)
            {
                ClosePauseMenu();
            }

            else
            {
                OpenPauseMenu();
            }
        }
    }

    [ContextMenu("Increasing Score")]
    public void AddScore()
    {
        // Nothing here checks gameIsOver; TriggerScript does that before calling.
        playerScore++;
        score.text = playerScore.ToString();
    }

    public void RestartGame()
    {
        SceneManager.LoadScene("Game"); // Charger de nouveau la scene de jeu
    }

    public void StartMenu()
    {
        SceneManager.LoadScene("Menu"); // Afficher le menu principal
    }

    // Arreter le jeu
    public void GameOver()
    {
        gameIsOver = true;
        audioSource.Stop();
        musicSource.Stop();
        gameOver.SetActive(true); // Montrer le text de game over

        // Jouer le son de fin selon le score puis sauvegarder le score
        if(playerScore > playerBest)
        {
            audioSource.PlayOneShot(newBest);
        }

        else
        {
            audioSource.PlayOneShot(lose);
        }
        SaveScore();
    }

    // Lancer le jeu
    public void LaunchGame(Rigidbody2D rigidbody)
    {
        rigidbody.gravityScale = 1; // Activer la gravité
        gameIsRunning = true;
        beginText.SetActive(false); // Enlever le text d'arrivé
    }

    public void OpenPauseMenu()
    {
        // Only the sound source pauses; the music goes on. BirdScript freezes time when it sees
        // gameIsPaused.
        audioSource.Pause();
        gameIsPaused = true;
        pauseMenu.SetActive(true);
    }

    public void ClosePauseMenu()
    {
        audioSource.UnPause();
        gameIsPaused = false;
        pauseMenu.SetActive(false);
    }

    // enregistrer le score si il est supérieur à l'ancien score
    public void SaveScore()
    {
        if(playerScore > playerBest)
        {
            PlayerPrefs.SetInt("PlayerBest", playerScore);
            PlayerPrefs.Save();
            // Reloading sets playerBest to the saved score, so a second SaveScore for the same
            // score writes nothing.
            OutputScore();

        }  
    }

    public void OutputScore()
    {
        // GetInt gives 0 when no best has been saved.
        playerBest = PlayerPrefs.GetInt("PlayerBest");
        bestScore.text = "Best Score: " + playerBest.ToString();
    }

    /*
     * méthode appelé pour quitter le jeu
     * fonctionne uniquement dans un build
     */
    public void QuitGame()
    {
        Application.Quit();
    }
}
