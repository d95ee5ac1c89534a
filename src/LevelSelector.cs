/*
 * Button i stands for level i + 1 and is locked when that exceeds PlayerManager.level, so at level
 * 2 only the first two buttons are clickable. Select records the build index and loads it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class LevelSelector : MonoBehaviour
{
    public Button[] levels;
    
    private void Start() {
        int levelReached = PlayerManager.level;
        for(int i = 0; i < levels.Length; i++){
            if(i + 1 > levelReached){
                levels[i].interactable = false;
            }
        }
    }
   
    public void Select(int numberInBuild){
        GameProcessManager.currentScene = numberInBuild;
        SceneManager.LoadScene(numberInBuild);
        Destroy(GameObject.Find("Menu Theme"));
    }
}
