/*
 * Menu button handlers: PlayGame creates the loading screen that drives the later scene steps,
 * then loads PlayerUI; QuitGame logs and quits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Menu {
    public class MainMenu : MonoBehaviour
    {
        [SerializeField] private GameObject loadingScreen;

        public void PlayGame() {
            Instantiate(loadingScreen);
            SceneManager.LoadSceneAsync("PlayerUI");
        }
        
        public void QuitGame() {
            Debug.Log("Quit");
            Application.Quit();
        }
    }
}
