/*
 * Counts elapsed play time in the static timer field and shows it as mm:ss; saves read this field
 * and imports overwrite it.
 */
using TMPro;
using UnityEngine;

public class Timer : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI time;
    public static float timer;

    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        DisplayTime();
    }

    private void DisplayTime()
    {
        // For example, 75.4 seconds gives 01:15.
        float minutes = Mathf.FloorToInt(timer / 60);
        float seconds = Mathf.FloorToInt(timer % 60);
        time.text = string.Format("{0:00}:{1:00}", minutes, seconds);
    }
}
