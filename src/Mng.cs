/*
 * Runs one stage of a card-and-block puzzle. loadStage reads the current level's JSON resource,
 * spawns the listed blocks and the three hand cards, and resets hearts to three. A touch on a
 * block goes to onClickBlock, which either costs a heart or starts coBreakBlock; that coroutine
 * slides the hand left, flies the block's result cards in, and ends by starting the block's break
 * animation. onBlockBroken, which is public and not called here, keeps the newest three numbers
 * and checks for a win or a dead end. dlgGameOver opens the shared result dialog, whose buttons
 * lead back to onClickYes and onClickNo.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Advertisements;

public class Mng : MonoBehaviour
{
  /// <summary>
  /// Static handle to the running instance, assigned in Awake.
  /// </summary>
  public static Mng g;
  /// <summary>
  /// Numbers in hand, oldest first; doDisplayCards reads exactly indexes 0 to 2, so it must hold at
  /// least three entries whenever cards are drawn.
  /// </summary>
  List<int> resultList = new List<int>();
  /// <summary>
  /// On-screen cards in the same order as resultList; coBreakBlock reorders this list in place
  /// while animating.
  /// </summary>
  List<Card> lstCard = new List<Card>();
  /// <summary>
  /// Cards pushed off the left of the hand during a break, kept only so doDisplayCards can destroy
  /// them.
  /// </summary>
  List<Card> cardCompleteList = new List<Card>();
  /// <summary>
  /// Filled win markers, pooled and never destroyed; winRefresh shows at most seven.
  /// </summary>
  List<Cloud> cloudList = new List<Cloud>();
  List<Cloud> cloudBlankList = new List<Cloud>();
  List<Block> blockList = new List<Block>();
  int heart = 3;
  List<GameObject> lstHeart = new List<GameObject>();
  /// <summary>
  /// Level runs 0 to levelMax-1 and stage 0 to stageMax-1; both are shown and used in resource
  /// paths as value plus one.
  /// </summary>
  int level = 0;
  int levelMax = 5;
  int stage = 0;
  int stageMax = 40;
  bool isWin;

  float blockGap = 0.1f;

  /// <summary>
  /// A touch acts only in the frame it ends, so a hold or drag fires once, on release.
  /// </summary>
  TouchPhase touchPhase = TouchPhase.Ended;

  Text txtBalls;

  public GameObject gameBlock;
  public GameObject gameCard;
  public GameObject gameCondition;
  public GameObject gameCurve;
  public GameObject gameHeart;
  public GameObject gameWarning;
  public GameObject gameImgAdsMiss;
  public GameObject gameTxtCloudExtra;
  public GameObject gameCloud;
  public Sprite engWarning;
  public Sprite engAdsMiss;

  Vector2 cardSize;
  Vector2 blockSize;

  Scrollbar gaugeScroll;
  Image gaugeImage;

  Image imgLevel;
  Image imgStage;

  Button btnBack;
  Button btnReload;

  PanelTuto pnlTuto;

  Vector2 heartSize;
  bool isDoneTuto = false;

  Vector3 touchPosWorld;
  /// <summary>
  /// Pixel spacing between clouds; Start replaces the 75 with a canvas-scaled value.
  /// </summary>
  int cloudH = 75;
  /// <summary>
  /// Blocks per row in blockPos.
  /// </summary>
  int horizontalCount = 2;

  void Awake()
  {
    g = this;

    gameCloud.SetActive(false);

    // Each dialog is found even while inactive; toggling it on and off makes Unity run its Awake
    // now while it stays hidden.
    DlgResult d = Resources.FindObjectsOfTypeAll<DlgResult>()[0];
    d.gameObject.SetActive(true);
    d.gameObject.SetActive(false);

    DlgMsg dmsg = Resources.FindObjectsOfTypeAll<DlgMsg>()[0];
    dmsg.gameObject.SetActive(true);
    dmsg.gameObject.SetActive(false);
    dmsg.onClickYes = () =>
    {
      SceneManager.LoadScene("LevelSelect");
    };
    dmsg.onClickNo = () =>
    {
      dmsg.gameObject.SetActive(false);
    };

    pnlTuto = Resources.FindObjectsOfTypeAll<PanelTuto>()[0];
    pnlTuto.gameObject.SetActive(true);
    pnlTuto.gameObject.SetActive(false);

    // These are templates: each copy is instantiated and switched on, the originals stay hidden.
    gameBlock.SetActive(false);
    gameCard.SetActive(false);
    gameCondition.SetActive(false);
    gameHeart.SetActive(false);

    // Replaces whatever was assigned in the inspector with the scene object named Curve.
    gameCurve = GameObject.Find("Curve");

    // World-space sprite bounds, used for card, block and heart spacing.
    cardSize = gameCard.GetComponent<SpriteRenderer>().bounds.size;
    blockSize = gameBlock.GetComponent<SpriteRenderer>().bounds.size;
    heartSize = gameHeart.GetComponent<SpriteRenderer>().bounds.size;

    gaugeScroll = GameObject.Find("scrollStage").GetComponent<Scrollbar>();
    gaugeImage = GameObject.Find("scrollStage").GetComponent<Image>();

    imgLevel = GameObject.Find("imgLevel").GetComponent<Image>();
    imgStage = GameObject.Find("imgStage").GetComponent<Image>();

    txtBalls = GameObject.Find("txtBalls").GetComponent<Text>();
    txtBalls.text = string.Empty;

    btnBack = GameObject.Find("btnBack").GetComponent<Button>();
    btnBack.onClick.AddListener(onClickBack);
    btnReload = GameObject.Find("btnReload").GetComponent<Button>();
    btnReload.onClick.AddListener(onClickReload);

    // Three random numbers from 0 to 5 fill the hand, but Start calls loadStage, which replaces
    // the list with the stage's collect array before any card is drawn.
    for (int i = 0; i < 3; i++)
    {
      int num = UnityEngine.Random.Range(0, 6);
      resultList.Add(num);
    }
  }
  void onClickBack()
  {
    DlgMsg.g.show();
  }
  void onClickReload()
  {
    // A running break would go on with the old stage's block and cards.
    if (inBreaking) StopCoroutine(coBreak);
    inBreaking = false;
    loadStage();
  }
  /// <summary>
  /// Shows one tutorial frame and suspends until the panel's callback sets tutoNext, so doTuto's
  /// steps run strictly one after another.
  /// </summary>
  IEnumerator tutoStep(GameObject gameObj, Vector4 v4, string msg)
  {
    tutoNext = false;
    pnlTuto.tutoFill(gameObj, v4, msg, true, () =>
    {
      tutoNext = true;
    });
    yield return new WaitUntil(() =>
    {
      return tutoNext == true;
    });
  }
  /// <summary>
  /// Each Vector4 moves and resizes the highlight over its target inside PanelTuto.tutoFill; it
  /// reads lstCard[0], blockList[0] and lstHeart[0], so it must start after loadStage has filled
  /// them.
  /// </summary>
  IEnumerator doTuto()
  {
    yield return tutoStep(lstCard[0].gameObject, new Vector4(0, 0, 3.5f, 1), Global.ml("당신이 가지고 있는 숫자 카드입니다. 5,4,1을 가지고 있군요.", "This is the number card you have. You have 5,4,1 carsd."));
    yield return tutoStep(blockList[0].gameObject, new Vector4(0, 0, 0.4f, 0.3f), Global.ml("각 블럭 상단에는 조건 숫자가 있습니다. 이 블럭을 격파하기 위해서는 당신은 5번 카드를 가지고 있어야 합니다.", "At the top of each block are condition numbers. You mush have card number 5 to destroy this block."));
    yield return tutoStep(blockList[0].gameObject, new Vector4(0, 0, 0.4f, 0.3f), Global.ml("당신이 조건 숫자를 모두 가지고 있으면 당신은 블럭을 클릭해서 격파할수 있습니다.", "If you have all the conditional numbers, you can click on the block to destroy it."));
    yield return tutoStep(blockList[0].gameObject, new Vector4(0, 0.3f, 0, 0.7f), Global.ml("해당 블럭을 격파하면 블럭 하단에 2,6번 카드는 당신 것이 됩니다.", "If you destroy the block, the card number 2 and 6 at the bottom of the block will be yours."));
    yield return tutoStep(lstCard[0].gameObject, new Vector4(0, 0, 3.5f, 1), Global.ml("단, 카드는 한번에 3장만 가질 수 있습니다. 카드는 오래된것부터 버려집니다. 두장을 새로 얻었으므로 이 경우는 5번, 4번 카드가 버려집니다.", "You can only have three cards at a time. The oldest card is discarded first. In this case, cards 5 and 4 will be discarded because two new cards have been obtained."));
    yield return tutoStep(gameCloud, new Vector4(0, 0, 3.5f, 1), Global.ml("이곳에는 오늘 성공한 스테이지 갯수가 표시됩니다. 매일 3판 이상 꾸준히 성공해보세요.", "It shows the number of successful stages today. Keep up with success more than three times a day."));
    yield return tutoStep(lstHeart[0], new Vector4(0, 0, 3.2f, 1), Global.ml("깰수 없는 블럭을 클릭하면 게임에 실패하는 대신 하트가 하나씩 줄어듭니다. 하트가 모두 소진되면 게임이 실패합니다.", "Clicking on a block that can't be broken reduces the heart rate by one instead of failing the game. When the hearts run out, the game fails."));
    yield return tutoStep(blockList[0].gameObject, new Vector4(-0.1f, -0.3f, 2.3f, 2.5f), Global.ml("어떤 순서로 카드를 격파할지 전략을 잘 짜야 합니다. 행운을 빕니다.", "You need to work out a strategy in which order to destroy the cards. Good luck!"));

    pnlTuto.tutoEnd();
  }
  /// <summary>
  /// On a win the stage advances, rolling into the next level at stageMax, so level 1 stage 39
  /// becomes level 2 stage 0; past the last level it stays at level 4 stage 39 and replays it. On a
  /// loss it tries one rewarded ad service, then the other, then coAdsMiss; the stage reloads only
  /// when an ad reports a reward.
  /// </summary>
  void onClickYes()
  {
    if (isWin)
    {
      stage++;
      if (stage >= stageMax)
      {
        level++;
        stage = 0;
        if (level >= levelMax)
        {
          level = levelMax - 1;
          stage = stageMax - 1;
        }
      }
      loadStage();
    }
    else
    {
      {
        bool isShow = HelperAdMob.g.rewardShow((isReward) =>
         {
           if (!isReward) return;

           loadStage();
         }
         );
        if (!isShow)
        {
          isShow = HelperAds.g.ShowRewardedAd((isReward) =>
          {
            if (!isReward) return;

            loadStage();
          }
          );
          if (!isShow)
          {
            StartCoroutine(coAdsMiss());
          }
        }
      }
    }
  }
  /// <summary>
  /// Runs when neither ad service could show an ad: the notice stays for 20 seconds, then the stage
  /// is retried anyway.
  /// </summary>
  IEnumerator coAdsMiss()
  {
    gameImgAdsMiss.SetActive(true);
    yield return new WaitForSeconds(20);
    gameImgAdsMiss.SetActive(false);
    loadStage();
  }
  /// <summary>
  /// A win returns to level selection; a loss quits the application.
  /// </summary>
  void onClickNo()
  {
    if (isWin)
    {
      SceneManager.LoadScene("LevelSelect");
    }
    else
    {
      Application.Quit();
    }
  }
  void Start()
  {
    DlgResult.g.onClickYes = onClickYes;
    DlgResult.g.onClickNo = onClickNo;

    Global.mlImage(gameImgAdsMiss.GetComponent<Image>(), engAdsMiss);

    // Level and stage come from Global.g here; loadStage writes them back and saves.
    level = Global.g.level;
    stage = Global.g.stage;

    // Clouds sit on the canvas at pixel positions, so the 75-unit spacing is scaled by the canvas
    // factor.
    cloudH = (int)(75 * CanvasMng.g.canvas.scaleFactor);

    var v3 = gameCloud.transform.position;
    // Three blank clouds mark the daily slots; winRefresh places filled clouds at the same origin
    // and spacing.
    for (int i = 0; i < 3; i++)
    {
      var c = Instantiate(gameCloud, new Vector3(v3.x + cloudH * i, v3.y), Quaternion.identity, CanvasMng.g.transform);
      c.SetActive(true);
      var cloud = c.GetComponent<Cloud>();
      cloud.img.sprite = cloud.spriteCloudBlank;
      cloudBlankList.Add(cloud);
    }
    winRefresh();
    loadStage();
  }
  void Update()
  {
    if (Input.touchCount > 0)
    {
      Touch touch = Input.GetTouch(0);
      if (touch.phase == touchPhase)
      {
        touchPosWorld = Camera.main.ScreenToWorldPoint(touch.position);
        Vector2 touchPosWorld2D = new Vector2(touchPosWorld.x, touchPosWorld.y);

        // The ray starts at the touch point, so it reports the 2D collider under the finger.
        RaycastHit2D hitInformation = Physics2D.Raycast(touchPosWorld2D, Camera.main.transform.forward);
        if (hitInformation.collider != null)
        {
          GameObject targetObject = hitInformation.transform.gameObject;
          Debug.Log("Touched " + targetObject.transform.name);
          if (targetObject.name == "Block")
          {
            onClickBlock(targetObject.GetComponent<Block>());
          }
        }
      }
    }
    if (Input.GetKey(KeyCode.Escape))
    {
      DlgMsg.g.show();
    }

    // In about one frame in a hundred (only d0 = 99 passes), a random result card of a random
    // block plays an idle animation; the index comes from resultList's count, so that list and
    // lstResultCard must match in length.
    int d0 = UnityEngine.Random.Range(0, 100);
    if (d0 > 98)
    {
      int d1 = UnityEngine.Random.Range(0, blockList.Count);
      var block = blockList[d1];
      int d2 = UnityEngine.Random.Range(0, block.resultList.Count);
      var card = block.lstResultCard[d2];
      Debug.Log($"ani = {d1} {d2}");
      if (!block.gameObject.activeSelf || !card.isActiveAndEnabled) return;

      card.aniRandom();
    }
  }
  /// <summary>
  /// Hides every cloud, grows the pool up to Global.g.winCount without shrinking it, and shows at
  /// most seven; 10 wins shows seven clouds and "+3".
  /// </summary>
  void winRefresh()
  {
    for (int i = 0; i < cloudList.Count; i++)
    {
      cloudList[i].gameObject.SetActive(false);
    }
    for (int i = cloudList.Count; i < Global.g.winCount; i++)
    {
      var v3 = gameCloud.transform.position;
      var c = Instantiate(gameCloud, new Vector3(v3.x + i * cloudH, v3.y), Quaternion.identity, CanvasMng.g.transform);
      c.SetActive(false);
      var cloud = c.GetComponent<Cloud>();
      cloudList.Add(cloud);
    }
    int max = Mathf.Min(Global.g.winCount, 7);
    for (int i = 0; i < max; i++)
    {
      cloudList[i].gameObject.SetActive(true);
    }
    if (Global.g.winCount > 7)
    {
      gameTxtCloudExtra.GetComponent<TextMeshProUGUI>().text = string.Format("+{0}", Global.g.winCount - 7);
      gameTxtCloudExtra.SetActive(true);
    }
    else
    {
      gameTxtCloudExtra.SetActive(false);
    }
  }

  /// <summary>
  /// Rebuilds the icons from the heart count; with heart 2 the second icon sits one heart width
  /// plus 0.1 to the right of the first.
  /// </summary>
  void showHeart()
  {
    lstHeart.ForEach((heart) =>
    {
      Destroy(heart);
    });
    lstHeart.Clear();
    for (int i = 0; i < this.heart; i++)
    {
      var pos = Global.posClone(gameHeart.transform.position);
      pos.x = pos.x + i * (heartSize.x + 0.1f);

      var h = Instantiate(gameHeart, pos, Quaternion.identity);
      h.SetActive(true);
      lstHeart.Add(h);
    }
  }
  /// <summary>
  /// Destroys every hand and discarded card and redraws three from resultList, so it must follow
  /// any hand change. The first card sits at the left edge of the txtBalls label converted to world
  /// space, plus 0.3 and half a card; each next one is a card width further right.
  /// </summary>
  public void doDisplayCards()
  {
    cardCompleteList.ForEach((card) =>
    {
      Destroy(card.gameObject);
    });
    cardCompleteList.Clear();
    lstCard.ForEach((card) =>
    {
      Destroy(card.gameObject);
    });
    lstCard.Clear();

    imgLevel.sprite = Global.resLoadSprite($"ImgGame/level{level + 1}");
    imgStage.sprite = Global.resLoadSprite($"ImgGame/stages/stage{stage + 1}");

    for (int i = 0; i < 3; i++)
    {
      Vector3 txtBallsPos = Global.posClone(txtBalls.transform.position);
      txtBallsPos.x = txtBallsPos.x - txtBalls.rectTransform.rect.width / 2;
      Vector3 spawnPosition = Camera.main.ScreenToWorldPoint(txtBallsPos);
      spawnPosition.x = spawnPosition.x + (cardSize.x * i + 0.3f + cardSize.x / 2);
      spawnPosition.z = 0;

      var cardObj = Instantiate(gameCard, spawnPosition, Quaternion.identity);
      cardObj.SetActive(true);
      cardObj.GetComponent<Card>().init(resultList[i]);
      lstCard.Add(cardObj.GetComponent<Card>());
    }

    // The curve's last control point follows the rightmost, newest card.
    var curve = gameCurve.GetComponent<BezierCurve>();
    curve.points[3] = lstCard[lstCard.Count - 1].transform.position;
  }
  public void blockClear()
  {
    blockList.ForEach((block) =>
    {
      Destroy(block.gameObject);
    });
    blockList.Clear();
  }
  /// <summary>
  /// With cnt 5 and two per row there are three rows; pos 4 is alone in the last row, so inRow is 1
  /// and posX is 0, centred. Pos 1 in a full row gets posX = gap/2 + width/2. Each row sits lower
  /// by block height + gap + 0.5, starting at y = 1.
  /// </summary>
  public Vector3 blockPos(int cnt, int pos)
  {
    int rowCount = (cnt - 1) / horizontalCount + 1;
    int row = pos / horizontalCount;
    int inRow = horizontalCount;
    if (row == rowCount - 1)
    {
      inRow = ((cnt - 1) % horizontalCount) + 1;
    }

    float blockTotalSize = blockSize.x * inRow;
    blockTotalSize += blockGap * (inRow - 1);
    float startX = -(blockTotalSize / 2);
    int col = pos % horizontalCount;
    float posX = startX + (col * blockSize.x);
    if (col > 0)
    {
      posX += col * blockGap;
    }
    posX += blockSize.x / 2;
    float posY = 1;
    posY -= row * (blockSize.y + blockGap + 0.5f);
    return new Vector3(posX, posY);
  }
  /// <summary>
  /// tutoNext is set by the panel callback, inBreaking blocks block clicks during a break
  /// animation, and coBreak lets onClickReload stop that animation.
  /// </summary>
  bool tutoNext = false;
  bool inBreaking = false;
  Coroutine coBreak;
  public void loadStage()
  {
    // Saved before anything is built, so leaving mid-stage resumes at this stage.
    Global.g.level = level;
    Global.g.stage = stage;
    Global.g.dataSave();

    heart = 3;
    showHeart();

    // The gauge shows the stage fraction: stage 10 of 40 gives 0.25.
    gaugeScroll.value = 1f / stageMax * stage;
    gaugeImage.fillAmount = gaugeScroll.value;

    blockClear();
    // Hides the result dialog, so retry and next both close it.
    DlgResult.g.gameObject.SetActive(false);
    string path = $"Stages/level{level + 1}";
    TextAsset t = (TextAsset)Resources.Load(path, typeof(TextAsset));

    // The level file is a JSON array indexed by stage; each entry has collect (the starting hand)
    // and blocks, each block with cond and result arrays.
    JSONObject jsonObject = new JSONObject(t.text);
    var stageObj = jsonObject.list[stage];
    this.resultList = jsonIntArray(stageObj.GetField("collect"));
    // This local list holds JSON entries; this.blockList is the field holding spawned Blocks.
    var blockList = stageObj.GetField("blocks").list;

    int blockCnt = blockList.Count;
    for (int i = 0; i < blockList.Count; i++)
    {
      var blockObj = Instantiate(gameBlock, Vector3.zero, Quaternion.identity);
      blockObj.SetActive(true);
      var block = blockObj.GetComponent<Block>();

      block.init(jsonIntArray(blockList[i].GetField("cond")), jsonIntArray(blockList[i].GetField("result")));
      block.target = blockPos(blockCnt, i);

      block.setPos();

      this.blockList.Add(block);
    }
    doDisplayCards();

    // The tutorial plays once per scene load, and only on the first stage, since isDoneTuto is not
    // saved.
    if (level == 0 && stage == 0 && !isDoneTuto)
    {
      isDoneTuto = true;
      StartCoroutine(doTuto());
    }
  }
  List<int> jsonIntArray(JSONObject arr)
  {
    List<int> lst = new List<int>();
    arr.list.ForEach((item) =>
    {
      lst.Add((int)item.i);
    });
    return lst;
  }

  /// <summary>
  /// Broken blocks are deactivated rather than removed, so only active ones count.
  /// </summary>
  public int blockCount()
  {
    int cnt = 0;
    blockList.ForEach((block) =>
    {
      if (block.gameObject.activeSelf)
      {
        cnt++;
      }
    });
    return cnt;
  }
  /// <summary>
  /// 블럭 격파(성공/실패)
  /// </summary>
  /// <param name="block"></param>
  public void onClickBlock(Block block)
  {
    if (inBreaking) return;
    // A block the current hand can't break costs one heart; the third miss on a stage takes hearts
    // from 3 to 0 and ends it as a loss.
    if (!block.canBreak(resultList))
    {
      StartCoroutine(coWarning(block));
      heart--;
      showHeart();
      if (heart <= 0)
      {
        dlgGameOver(false);
      }
      else
      {
        Sound.g.play(Sound.g.soundErr);
      }
      return;
    }
    inBreaking = true;
    coBreak = StartCoroutine(coBreakBlock(block));
  }
  /// <summary>
  /// After a 0.1 s wait, each of 20 steps sets alpha to 1 - i*0.05, fading from 1 to 0.05 over
  /// about two seconds before the warning is destroyed.
  /// </summary>
  IEnumerator coWarning(Block block)
  {
    block.aniMiss();

    var gameWarning = Instantiate(this.gameWarning, Vector3.zero, Quaternion.identity);
    SpriteRenderer sr = gameWarning.GetComponent<SpriteRenderer>();
    if (Global.isEng)
    {
      sr.sprite = engWarning;
    }
    sr.sortingOrder = 100;
    for (int i = 0; i < 20; i++)
    {
      yield return new WaitForSeconds(0.1f);
      sr.color = new Color(255, 255, 255, 1 - i * 0.05f);
    }
    Destroy(gameWarning);
  }
  /// <summary>
  /// For each result card, every hand card slides to the previous card's old x; the first goes to x
  /// = -5 and into cardCompleteList, the rest shift down a slot, and the new card flies into slot
  /// 2. Hand [5,4,1] with results [2,6] becomes [4,1,2], then [1,2,6], matching onBlockBroken's
  /// trim.
  /// </summary>
  IEnumerator coBreakBlock(Block block)
  {
    Sound.g.play(Sound.g.soundClick);

    Card card = null;
    for (int i = 0; i < block.lstResultCard.Count; i++)
    {
      if (i > 0)
      {
        // From the second card on, waits for the previous flying card to land.
        yield return new WaitUntil(() =>
        {
          return !card.inMoveAni;
        });
      }

      float lastX = -5;
      for (int x = 0; x < lstCard.Count; x++)
      {
        card = lstCard[x];

        float oldX = card.transform.position.x;
        card.targetPos = new Vector3(lastX, card.transform.position.y);
        card.isTargetMove = true;

        lastX = oldX;
        yield return new WaitForSeconds(0.07f);

        if (x == 0)
        {
          cardCompleteList.Add(lstCard[x]);
        }
        else
        {
          lstCard[x - 1] = lstCard[x];
        }
      }
      card = block.lstResultCard[i];
      card.sr.sortingOrder = 100;
      var sr2 = card.transform.Find("cloud").GetComponent<SpriteRenderer>();
      sr2.sortingOrder = 101;
      card.moveStart();
      yield return new WaitForSeconds(0.4f);
      lstCard[2] = card;
    }
    // Waits for the last card to land before the break animation starts.
    yield return new WaitUntil(() =>
    {
      return !card.inMoveAni;
    });
    block.aniBreak();
  }

  /// <summary>
  /// 블럭 격파 성공 처리
  /// </summary>
  /// <param name="block"></param>
  public void onBlockBroken(Block block)
  {
    block.gameObject.SetActive(false);
    this.resultList.AddRange(block.resultList);
    while (resultList.Count > 3)
    {
      resultList.RemoveAt(0);
    }

    doDisplayCards();
    if (blockCount() == 0)
    {
      dlgGameOver(true);
    }
    else
    {
      bool canBreak = false;
      blockList.ForEach((bb) =>
      {
        if (bb.gameObject.activeSelf)
        {
          if (bb.canBreak(resultList))
          {
            canBreak = true;
          }
        }
      });
      if (!canBreak)
      {
        dlgGameOver(false);
      }
    }
    // Cleared only here, so a break that never reaches this method keeps clicks blocked until a
    // reload.
    inBreaking = false;
  }

  /// <summary>
  /// Stores the outcome for onClickYes and onClickNo; only a win adds to the daily count, saves it
  /// and redraws the clouds.
  /// </summary>
  void dlgGameOver(bool isWin)
  {
    this.isWin = isWin;
    if (isWin)
    {
      Sound.g.play(Sound.g.soundSuccess);

      Global.g.winAdd();
      Global.g.dataSave();

      winRefresh();
      DlgResult.g.setSuccess(true);
      DlgResult.g.gameObject.SetActive(true);
    }
    else
    {
      Sound.g.play(Sound.g.soundFail);
      DlgResult.g.setSuccess(false);
      DlgResult.g.gameObject.SetActive(true);
    }
  }
}
