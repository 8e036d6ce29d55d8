// Stand-in for UnityEngine.SceneManagement.SceneManager (Unity engine): asynchronous scene loads through Engine.
namespace UnityEngine.SceneManagement
{
    public partial class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            AsyncOperation op = new AsyncOperation { sceneIndex = sceneBuildIndex };
            Engine.sceneLoads.Add(op);
            return op;
        }
    }
}
