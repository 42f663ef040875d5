/*
 * Awake publishes this instance as g, with its Canvas in canvas.
 */
using UnityEngine;

public class CanvasMng : MonoBehaviour
{
    public static CanvasMng g;
    public Canvas canvas;

    private void Awake()
    {
        g = this;
        canvas = GetComponent<Canvas>();
    }

    void Start()
    {
        
    }
}
