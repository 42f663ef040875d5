/*
 * Block shown as a sprite that carries condition icons and result cards, slides toward a target
 * position, and reacts to taps. Its numbers come from one of the init overloads, and Start builds
 * one Condition child per condition value and one Card child per result value. Each frame Update
 * moves the block toward target; setPos first pushes it sideways so it slides in. A tap shows a
 * pressed sprite, then hands the block to Mng.g.onClickBlock, which can use canBreak, aniMiss or
 * aniBreak; onBrokenEnd reports to Mng.g.onBlockBroken.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Block : MonoBehaviour
{
    /// <summary>
    /// World-space size of the block sprite, read in Awake; the child layout in conditionGen and
    /// cardGen is measured from its edges.
    /// </summary>
    Vector2 size;

    SpriteRenderer sr;
    public Animator ani;
    public Vector3 target;

    public List<int> conditionList = new List<int>();
    public List<int> resultList = new List<int>();
    public List<Card> lstResultCard = new List<Card>();
    bool inClick;


    /// <summary>
    /// Places icon number pos in a row from the block's left edge, stepping by icon width plus 0.1
    /// after a 0.2 margin. Example: block at x 0 with width 4 and icon width 0.5, pos 1 gives -2 +
    /// 0.6 + 0.25 + 0.2 = -0.95. Y sits half an icon plus 0.15 below the top edge.
    /// </summary>
    GameObject conditionGen(int num, int pos)
    {
        var gameCondition = GameObject.Instantiate(Mng.g.gameCondition, Vector3.zero, Quaternion.identity);
        gameCondition.SetActive(true);
        gameCondition.transform.parent = gameObject.transform;

        var condition = gameCondition.GetComponent<Condition>();
        condition.init(num);
        var condSize = condition.sr.bounds.size;

        var posX = transform.position.x - size.x / 2;
        var posY = transform.position.y + size.y / 2;
        posX += pos * (condSize.x + 0.1f) + condSize.x / 2 + 0.2f;
        posY -= condSize.y / 2 + 0.15f;

        gameCondition.transform.position = new Vector3(posX, posY);

        return gameCondition;
    }

    /// <summary>
    /// pos 0 goes left of centre and every other pos goes to the same right slot. Example: card
    /// width 1 with the block at x 0 gives -0.55 and 0.55. Y sits 1.35 below the top edge.
    /// </summary>
    GameObject cardGen(int num, int pos)
    {
        var gameCard = GameObject.Instantiate(Mng.g.gameCard, Vector3.zero, Quaternion.identity);
        gameCard.SetActive(true);
        gameCard.transform.parent = gameObject.transform;

        var card = gameCard.GetComponent<Card>();
        card.init(num);
        lstResultCard.Add(card);
        var cardSize = card.sr.bounds.size;

        var posX = transform.position.x;
        if (pos == 0)
            posX -= cardSize.x / 2 + 0.05f;
        else
            posX += cardSize.x / 2 + 0.05f;
        var posY = transform.position.y + size.y / 2;
        posY -= 1.35f;

        gameCard.transform.position = new Vector3(posX, posY);

        return gameCard;
    }

    /// <summary>
    /// size must be read here, before Start builds the children from it.
    /// </summary>
    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
        size = sr.bounds.size;
        ani = GetComponentInChildren<Animator>();
    }

    // Start is called before the first frame update
    void Start()
    {
        // Start relies on init having filled both lists before the first frame.
        for (int i = 0; i < conditionList.Count; i++)
        {
            conditionGen(conditionList[i], i);
        }
        for (int i = 0; i < resultList.Count; i++)
        {
            cardGen(resultList[i], i);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Moves at 5 units per second, so the 3.5 unit offset from setPos takes 0.7 seconds to
        // cover.
        transform.position = Vector3.MoveTowards(transform.position, target, 5 * Time.deltaTime);

    }

    private void OnMouseDown()
    {
    }

    private void OnMouseUpAsButton()
    {
        print("click block");

        // Taps that land on UI elements are ignored.
        if (Global.IsPointerOverUIObject())
            return;

        StartCoroutine(doClick());

    }

    public IEnumerator doClick()
    {
        // Shows the pressed sprite for 0.2 s before the click is handled, then puts back the old
        // one. A second tap meanwhile is ignored.
        if (inClick) yield break;
        inClick = true;
        var oldSp = sr.sprite;
        sr.sprite = Global.resLoadSprite("ImgGame/blockC");
        yield return new WaitForSeconds(0.2f);

        // The manager runs while the pressed sprite is still shown; the old sprite comes back only
        // after it returns.
        Mng.g.onClickBlock(this);

        sr.sprite = oldSp;
        inClick = false;
    }

    void arrangeCards()
    {
    }

    /// <summary>
    /// Puts the block 3.5 units farther from x 0 than target on its own side, for Update to slide
    /// it back.
    /// </summary>
    public void setPos()
    {
        if (target.x < 0)
            transform.position = new Vector3(target.x - 3.5f, target.y, target.z);
        else
            transform.position = new Vector3(target.x + 3.5f, target.y, target.z);
    }

    /// <summary>
    /// Every condition value must appear in cards. A repeated condition needs only one match, and
    /// an empty list always passes.
    /// </summary>
    public bool canBreak(List<int> cards)
    {
        for (int i = 0; i < conditionList.Count; i++)
        {
            if (!cards.Contains(conditionList[i]))
                return false;
        }
        return true;
    }

    /// <summary>
    /// Replaces lst with the comma-separated integers and returns their count: "3,5" gives [3, 5]
    /// and 2. int.Parse throws on any part that is not an integer, as in "1,,2".
    /// </summary>
    public static int setListNumber(List<int> lst, string ss)
    {
        var sArray = ss.Split(',');
        lst.Clear();
        for (int i = 0; i < sArray.Length; i++)
        {
            lst.Add(int.Parse(sArray[i]));
        }
        return sArray.Length;

    }
    /// <summary>
    /// If lst and ss are the same list, Clear empties both and 0 is returned.
    /// </summary>
    public static int setListNumber(List<int> lst, List<int> ss)
    {
        lst.Clear();
        lst.AddRange(ss);
        return ss.Count;
    }

    /// <summary>
    /// "1,2-3,4" gives conditions [1, 2] and results [3, 4]; text without '-' throws on sArray[1].
    /// </summary>
    public void init(string ss)
    {
        var sArray = ss.Split('-');
        setListNumber(conditionList, sArray[0]);
        setListNumber(resultList, sArray[1]);
    }

    public void init(List<int> cond, List<int> result)
    {
        // The lists are kept by reference, so later changes by the caller show up here.
        conditionList = cond;
        resultList = result;
    }

    public void aniMiss()
    {
        Sound.g.play(Sound.g.soundBlockMiss);
        ani.Play("흔들림");
    }

    public void aniBreak()
    {
        Sound.g.play(Sound.g.soundBlockBreak);
        ani.Play("깨짐");
    }

    public void onBrokenEnd()
    {
        Mng.g.onBlockBroken(this);
    }
}
