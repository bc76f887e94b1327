/*
 * On-screen joystick: dragging moves the knob within movementRange of its start position and
 * stores a scaled direction. Update passes that direction to onJoystick every frame while
 * dragging. Pointer down invokes the begin callback, and pointer up invokes cancel and snaps the
 * knob back.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;


public class Joystick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
    public int movementRange = 100;
    private Vector3 startPos;
    private RectTransform rectTransform;

    public Action<Vector2> onJoystick;

    public Action onJoystickCancel;

    public Action onJoystickBegin;

    private bool isDrag;

    private Vector2 lastDelta;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
        startPos = rectTransform.anchoredPosition;
    }

    public void OnDrag(PointerEventData data)
    {
        isDrag = true;
        var pos = (Vector3)rectTransform.anchoredPosition;
        // Screen-pixel deltas are divided by the canvas scale factor to convert them into
        // anchored-position units.
        pos.x += data.delta.x / GetComponentInParent<Canvas>().scaleFactor;
        pos.y += data.delta.y / GetComponentInParent<Canvas>().scaleFactor;
        rectTransform.anchoredPosition = Vector3.ClampMagnitude(pos, movementRange) + startPos;
        // Anchored position divided by the range gives roughly -1 to 1 on each axis; with startPos
        // at zero, a range of 100 and an x of 50 yield 0.5.
        lastDelta = new Vector2(rectTransform.anchoredPosition.x / movementRange, rectTransform.anchoredPosition.y / movementRange);
    }

    public void OnPointerUp(PointerEventData data)
    {
        isDrag = false;
        transform.position = startPos;
        rectTransform.anchoredPosition = startPos;
        if (onJoystickCancel != null)
        {
            onJoystickCancel();
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        if (onJoystickBegin != null)
        {
            onJoystickBegin();
        }
    }

    private void Update()
    {
        if (isDrag && onJoystick != null)
        {
            onJoystick(lastDelta);
        }
    }
}
