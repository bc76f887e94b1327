/*
 * Home menu: stores the chosen player index and name in GameManager's statics before loading the
 * play scene, and shows the saved bullet count in three texts. Bullets persist as a string in
 * PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomeScene : MonoBehaviour
{
    public static HomeScene Instance;
    [SerializeField] Text textBullet1;
    [SerializeField] Text textBullet2;
    [SerializeField] Text textBullet3;

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        UpdateBullet();
    }

    public void Play(int pos)
    {
        GameManager.playerIdx = pos;
        GameManager.playerName = pos == 0 ? "Syrenor" : "Marioa";
        SceneManager.LoadScene("PlayScene");
    }


    public void UpdateBullet()
    {
        var bullet = GetUserBullet();
        textBullet1.text = bullet.ToString();
        textBullet2.text = bullet.ToString();
        textBullet3.text = bullet.ToString();
    }

    public static long GetUserBullet()
    {
        long res = 0;
        // A missing or unparsable value yields 0, because TryParse sets res to 0 on failure.
        long.TryParse(PlayerPrefs.GetString("user_bullet", "0"), out res);
        return res;
    }

    public static void SetUserBullet(long bullet)
    {
        PlayerPrefs.SetString("user_bullet", bullet.ToString());
    }
}
