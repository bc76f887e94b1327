// Stand-in for Unity's UI: nothing is drawn.
using System;

namespace UnityEngine.UI;

public class Text : MonoBehaviour
{
    public string text;
}

public class Slider : MonoBehaviour
{
    float held;

    public float value
    {
        get => held;
        // Range fixed at 0 to 1, lacking minValue/maxValue.
        set => held = Math.Clamp(value, 0, 1);
    }
}

public class Button : MonoBehaviour
{
    public ButtonClickedEvent onClick = new();

    public class ButtonClickedEvent
    {
        Action calls;

        public void AddListener(Action call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }
}
