using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A daily win marker. Its own sprite marks a win; spriteCloudBlank marks a win still to come.
/// </summary>
public class Cloud : MonoBehaviour
{
    public Image img;
    public Sprite spriteCloudBlank;

    private void Awake()
    {
        img = GetComponent<Image>();
    }
}
