/*
 * Static game-flow helpers that load scenes and copy player state between the static PlayerManager
 * fields and the save file through one shared JsonController, keyed by the static nickname.
 * Progress is exported on quit and each time the application pauses. It is imported only when a
 * save exists for the nickname and is not marked dead.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameProcessManager : MonoBehaviour
{
    private static JsonController jsonController = new JsonController();
    public static int currentScene;
    public static bool isFirstStart;
    public static string nickname;
    public static void OpenHelp()
    {
        // The additive load keeps the current scene open underneath the help scene at build index
        // 1.
        SceneManager.LoadScene(1, LoadSceneMode.Additive);
    }

    public static void Exit()
    {
        ExportGameProgress();
        Application.Quit();
    }

    private void OnApplicationPause(bool pause)
    {
        ExportGameProgress();
    }

    public static void NextLevel()
    {
        PlayerManager.ResetPotions();
        // The scene index is the level plus 2, so level 1 loads build index 3.
        SceneManager.LoadScene(2 + PlayerManager.level);
    }

    public static void ImportGameProgress()
    {
        var result = jsonController.GetSaveByNickname(nickname);
        if(result.Item1 && (!result.Item2.isDead))
        {
            var playerInfo = result.Item2;

            PlayerManager.activeCharacter = playerInfo.currentCharacter;
            PlayerManager.lives = playerInfo.hp;
            PlayerManager.level = playerInfo.level;

            // A stored level of 3, which LevelComplete sets after the last level, is loaded back
            // as level 2.
            if (playerInfo.level == 3)
            {
                PlayerManager.level = 2;
            }

            PlayerManager.speed = playerInfo.speed;
            PlayerManager.jumpForce = playerInfo.jumpForce;
            PlayerManager.damage = playerInfo.attack;
            PlayerManager.speedPotionCount = playerInfo.potionSpeed;
            PlayerManager.jumpPotionCount = playerInfo.potionJump;
            PlayerManager.attackPotionCount = playerInfo.potionAttack;
            PlayerManager.hpPotionCount = playerInfo.potionHP;
            PlayerManager.numberOfCoins = playerInfo.coins;
            Timer.timer = playerInfo.time;

            PlayerManager.ChangeCharacter();
        }
    }

    public static void ExportGameProgress()
    {
        // Timer.timer is not passed here because JsonController.Save reads it directly.
        jsonController.Save(nickname, PlayerManager.activeCharacter, PlayerManager.lives, PlayerManager.level, PlayerManager.speed, PlayerManager.jumpForce, PlayerManager.damage, PlayerManager.speedPotionCount, PlayerManager.jumpPotionCount, PlayerManager.attackPotionCount, PlayerManager.hpPotionCount, PlayerManager.numberOfCoins, PlayerManager.isDied);
    }
}
