// Stand-in for Unity's event system: the host sends the events.
namespace UnityEngine.EventSystems;

public class PointerEventData
{
    public Vector2 position, delta;
}

public interface IPointerDownHandler
{
    void OnPointerDown(PointerEventData eventData);
}

public interface IPointerUpHandler
{
    void OnPointerUp(PointerEventData eventData);
}

public interface IDragHandler
{
    void OnDrag(PointerEventData eventData);
}
