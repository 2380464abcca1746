using UnityEngine;

public class PipeScript : MonoBehaviour
{
    
    public GameManager logic;
    /// <summary>
    /// This is public, so a value set in the inspector replaces -40.
    /// </summary>
    public float deathZone = -40;
    public float pipeSpeed;
    void Start()
    {
        logic = GameObject.FindGameObjectWithTag("Manager").GetComponent<GameManager>();
    }

    void Update()
    {
        // Unlike clouds, pipes also wait for gameIsRunning, so they stay still before play starts.
        if(logic.gameIsRunning && !logic.gameIsOver && !logic.gameIsPaused)
        {
            // déplacer les pipes des deux coté vers gauche continuellement jusqu'a ce que le pipe atteigne la limite fixer a '-40' ou ' toute autre valeur'
            transform.position = transform.position + (Vector3.left * pipeSpeed) * Time.deltaTime;

            // supprimer les pipe quand il a atteint une limite (deathZone == -40)
            if(transform.position.x <= deathZone)
            {
                Destroy(gameObject);
            }
        }
    }
}
