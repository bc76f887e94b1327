/*
 * Moves a bullet along its local down axis each frame and deactivates it when it touches an enemy
 * or bound collider.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField] float speed;
    [SerializeField] public float damage = 1;
    // Update is called once per frame
    void Update()
    {
        transform.Translate(speed * Vector3.down * Time.deltaTime, Space.Self);
    }


    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.Equals("enemy"))
        {
            // Deactivated rather than destroyed, so Player.Fire can reuse it.
            gameObject.SetActive(false);
        }

        if (collision.tag.Equals("bound"))
        {
            gameObject.SetActive(false);
        }
    }
}
