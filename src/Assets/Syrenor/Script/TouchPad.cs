/*
 * Tracks the latest pointer position while the pad is held and passes it to onTouch every frame;
 * onPointerUp fires on release. Player uses these callbacks for aiming and firing.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;


public class TouchPad : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
{
    public Action<Vector3> onTouch;
    public Action onPointerUp;
    private bool isTouch;
    private float scaleFactor;
    private Vector3 touchPos = Vector3.zero;
    void Start()
    {
        scaleFactor = GetComponentInParent<Canvas>().scaleFactor;
    }

    public void OnDrag(PointerEventData eventData)
    {
        touchPos = eventData.position;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        isTouch = true;
        touchPos = eventData.position;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        isTouch = false;
        if (onPointerUp != null)
        {
            onPointerUp();
        }
    }

    void Update()
    {
        if (isTouch && onTouch != null)
        {
            // Called every frame, not only on movement, so a held touch keeps aiming and firing.
            onTouch(touchPos);
        }
    }
}
