using UnityEngine;

public class SpawnScript : MonoBehaviour
{
    public GameManager logic;
    public float spawnRate = 2;
    // Definir la hauteur de déplacement selon l'écran. ajuster en fonction de la position en y du spawner.
    public float heightOffset = 8;
    public GameObject pipe;
    private float timer;

    void Start()
    {
        logic = GameObject.FindGameObjectWithTag("Manager").GetComponent<GameManager>();
    }

    // Update is called once per frame
    void Update()
    {
        // The timer also grows before the round starts, so the first pipe comes as soon as the
        // round runs if spawnRate has already passed.
        timer += Time.deltaTime; // Rajouter du temps au timer par registre de frame image

        if (logic.gameIsRunning && !logic.gameIsOver && !logic.gameIsPaused && timer >= spawnRate)
        {
            SpawnPipe();
        }
    }

    /*  
     *  faire apparaitre les pipes en fonction de la vitesse du spawning, 
     *  Attention c'est égalment ce script qui va controler l'espacement des pipe en y
     *  Le plus la valeur de l'espacement est grand, le moins le pipe seront proche sur l'écran.
     */
    private void SpawnPipe()
    {
        timer = 0;

        // The pipe's centre lands between -8 and 8, so its gap, from y-4 to y+4, lies between -12
        // and 12.
        Instantiate(pipe, new Vector3(transform.position.x, Random.Range(-heightOffset, heightOffset)), transform.rotation);
    }
}
