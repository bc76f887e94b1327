/*
 * Controls the hero: Start wires joystick and touch pad callbacks that move it, aim it and start
 * or stop firing. A state field with idle, walk and fire values decides which animation plays and
 * keeps movement from overriding the firing animation. Fire runs as a coroutine that reuses
 * inactive bullets under tfBullets or creates new ones, and it spends one stored bullet per shot
 * through GameManager. Enemies call MinusHealth, which updates the slider and triggers game over
 * once.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    private enum State
    {
        IDLE,
        WALK,
        RIFFLE
    }
    [SerializeField] Animator animator;
    [SerializeField] Joystick joystick;
    [SerializeField] float speed;
    [SerializeField] TouchPad touchPad;
    [SerializeField] GameObject bulletPrefab;
    [SerializeField] Transform tfBullets;
    [SerializeField] Transform bulletPoint;
    [SerializeField] Slider sliderHealth;
    private GameManager gameManager;
    [SerializeField] private float maxHealth = 100f;
    private float health;
    private State state;
    private Coroutine coroutineFire;
    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
        health = maxHealth;
        sliderHealth.value = health / maxHealth;
        joystick.onJoystick = (delta) =>
        {
            var pos = transform.localPosition;
            pos.x += delta.x * speed * Time.deltaTime;
            pos.y += delta.y * speed * Time.deltaTime;

            // Clamps the local position to a 1280 by 720 box centred on the parent origin; for
            // example, x 700 becomes 640.
            if (pos.x > 640)
            {
                pos.x = 640f;
            }
            else if (pos.x < -640f)
            {
                pos.x = -640f;
            }

            if (pos.y > 360)
            {
                pos.y = 360f;
            }
            else if (pos.y < -360f)
            {
                pos.y = -360f;
            }
            transform.localPosition = pos;

            // Switches to walk only from idle, so walking never replaces the firing animation and
            // the walk clip does not restart every frame.
            if (state != State.RIFFLE && state != State.WALK)
            {
                animator.Play("man_charactor_walk");
                state = State.WALK;
            }
        };
        joystick.onJoystickCancel = () =>
        {
            if (state != State.RIFFLE)
            {
                state = State.IDLE;
                animator.Play("man_charactor");
            }
        };

        touchPad.onTouch = (point) =>
        {
            var touchPos = Camera.main.ScreenToWorldPoint(point);
            var heroPos = transform.position;
            var dir = touchPos - heroPos;
            float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // Only the animator's transform is rotated, and Fire copies that rotation to each
            // bullet so shots travel toward the touch.
            animator.transform.rotation = Quaternion.AngleAxis(angle + 90, Vector3.forward);

            // The touch pad calls this every frame while it is held; the state check keeps a
            // single Fire coroutine running.
            if (state != State.RIFFLE && gameManager.CanFire())
            {
                animator.Play("man_charactor_fire");
                state = State.RIFFLE;
                coroutineFire = StartCoroutine(Fire());
            }
        };

        touchPad.onPointerUp = () =>
        {
            if (coroutineFire != null)
            {
                StopCoroutine(coroutineFire);
            }
            animator.Play("man_charactor");
            state = State.IDLE;
        };

    }


    IEnumerator Fire()
    {
        if (gameManager.CanFire())
        {
            while (state == State.RIFFLE)
            {
                if (gameManager.CanFire())
                {
                    GameObject obj = null;
                    // Pool search: the first inactive child is reused, and a new bullet is
                    // instantiated only when every child is active.
                    foreach (Transform item in tfBullets)
                    {
                        if (!item.gameObject.activeSelf)
                        {
                            obj = item.gameObject;
                            break;
                        }
                    }
                    if (obj == null)
                    {
                        obj = Instantiate(bulletPrefab, tfBullets);
                    }
                    obj.SetActive(true);
                    obj.transform.position = bulletPoint.position;
                    obj.transform.rotation = animator.transform.rotation;
                    gameManager.MinusBullet();
                }
                // Gives about eight shots per second; if bullets run out mid-burst, the loop keeps
                // ticking without firing.
                yield return new WaitForSeconds(0.12f);
            }
        }
    }

    public void MinusHealth(float damage)
    {
        health -= damage;
        sliderHealth.value = health / maxHealth;
        // The isGameOver check keeps GameOver from running again on later hits.
        if (health <= 0 && !gameManager.isGameOver)
        {
            gameManager.GameOver();
        }

    }
}
