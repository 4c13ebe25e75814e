/*
 * Persistent loading object that chains scene loads through scene events. When the PlayerUI scene
 * loads, it adds the play scene additively; when the play scene loads, it unloads the menu scene.
 * Once the menu scene is unloaded, it destroys itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Menu
{
    public class LoadingScreen : MonoBehaviour
    {
        [SerializeField] private string playerUi = "PlayerUI";
        [SerializeField] private string playScene;
        [SerializeField] private string menuScene = "MainMenu";

        /// <summary>
        /// Surviving scene loads keeps the handlers alive while the sequence runs.
        /// </summary>
        private void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            // Subscribing in Start means this object does not see scene loads that complete before
            // its first frame.
            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (scene.name == playerUi)
            {
                SceneManager.LoadSceneAsync(playScene, LoadSceneMode.Additive);
            }

            if (scene.name == playScene)
            {
                SceneManager.UnloadSceneAsync(menuScene);
            }
        }

        private void OnSceneUnloaded(Scene scene)
        {
            if (scene.name != menuScene)
            {
                return;
            }

            Destroy(gameObject);
        }

        private void OnDestroy()
        {
            // The scene events are static, so a removed loading screen must not answer the next
            // game's loads.
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }
    }
}
