// Stand-in for Unity's scene loading: the host builds the scenes.
using System.Linq;

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static void LoadScene(string sceneName)
    {
        foreach (var g in GameObject.all.Where(g => g.transform.parent == null && !g.kept).ToList())
        {
            Object.Destroy(g);
        }
        Engine.scenes[sceneName]();
        Engine.Wake();
    }
}
