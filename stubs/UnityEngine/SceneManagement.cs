// Stand-in for Unity's scene manager (UnityEngine.SceneManagement), a plain stand-in: at the end of the
// frame the scene's objects, but for those kept by DontDestroyOnLoad, give way to what the builder that
// the host registered under the scene's name makes.
namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static void LoadScene(string sceneName) {
			LoadSceneAsync(sceneName);
		}

		public static AsyncOperation LoadSceneAsync(string sceneName) {
			// The load ends with this frame; Unity's asynchronous load may take several frames.
			Host.nextScene = sceneName;
			return Host.loading = new AsyncOperation();
		}
	}
}
