using UnityEngine;

public class PanelSelectPlayer : MonoBehaviour
{
    public PanelSelectPlayer()
    {
    }
}
