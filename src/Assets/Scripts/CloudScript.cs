/*
 * Scrolls a cloud left each frame while the game manager reports no game over or pause, and
 * destroys it once it reaches a fixed left x.
 */
using UnityEngine;

public class CloudScript : MonoBehaviour
{
    public GameManager logic;
    public float cloudSpeed;
    private float deathZone = -100f;

    void Start()
    {
        logic = GameObject.FindGameObjectWithTag("Manager").GetComponent<GameManager>();
    }

    void Update()
    {
        // Clouds drift even before play starts, since the running flag is not checked here.
        if(!logic.gameIsOver && !logic.gameIsPaused)
        {
            // bouger continuellement les nuages
            transform.position = transform.position + (Vector3.left * cloudSpeed) * Time.deltaTime;

            // effacer les nuages lorsqu'ils dépasse une certaine limite
            if(transform.position.x <= deathZone)
            {
                Destroy(gameObject);
            }
        }
    }
}
