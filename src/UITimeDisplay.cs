using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a time in a UI text, the way records show it.
/// </summary>
public class UITimeDisplay : MonoBehaviour
{
    public Text timeText;

    public void Reset()
    {
        SetTime(0);
    }

    public void SetTime(float seconds)
    {
        timeText.text = GetRecordTimeText(seconds);
    }

    /// <summary>
    /// Rounded to hundredths: 9.87 gives "9.87", and 62.35 gives "1:02.35".
    /// </summary>
    public static string GetRecordTimeText(float seconds)
    {
        int centiseconds = Mathf.RoundToInt(seconds * 100);
        int minutes = centiseconds / 6000;
        int wholeSeconds = centiseconds / 100 % 60;
        int hundredths = centiseconds % 100;
        if (minutes > 0)
        {
            return minutes + ":" + wholeSeconds.ToString("00") + "." + hundredths.ToString("00");
        }
        return wholeSeconds + "." + hundredths.ToString("00");
    }
}
