/*
 * Drives the main menu: shows the stored best score, can reset it to zero, and opens or closes the
 * options and sound panels by setting an "open" bool on their animators.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
public class MainMenu : MonoBehaviour
{
    public TextMeshProUGUI personalBest;
    public Animator optionsAnimator;
    public GameObject options;
    public Animator soundAnimator;
    public GameObject sounds;

    void Start()
    {
        OutputBestScore();
        // Both panels start at zero scale, so they are invisible before any animation runs.
        options.transform.localScale = Vector3.zero;
        sounds.transform.localScale = Vector3.zero;
    }

    // Output le score
    public void OutputBestScore()
    {
        // A missing key reads as 0, so a fresh install shows a best of 0.
        int score = PlayerPrefs.GetInt("PlayerBest");
        personalBest.text = "PERSONAL BEST: " + score.ToString();
    }

    // Reset best score
    public void ResetBestScore()
    {
        // Writes 0 and refreshes the label at once; the game manager reads this same key.
        PlayerPrefs.SetInt("PlayerBest", 0);
        OutputBestScore();
    }

    // Open menu
    public void OpenOptions()
    {
        optionsAnimator.SetBool("open",true);
    }

    // close menu
    public void CloseOptions()
    {
        StartCoroutine(CloseOption());
    }

    IEnumerator CloseOption()
    {
        optionsAnimator.SetBool("open",false);
        
        yield return new WaitForSeconds(1f);
    }
    // Open menu
    public void OpenSound()
    {
        soundAnimator.SetBool("open", true);
    }

    public void CloseSound()
    {
        StartCoroutine(CloseSoundMenu());
    }

    IEnumerator CloseSoundMenu()
    {

        soundAnimator.SetBool("open", false);

        yield return new WaitForSeconds(1f);
    }
}
