using UnityEngine;

public class BirdScript : MonoBehaviour
{
    public GameManager logic;
    public Animator anim;
    private Rigidbody2D rb;
    private AudioSource audioSource;
    public float upSpeed;
    public AudioClip flap;
    public AudioClip bouncingSound;
    private Vector3 pausedVelocity = Vector3.zero;
    private bool inMenu;

    void Start()
    {
        // Needs an object tagged Manager in the scene; without one, GetComponent is called on null
        // and throws.
        logic = GameObject.FindGameObjectWithTag("Manager").GetComponent<GameManager>();

        // Verificar le menu
        inMenu = logic.inMenu;

        // Récupérer le composant de l'object pour jouer un sons par rapport à l'object
        audioSource = GetComponent<AudioSource>();

        // Mettre à jour les propriétés persistante du sons
        audioSource.volume = PlayerPrefs.GetFloat("birdVolume", ModifySound.maxBird);

        anim  = GetComponent<Animator>();

        // Récupérer le rigidbody de l'object 
        rb = GetComponent<Rigidbody2D>();

        // Mettre la gravité à 0 et rendre l'object idle avant la jouabilité
        rb.gravityScale = 0;
        rb.Sleep();
    }

    // Update is called once per frame
    void Update()
    {
        if(!inMenu)
        {
            // pause le temps et envoyer l'état de vélocité avant la pause
            if (logic.gameIsPaused && Time.timeScale == 1)
            {
                pausedVelocity = rb.velocity;
                rb.Sleep();
                rb.gravityScale = 0;
                Time.timeScale = 0;
            }

            // remettre le temps à la normal et renvoyer la vélocité
            else if(!logic.gameIsPaused && Time.timeScale == 0)
            {
                // A pause taken before the first Space must not switch gravity on.
                rb.gravityScale = logic.gameIsRunning ? 1 : 0;
                rb.velocity = pausedVelocity;
                Time.timeScale = 1;
            }

            // si le jeu n'est pas fini permettre au joueur de donner des commande (espace)
            if(!logic.gameIsOver && !logic.gameIsPaused && Input.GetKeyDown(KeyCode.Space))
            {
                // The first Space launches the round and the same press also jumps.
                if(!logic.gameIsRunning)
                {
                    anim.enabled = false;
                    logic.LaunchGame(rb);
                }
                // faire sauté le joueur
                    Jump();
            }
        }
    }

    // regarder si il y a une collision. Si il y en a le jeu est désactivé
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(!logic.gameIsOver)
        {
            rb.AddForce(Vector2.left * 5f);
            logic.GameOver();
        }

        // Played on every collision, also after game over, such as hitting the ground.
        Scream();
    }

    // donne un elan du bas vers le haut de facon instantané 
    public void Jump()
    {
        FlapSound();
        // The speed is replaced, not added to: a jump gives the same 5 upward however fast the
        // bird was falling.
        rb.velocity = Vector2.up * upSpeed;
    }

    // envoyer des message pour l'animation du birb en utilisant l'animator
    public void LaunchFlyingAnim()
    {
        anim.SetBool("LaunchGame", true);
    }

    // faire chanté les sound d'ailes du birb
    public void FlapSound()
    {
        audioSource.PlayOneShot(flap);
    }

    // faire chanter le son de l'impacte
    public void Scream()
    {
        audioSource.PlayOneShot(bouncingSound);
    }
}
