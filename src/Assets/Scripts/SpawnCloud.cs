using UnityEngine;

public class SpawnCloud : MonoBehaviour
{
    public GameManager logic;
    public float spawnRate = 5f;
    public GameObject cloud;

    private float timer;

    // Start se produit avant la premier frame
    void Start()
    {
        logic = GameObject.FindGameObjectWithTag("Manager").GetComponent<GameManager>();
        // One cloud spawns immediately, whatever the game state.
        SpawnBackCloud();
    }
    // Update est appelé une fois par frame image
    void Update()
    {
        // The timer keeps counting while paused or over, so a cloud spawns at once on resume if
        // spawnRate has already elapsed.
        timer += Time.deltaTime; // Rajouter du temps au timer par registre de frame image

        if(!logic.gameIsOver && !logic.gameIsPaused && timer >= spawnRate)
        {
            SpawnBackCloud();
        }
    }

    // fait apparaitre les nuages à l'arrière des pipes pour créer de la profondeur.
    private void SpawnBackCloud()
    {
        timer = 0;
        float newMax = 12f;
        float newMin = -5f;

        // The two-argument Vector3 leaves z at 0. Height is random between -5 and 12.
        Instantiate(cloud, new Vector3(transform.position.x, Random.Range(newMin, newMax)), transform.rotation);
    }
}
