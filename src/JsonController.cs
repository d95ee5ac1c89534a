/*
 * Stores one player record per nickname, written as one JSON object per line in Save.json under
 * the persistent data path. If the nickname already has a record, Save rewrites the file, keeping
 * the other players' lines and appending the updated record last. Otherwise it appends a new line,
 * or creates the file if there is none. Reads parse each line with Newtonsoft and compare
 * nicknames, while writes serialize with Unity's JsonUtility.
 */
using System;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class JsonController
{
    /// <summary>
    /// One PlayerInfo instance is reused, and each Save call overwrites its fields.
    /// </summary>
    private PlayerInfo player = new PlayerInfo();
    private string path;
    public void Save(string nickname, string currentCharacter, int hp, int level, float speed, float jumpForce, int attack, int potionSpeed, int potionJump, int potionAttack, int potionHP, int coins, bool isDead)
    {
        path = Path.Combine(Application.persistentDataPath, "Save.json");

        player.nickname = nickname;
        player.currentCharacter = currentCharacter;
        player.hp = hp;
        player.level = level;
        player.speed = speed;
        player.jumpForce = jumpForce;
        player.attack = attack;
        player.potionSpeed = potionSpeed;
        player.potionJump = potionJump;
        player.potionAttack = potionAttack;
        player.potionHP = potionHP;
        player.coins = coins;
        player.isDead = isDead;
        // Elapsed time comes from the static Timer instead of from a parameter.
        player.time = Timer.timer;

        if (File.Exists(path))
        {
            var (hasPrevSave, lastDTOs) = CheckPreviousSave(nickname);
            if (hasPrevSave)
            {
                // The file is emptied first. The kept records and the new one are then appended
                // with newlines only between them, so no trailing newline is written.
                File.WriteAllText(path, "");
                if(lastDTOs.Count == 0)
                {
                    // No other players remain, so the file ends up holding only this record.
                    File.AppendAllText(path, JsonUtility.ToJson(player));
                    return;
                }
                File.AppendAllText(path, JsonUtility.ToJson(lastDTOs[0]));
                for (int i = 1; i < lastDTOs.Count; i++)
                {
                    File.AppendAllText(path, Environment.NewLine);
                    File.AppendAllText(path, JsonUtility.ToJson(lastDTOs[i]));
                }
                File.AppendAllText(path, Environment.NewLine);
                File.AppendAllText(path, JsonUtility.ToJson(player));
            }
            else
            {
                // For a new nickname, the record goes on a new line after the existing content.
                File.AppendAllText(path, Environment.NewLine);
                File.AppendAllText(path, JsonUtility.ToJson(player));
            }
        }
        else
        {
            File.WriteAllText(path, JsonUtility.ToJson(player));
        }
    }

    private (bool,List<PlayerInfo>) CheckPreviousSave(string nickname)
    {
        bool hasPrevSave = false;
        path = Path.Combine(Application.persistentDataPath, "Save.json");

        string[] jsonDataStrings = File.ReadAllLines(path);

        var lastStoredPlayerDtos = new List<PlayerInfo>();
        for (int i = 0; i < jsonDataStrings.Length; i++)
        {
            var dto = JsonConvert.DeserializeObject<PlayerInfo>(jsonDataStrings[i]);

            // Lines for other nicknames are kept for the rewrite. Matching lines are only flagged,
            // so every line with this nickname is dropped.
            if (dto.nickname != nickname)
            {
                lastStoredPlayerDtos.Add(dto);
            }
            else
            {
                hasPrevSave = true;
            }
        }

        return (hasPrevSave, lastStoredPlayerDtos);
    }

    public (bool,PlayerInfo) GetSaveByNickname(string nickname)
    {
        bool nicknameExists = false;
        path = Path.Combine(Application.persistentDataPath, "Save.json");
        if (File.Exists(path))
        {
            string[] jsonDataStrings = File.ReadAllLines(path);
            // Starts as a blank record, which comes back with false when no line matches; a
            // missing file returns null instead.
            var currentPlayer = new PlayerInfo();
            for (int i = 0; i < jsonDataStrings.Length; i++)
            {
                var dto = JsonConvert.DeserializeObject<PlayerInfo>(jsonDataStrings[i]);

                // If several lines share the nickname, the last one wins.
                if (dto.nickname == nickname)
                {
                    currentPlayer = dto;
                    nicknameExists = true;

                }
            }
            return (nicknameExists, currentPlayer);
        }
        else
        {
            return (nicknameExists, null);
        }
    }
    /// <summary>
    /// Static and independent of any instance's path. It returns null when there is no save file
    /// and an empty list when the file has no lines.
    /// </summary>
    public static List<PlayerInfo> GetParticipants()
    {
        string path = Path.Combine(Application.persistentDataPath, "Save.json");
        if (File.Exists(path))
        {
            string[] jsonDataStrings = File.ReadAllLines(path);
            var players = new List<PlayerInfo>() { };
            for(int i = 0; i < jsonDataStrings.Length; i++)
            {
                players.Add(JsonConvert.DeserializeObject<PlayerInfo>(jsonDataStrings[i]));
            }
            return players;
        }
        else
        {
            return null;
        }
    }
}

/// <summary>
/// Marked Serializable so JsonUtility writes its public fields, whose names become the JSON keys on
/// each line.
/// </summary>
[System.Serializable]
public class PlayerInfo
{
    public string nickname;
    public string currentCharacter;
    public int level;
    public int hp;
    public float speed;
    public float jumpForce;
    public int attack;
    public int potionSpeed;
    public int potionJump;
    public int potionAttack;
    public int potionHP;
    public int coins;
    public bool isDead;
    public float time;
}
