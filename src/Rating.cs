/*
 * Leaderboard panel. On Awake it reads all saved players and, if there are any, appends up to ten
 * rows to four text columns. The open and close methods show or hide the background and panel
 * objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class Rating : MonoBehaviour
{
    public GameObject ratingMenuBackground;
    public GameObject ratingMenuUI;
    public TextMeshProUGUI nickname;
    public TextMeshProUGUI character;
    public TextMeshProUGUI level;
    public TextMeshProUGUI time;

    private void Awake()
    {
        var players = JsonController.GetParticipants();
        if(players != null && players.Count > 0)
        {
            DisplayRating(players);
        }
    }

    private void DisplayRating(List<PlayerInfo> players)
    {
        // Sorts by level descending, then by time ascending, so a higher level ranks first and
        // faster runs break ties.
        players = players.OrderBy(x => -x.level).ThenBy(x => x.time).ToList();
        int count = players.Count < 10 ? players.Count : 10;
        for (int i = 0; i < count; i++)
        {
            // Each row starts with a newline and is appended, keeping whatever text the fields
            // already hold as a header.
            nickname.text += Environment.NewLine + players[i].nickname;
            // Any character other than "samurai" is shown as Archer.
            character.text += Environment.NewLine + (players[i].currentCharacter == "samurai" ? "Samurai" : "Archer");
            level.text += Environment.NewLine + players[i].level.ToString();
            // Splits seconds into whole minutes and seconds; for example, 125.7 gives 02:05.
            float minutes = Mathf.FloorToInt(players[i].time / 60);
            float seconds = Mathf.FloorToInt(players[i].time % 60);
            time.text += Environment.NewLine + string.Format("{0:00}:{1:00}", minutes, seconds);
        }
    }

    public void openRatingMenuUI()
    {
        ratingMenuBackground.SetActive(true);
        ratingMenuUI.SetActive(true);
    }


    public void closeRatingMenuUI()
    {
        ratingMenuBackground.SetActive(false);
        ratingMenuUI.SetActive(false);
    }
}
