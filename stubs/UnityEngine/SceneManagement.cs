// Stand-in for UnityEngine.SceneManagement (not Unity's): the engine loads the scene at the start
// of the next frame; the host's builder for that index makes its objects.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) =>
            Engine.loading = new AsyncOperation { scene = sceneBuildIndex };
    }
}
