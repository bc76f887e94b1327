/*
 * Sets up the play scene from static choices made on the home scene: it shows one of two player
 * objects, the name and the stored bullet count. It holds score and bullets for the match, updates
 * both score texts and the bullet text, and writes the bullets back to PlayerPrefs when destroyed,
 * such as on returning home.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    public static string playerName;
    public static int playerIdx = 0;
    public Player player0;
    public Player player1;
    public Text textName;
    public Text textScore;
    public Text textBullet;
    public Text textScore2;
    public GameObject panelGameOver;
    private int score;
    private long bullet;

    public bool isGameOver = false;
    private void Awake()
    {
        if (playerIdx == 0)
        {
            player0.gameObject.SetActive(true);
            player1.gameObject.SetActive(false);
        }
        else
        {
            player0.gameObject.SetActive(false);
            player1.gameObject.SetActive(true);
        }
        textName.text = playerName;
        bullet = HomeScene.GetUserBullet();
        textBullet.text = bullet.ToString();
        textScore.text = score.ToString();
        textScore2.text = score.ToString();
    }


    private void OnDestroy()
    {
        HomeScene.SetUserBullet(bullet);
    }


    public void AddScore()
    {
        score++;
        textScore.text = score.ToString();
        textScore2.text = score.ToString();
    }


    public void MinusBullet()
    {
        // Count never goes below zero; CanFire gates Player's firing on the same value.
        if (bullet > 0)
        {
            bullet--;
        }
        textBullet.text = bullet.ToString();
    }

    public bool CanFire()
    {
        return bullet > 0;
    }

    public void GameOver()
    {
        // Read by Player and SpawnEnemy to stop repeating game over and spawning.
        isGameOver = true;
        panelGameOver.SetActive(true);
    }


    public void GoToHome()
    {
        SceneManager.LoadScene("HomeScene");
    }
}
