/*
 * Drives one pooled enemy: each frame it turns toward the player and walks at it until a trigger
 * starts an attack or its death. Bullet hits subtract damage, and at zero health a death coroutine
 * scores, plays the death animation and deactivates the object after a second. Touching the player
 * starts a loop that hits it once a second, and leaving stops it. SpawnEnemy reactivates pooled
 * objects and calls Reset to restore health and flags.
 */
using System.Collections;
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public float maxHearth;
    public float speed;
    public float damage;
    public string zomName;
    public Transform collider;
    private float health;
    private Player player;
    private bool isAttack;
    private bool isDeath;
    private GameManager gameManager;
    private Animator animator;
    private Coroutine coroutineAttack;

    void Start()
    {
        Reset();
        player = FindObjectOfType<Player>();
        animator = GetComponent<Animator>();
        gameManager = FindObjectOfType<GameManager>();
        animator.Play($"{zomName}_Charactor_Idle");
    }

    // Update is called once per frame
    void Update()
    {
        if (!isAttack && !isDeath)
        {
            var dir = player.transform.position - transform.position;
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // Adds 90 degrees to the atan2 angle; a player directly to the right gives 0, so the
            // rotation is 90.
            transform.rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);

            var plPosOffset = player.transform.position;
            // Targets a point one unit right of the player rather than its centre.
            plPosOffset.x += 1;
            transform.position = Vector3.MoveTowards(transform.position, plPosOffset, Time.deltaTime * speed);
        }

    }

    public void Reset()
    {
        health = maxHearth;
        // Re-enables the child collider that Death switches off, so a reused enemy can be hit
        // again.
        collider.gameObject.SetActive(true);
        isAttack = false;
        isDeath = false;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag.Equals("bullet"))
        {
            var bullet = collision.GetComponent<Bullet>();
            health -= bullet.damage;
            if (health <= 0)
            {
                StartCoroutine(Death());
            }
        }

        if (collision.tag.Equals("player"))
        {
            isAttack = true;
            coroutineAttack = StartCoroutine(Attack());
        }

    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag.Equals("player"))
        {
            isAttack = false;
            StopCoroutine(coroutineAttack);
            animator.Play($"{zomName}_Charactor_Idle");
        }
    }

    IEnumerator Attack()
    {
        while (isAttack)
        {
            player.MinusHealth(damage);
            animator.Play($"{zomName}_Charactor_Attack");
            yield return new WaitForSeconds(1.0f);
        }
    }

    IEnumerator Death()
    {
        gameManager.AddScore();
        isDeath = true;
        collider.gameObject.SetActive(false);
        animator.Play($"{zomName}_Charactor_Death");
        yield return new WaitForSeconds(1.0f);
        gameObject.SetActive(false);
    }


}
