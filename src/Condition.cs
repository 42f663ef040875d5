/*
 * Condition icon whose init loads sprite "ImgGame/n" plus the number and draws it at sorting order
 * 5.
 */
using UnityEngine;

public class Condition : MonoBehaviour
{
    public SpriteRenderer sr;

    public void init(int num)
    {
        sr = GetComponent<SpriteRenderer>();
        sr.sprite = Global.resLoadSprite(string.Format("ImgGame/n{0}", num));

        sr.sortingOrder = 5;
    }

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
