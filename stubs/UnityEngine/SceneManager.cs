// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene) and UnityEngine.AsyncOperation:
// scenes are built by the builders the views register with Engine.RegisterScene.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            Scene s = new Scene();
            s.name = Engine.activeScene;
            return s;
        }

        // Takes effect at the end of the frame (at once outside Engine.Frame).
        public static void LoadScene(string sceneName)
        {
            Engine.LoadScene(sceneName);
        }

        // Loads at the end of the frame; the operation is done after that.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return Engine.LoadSceneAsync(sceneName);
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal readonly string sceneName;
        internal bool isDone;

        internal AsyncOperation(string sceneName)
        {
            this.sceneName = sceneName;
        }
    }
}
