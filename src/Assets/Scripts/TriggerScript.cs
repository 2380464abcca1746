using UnityEngine;

public class TriggerScript : MonoBehaviour
{
    public GameManager logic;
    private AudioSource audioSource;
    public AudioClip score;
    void Start()
    {
        logic = GameObject.FindGameObjectWithTag("Manager").GetComponent<GameManager>();
        audioSource = GetComponent<AudioSource>();
        // Saved sound volume, or the maximum when none is saved.
        audioSource.volume = PlayerPrefs.GetFloat("soundVolume", ModifySound.maxSound);
    }

    /*
     * gère la logique du score
     * si le joueur passe le triggerzone des pipes alors ajoute +1 au score 
     */
    void OnTriggerEnter2D(Collider2D collision)
    {
        // Layer 3 is set only on the game scene's bird; other bodies, and anything after game
        // over, don't score.
        if(collision.gameObject.layer == 3 && !logic.gameIsOver)
        {
            logic.AddScore();
            audioSource.PlayOneShot(score);
        }
    }
}
