/*
 * Loads level, stage and today's win count from PlayerPrefs in Awake and writes them back only
 * when dataSave is called. winAdd keeps the count per calendar day by comparing the saved winDay
 * with today's date string, so a count saved on an earlier day is dropped on load and reset on the
 * next win. Other scripts reach the instance through g, set by the last Awake, and use the static
 * helpers to pick Korean or English text and sprites.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Saved progress (level, stage and the stages won today) and the shared helpers of the scene.
/// </summary>
public class Global : MonoBehaviour
{
    public static Global g;
    public int level;
    public int stage;
    public int winCount;
    string winDay;

    /// <summary>
    /// Any system language other than Korean counts as English.
    /// </summary>
    public static bool isEng => Application.systemLanguage != SystemLanguage.Korean;

    private void Awake()
    {
        g = this;
        level = PlayerPrefs.GetInt("level", 0);
        stage = PlayerPrefs.GetInt("stage", 0);
        winDay = PlayerPrefs.GetString("winDay", "");
        // Wins saved on another day do not count today.
        winCount = winDay == today() ? PlayerPrefs.GetInt("winCount", 0) : 0;
    }

    static string today()
    {
        return DateTime.Today.ToString("yyyy-MM-dd");
    }

    public void dataSave()
    {
        PlayerPrefs.SetInt("level", level);
        PlayerPrefs.SetInt("stage", stage);
        PlayerPrefs.SetInt("winCount", winCount);
        PlayerPrefs.SetString("winDay", winDay);
        PlayerPrefs.Save();
    }

    // The first win of a new day starts again at 1.
    public void winAdd()
    {
        // Only changes the fields in memory; dataSave must follow for the new count and day to
        // survive a restart.
        if (winDay != today())
        {
            winDay = today();
            winCount = 0;
        }
        winCount++;
    }

    public static string ml(string kor, string eng)
    {
        return isEng ? eng : kor;
    }

    public static void mlImage(Image image, Sprite engSprite)
    {
        // For Korean the image keeps the sprite it already has.
        if (isEng)
            image.sprite = engSprite;
    }

    public static Sprite resLoadSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    public static Vector3 posClone(Vector3 v)
    {
        return new Vector3(v.x, v.y, v.z);
    }

    public static Sprite texture2sprite(Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    public static bool IsPointerOverUIObject()
    {
        // Throws a null reference error while no EventSystem is current.
        return EventSystem.current.IsPointerOverGameObject();
    }
}
