// Stand-in for UnityEngine.SceneManagement: scenes of the host's build list, loaded and unloaded at
// the end of the frame by the Engine host loop.
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal readonly Engine.SceneData data;

        internal Scene(Engine.SceneData data) { this.data = data; }

        public string name => data?.name;
        public int buildIndex => data == null ? -1 : data.buildIndex;
        public static bool operator ==(Scene a, Scene b) => a.data == b.data;
        public static bool operator !=(Scene a, Scene b) => a.data != b.data;
        public override bool Equals(object other) => other is Scene s && s == this;
        public override int GetHashCode() => data == null ? 0 : data.GetHashCode();
    }

    public static class SceneManager
    {
        public static int sceneCount => Engine.loaded.Count;

        public static int sceneCountInBuildSettings => Engine.buildList.Count;

        public static Scene GetSceneAt(int index) => new Scene(Engine.loaded[index]);

        public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(Engine.loaded.FirstOrDefault(s => s.buildIndex == buildIndex));

        public static Scene GetActiveScene() => new Scene(Engine.activeScene);

        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadScene(SceneUtility.GetBuildIndexByScenePath(sceneName), mode);

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Engine.QueueLoad(sceneBuildIndex, mode, null);

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var operation = new AsyncOperation();
            Engine.QueueLoad(sceneBuildIndex, mode, operation);
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) => Engine.QueueUnload(Engine.loaded.FirstOrDefault(s => s.buildIndex == sceneBuildIndex));

        public static AsyncOperation UnloadSceneAsync(Scene scene) => Engine.QueueUnload(scene.data);
    }

    public static class SceneUtility
    {
        /// <summary>Takes a scene's name or its "Assets/Scenes/&lt;name&gt;.unity" path; -1 when absent.</summary>
        public static int GetBuildIndexByScenePath(string scenePath)
        {
            for (int i = 0; i < Engine.buildList.Count; i++)
            {
                if (Engine.buildList[i].name == scenePath || GetScenePathByBuildIndex(i) == scenePath) return i;
            }
            return -1;
        }

        public static string GetScenePathByBuildIndex(int buildIndex) =>
            buildIndex >= 0 && buildIndex < Engine.buildList.Count ? $"Assets/Scenes/{Engine.buildList[buildIndex].name}.unity" : "";
    }
}
