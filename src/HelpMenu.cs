/*
 * Switches between help pages, with at most one of six panels active after each open call, and
 * unloads build scene 1 when closed.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
public class HelpMenu : MonoBehaviour
{   
    public GameObject helpMenuBackground, helpMenuUI;
    public GameObject startMenu, controls, characters, enemies, shop, pause;
    public TextMeshProUGUI exit;
    /// <summary>
    /// The exit button is relabelled "Play" only on the first start; clearing the flag keeps later
    /// openings on the original label.
    /// </summary>
    private void Start() {
        if(GameProcessManager.isFirstStart){
            exit.text = "Play";
            GameProcessManager.isFirstStart = false;
        }
        
    }

    public void openStartMenu(){
       deactivateAll();
       startMenu.SetActive(true);
    }
    public void openControls(){
        deactivateAll();
        controls.SetActive(true);
    }
    public void openCharacters(){
        deactivateAll();
        characters.SetActive(true);
    }
     public void openEnemies(){
        deactivateAll();
        enemies.SetActive(true);
    }
     public void openShop(){
        deactivateAll();
        shop.SetActive(true);
    }
    public void openPause(){
        deactivateAll();
        pause.SetActive(true);
    }
    /// <summary>
    /// Unloads the scene at build index 1 asynchronously, not by name.
    /// </summary>
    public void closeHelpMenuUI(){
        SceneManager.UnloadSceneAsync(1);
    }
    /// <summary>
    /// Every open method calls this first, so only the newly chosen panel remains active.
    /// </summary>
    private void deactivateAll(){
        startMenu.SetActive(false);
        controls.SetActive(false);
        characters.SetActive(false);
        enemies.SetActive(false);
        shop.SetActive(false);
        pause.SetActive(false);
    }
}
