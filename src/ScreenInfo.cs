/*
 * init stores twice the world position of the screen's top-right corner in world.
 */
using UnityEngine;

public class ScreenInfo
{
    public Vector2 world;

    public ScreenInfo()
    {
    }

    public void init()
    {
        var w = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
        world = new Vector2(w.x * 2, w.y * 2);
    }
}
