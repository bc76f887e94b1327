/*
 * Spawns enemies at the tfEnemies position on a repeating timer and reuses inactive children
 * before instantiating new ones. Once the game is over, it hides all enemies and stops the timer.
 */
using UnityEngine;

public class SpawnEnemy : MonoBehaviour
{
    public Transform tfEnemies;
    public float time;
    public float rateMin;
    public float rateMax;
    public GameObject enemyPrefab;
    public GameManager gameManager;

    // Start is called before the first frame update
    void Start()
    {
        // The interval is drawn once, between rateMin and rateMax, and stays fixed; the first
        // spawn comes after time seconds.
        InvokeRepeating("CreateEnemy", time, Random.Range(rateMin, rateMax));
        gameManager = FindObjectOfType<GameManager>();
    }


    private void CreateEnemy()
    {
        if (gameManager.isGameOver)
        {
            foreach (Transform item in tfEnemies)
            {
                item.gameObject.SetActive(false);
            }
            CancelInvoke();
        }
        else
        {
            GameObject obj = null;
            foreach (Transform item in tfEnemies)
            {
                if (!item.gameObject.activeSelf)
                {
                    obj = item.gameObject;
                    break;
                }
            }
            if (obj == null)
            {
                obj = Instantiate(enemyPrefab, tfEnemies);
            }

            obj.SetActive(true);
            obj.transform.position = tfEnemies.position;
            // Reset restores health and the collider for reused enemies.
            obj.GetComponent<Enemy>().Reset();
        }

    }
}
