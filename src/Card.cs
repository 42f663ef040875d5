/*
 * Card showing sprite "ImgGame/card" plus its number, moving either straight to targetPos or along
 * a Bezier curve. isTargetMove wins over the curve each frame. aniRandom plays a random face
 * animation, but only from the default clip.
 */
using System.Collections.Generic;
using UnityEngine;

public class Card : MonoBehaviour
{
    public SpriteRenderer sr;
    public Animator ani;

    public bool inMoveAni;
    BezierCurve curve;
    float moveProgress;
    public bool isTargetMove;
    public Vector3 targetPos;

    public void init(int num)
    {
        sr = GetComponent<SpriteRenderer>();
        sr.sprite = Global.resLoadSprite(string.Format("ImgGame/card{0}", num));

        sr.sortingOrder = 5;
    }

    void Awake()
    {
        ani = GetComponentInChildren<Animator>();
    }

    void Start()
    {
    }

    /// <summary>
    /// Only the first curve point is set, to the card's position; the other points come from the
    /// gameCurve prefab.
    /// </summary>
    public void moveStart()
    {
        var go = GameObject.Instantiate(Mng.g.gameCurve, Vector3.zero, Quaternion.identity);
        curve = go.GetComponent<BezierCurve>();
        curve.points[0] = transform.position;
        inMoveAni = true;
    }

    // Update is called once per frame
    void Update()
    {
        if (isTargetMove)
        {
            transform.position = Vector3.MoveTowards(transform.position, targetPos, Time.deltaTime * 4);
            return;
        }

        if (inMoveAni)
        {
            // Progress grows by 2 per second, so a curve move lasts half a second; past 1 it is
            // clamped and the curve object is parented to the card.
            moveProgress += Time.deltaTime * 2f;
            if (moveProgress > 1f)
            {
                moveProgress = 1f;
                inMoveAni = false;
                curve.transform.SetParent(gameObject.transform);
            }
            var pos = curve.GetPoint(moveProgress);
            transform.position = pos;
        }
    }

    /// <summary>
    /// When layer 0 has no clip, the default clip name is returned so aniRandom treats the card as
    /// idle.
    /// </summary>
    string aniCurrent()
    {
        if (ani.GetCurrentAnimatorClipInfoCount(0) == 0)
            return "구름기본";

        var ac = ani.GetCurrentAnimatorClipInfo(0);
        return ac[0].clip.name;
    }


    /// <summary>
    /// A card already playing another clip only logs its name; otherwise one of the seven states is
    /// picked with equal chance.
    /// </summary>
    public void aniRandom()
    {
        var curAni = aniCurrent();
        if (curAni != "구름기본")
        {
            print(string.Format("ani - {0}", curAni));
            return;
        }

        List<string> ss = new List<string>();
        ss.Add("빙그레");
        ss.Add("밉상");
        ss.Add("울음");
        ss.Add("웃음");
        ss.Add("먹구름");
        ss.Add("비구름");
        ss.Add("무지개");

        var rate = UnityEngine.Random.Range(0, ss.Count);
        ani.Play(ss[rate]);
    }

}
