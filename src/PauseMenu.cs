/*
 * Toggles pause with Escape by showing the overlay and setting Time.timeScale to zero. Menu saves
 * progress, resets the player and returns to scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour {
    public GameObject pauseMenuBackground;
    public GameObject pauseMenuUI;
    public static bool isGamePaused;

    void Update() {
        if(Input.GetKeyDown(KeyCode.Escape)) {
            if(isGamePaused) {
                Resume();
            } else {
                Pause();
            }
        }
    }
    
    public void Resume() {
        pauseMenuBackground.SetActive(false);
        pauseMenuUI.SetActive(false);
        Time.timeScale = 1f;
        isGamePaused = false;
    }

    void Pause() {
        pauseMenuBackground.SetActive(true);
        pauseMenuUI.SetActive(true);
        // With a time scale of zero, scaled time stops, but Update still runs, so Escape can
        // resume.
        Time.timeScale = 0f;
        isGamePaused = true;
    }

    public void Menu() {
        GameProcessManager.ExportGameProgress();
        PlayerManager.Default();
        // Time.timeScale and the static flag are global and survive scene loads, so both are reset
        // before the menu loads.
        Time.timeScale = 1f;
        isGamePaused = false;
        SceneManager.LoadScene(0);
    }
}
