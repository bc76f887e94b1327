/*
 * Keeps the first instance alive across scene loads; any later copy is destroyed through a static
 * flag that all instances share.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{

    public static bool inited = false;
    private void Awake()
    {
        if (!inited)
        {
            DontDestroyOnLoad(gameObject);
            inited = true;
        }
        else
        {
            Destroy(gameObject);
        }
    }

}
