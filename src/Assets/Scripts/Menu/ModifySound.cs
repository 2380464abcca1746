using UnityEngine;
using UnityEngine.UI;

// modifier les sons
public class ModifySound : MonoBehaviour
{
    public Scrollbar soundScroll; // Chercher le slider du volume de sound
    public Scrollbar musicScroll; // Chercher le slider du volume de music

    public Scrollbar birdScroll; // Chercher le slider du volume de bird
    public float soundVolume;
    public float musicVolume;
    public float birdVolume;
    public AudioSource soundSource;
    public AudioSource musicSource;
    public AudioSource birdSource;
    public GameObject logic;
    public const float maxMusic = 0.25f;
    public const float maxSound = 1f;
    public const float maxBird = 1f;


    void Start()
    {
        // This relies on component order on logic: the first AudioSource is sound effects, the
        // second is music. birdSource is not taken from here.
        AudioSource[] sound = logic.GetComponents<AudioSource>();
        soundSource = sound[0];
        musicSource = sound[1];
    }

    public void SetTempValue()
    {
        // Scrollbars run 0 to 1, so each volume is divided by its maximum. Music at 0.125 with max
        // 0.25 gives 0.5.
        soundScroll.value = soundSource.volume / maxSound;
        musicScroll.value = musicSource.volume / maxMusic;
        birdScroll.value = birdSource.volume / maxBird;
    }

    // change le son dans le playerpref
    public void ChangeSound()
    {
        PlayerPrefs.SetFloat("soundVolume", soundSource.volume);
        PlayerPrefs.SetFloat("musicVolume", musicSource.volume);
        PlayerPrefs.SetFloat("birdVolume", birdSource.volume);
        PlayerPrefs.Save();
        StopChange();
    }
    // Change le volume en temps réél. set le volume à la valeur que le scrollbar possède.
    public void ChangeSoundTemp()
    {
        // This is the inverse of SetTempValue. A music scroll of 0.5 gives 0.25 * 0.5 = 0.125, so
        // music never exceeds 0.25.
        soundSource.volume = maxSound * soundScroll.value;
        musicSource.volume = maxMusic * musicScroll.value;
        birdSource.volume = maxBird * birdScroll.value;
    }
    // remplace le volume temp par le volume sauvegardé
    public void StopChange()
    {
        // Missing keys fall back to each maximum, so unsaved settings play at full allowed volume.
        soundSource.volume = PlayerPrefs.GetFloat("soundVolume", maxSound);
        musicSource.volume = PlayerPrefs.GetFloat("musicVolume", maxMusic);
        birdSource.volume = PlayerPrefs.GetFloat("birdVolume", maxBird);
    }
}
