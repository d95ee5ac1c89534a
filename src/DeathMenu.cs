/*
 * Shows the death panels and freezes time once PlayerManager.isDied is set; Menu saves progress,
 * resets shared player state, restores the time scale and loads scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


public class DeathMenu : MonoBehaviour
{
    public GameObject deathMenuBackground, deathMenuUI, deathText;

    private void Update() {
        if(PlayerManager.isDied){
            deathMenuBackground.SetActive(true);
            deathMenuUI.SetActive(true);
            deathText.SetActive(true);
            Time.timeScale = 0;     
        }
    }
    public void Menu(){
        GameProcessManager.ExportGameProgress();
        PlayerManager.Default();
        Time.timeScale = 1f;
        SceneManager.LoadScene(0);
    }
}
