/*
 * Drives the main menu: it blocks play until a nickname is accepted, then sends the player to a
 * level, the level list or help. Start marks the first start and resets the current scene to zero.
 * AcceptNickname checks the entered name, stores it and loads saved progress. ExitGame uses the
 * enabled state of the play button to choose how to close.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class MainMenu : MonoBehaviour {
    [SerializeField] private Button play;
    [SerializeField] private Button levelSelector;
    [SerializeField] private TMP_InputField input;
    [SerializeField] private GameObject error;

    void Start() {
        GameProcessManager.isFirstStart = true;
        GameProcessManager.currentScene = 0;
        GameProcessManager.OpenHelp();
        // Both buttons stay disabled until AcceptNickname accepts a name.
        play.enabled = false;
        levelSelector.enabled = false;
    }

    public void PlayCurrentLevel() {
        // Level scenes begin at build index 2, so level 3 loads scene 5.
        GameProcessManager.currentScene = PlayerManager.level + 2;
        SceneManager.LoadScene(GameProcessManager.currentScene);
        Destroy(GameObject.Find("Menu Theme"));
    }

    public void OpenLevelsList() {
        SceneManager.LoadScene(2);
    }

    public void OpenHelpMenu() { 
        GameProcessManager.currentScene = 1;
        GameProcessManager.OpenHelp();
    }

    public void AcceptNickname() {
        // The first character must be an ASCII letter or digit, and the rest may be any \w
        // character.
        string pattern = @"^[A-Za-z0-9]\w*$";

        // The length check runs first, so "ab" gets the length message even though it matches the
        // pattern.
        if(input.text.Length < 4 || input.text.Length > 15) {
            error.SetActive(true);
            error.GetComponentInChildren<TextMeshProUGUI>().text = "Nickname must be between 4 and 15 characters.";
        } else if(!Regex.IsMatch(input.text, pattern)) {
            error.SetActive(true);
            error.GetComponentInChildren<TextMeshProUGUI>().text = "Nickname must contains only latin letters and digits.";
        } else {
            error.SetActive(false);
            GameProcessManager.nickname = input.text;
            play.enabled = true;
            levelSelector.enabled = true;
            GameProcessManager.ImportGameProgress(); 
        }     
    }

    public void ExitGame() {
        // An enabled play button means a nickname was accepted, so GameProcessManager.Exit runs;
        // otherwise the application quits directly.
        if(play.enabled) {
            GameProcessManager.Exit();
        } else {
            Application.Quit();
        }
    }
}
