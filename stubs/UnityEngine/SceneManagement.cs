// Stand-in for Unity's UnityEngine.SceneManagement: loading the host's registered scenes.
using UnityStub;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadSceneAsync(sceneName);
    }
}
