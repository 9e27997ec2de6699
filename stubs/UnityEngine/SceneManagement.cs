// Stand-in for UnityEngine.SceneManagement: scenes are names whose root behaviour the host registered.
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		private readonly string sceneName;

		internal Scene(string sceneName)
		{
			this.sceneName = sceneName;
		}

		public string name
		{
			get { return sceneName ?? ""; }
		}
	}

	public class SceneManager
	{
		public static Scene GetActiveScene()
		{
			return new Scene(Engine.activeScene);
		}

		public static void LoadScene(string sceneName)
		{
			Engine.RequestScene(sceneName);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return Engine.RequestScene(sceneName);
		}
	}
}
