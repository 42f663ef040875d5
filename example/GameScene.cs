// The host's part of the game scene (shared/scene.md): builds in code what Unity's scene file
// holds, the objects and names that the scripts look up, their components and inspector fields.
// The art is not here: every sprite is blank, named, with its size in pixels.
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class GameScene
{
    /// <summary>
    /// Runs inside Host.Load while loading is set, so no Awake runs until Build returns; scripts
    /// can therefore be added first and their fields filled afterwards, as Mng's are at the end,
    /// and still find them all in Awake.
    /// </summary>
    public static void Build()
    {
        new GameObject("Global", typeof(Global));
        // The AudioSource is in the type list so it exists when Sound.Awake looks it up; Assets
        // then gives each of Sound's six AudioClip fields a clip named after it, such as
        // soundClick.
        Assets(new GameObject("Sound", typeof(AudioSource)).AddComponent<Sound>(), name => new AudioClip { name = name });
        new GameObject("Ads", typeof(HelperAdMob), typeof(HelperAds));
        new GameObject("EventSystem", typeof(EventSystem));

        var camera = new GameObject("Main Camera", typeof(Camera), typeof(Cam));
        // World sprites all lie at z 0, ten units in front of the camera.
        camera.transform.position = new Vector3(0, 0, -10);
        var curve = new GameObject("Curve").AddComponent<BezierCurve>();
        // GetPoint(0) is (0,0) and GetPoint(1) is (0,2); at t 0.5 the weights are 0.125, 0.375,
        // 0.375 and 0.125, giving (0, 2.875).
        curve.points = new[] { new Vector3(0, 0), new Vector3(-2, 3), new Vector3(2, 4), new Vector3(0, 2) };

        var block = World("Block", 0, 0, Blank("block", 240, 160));
        // The 2.4 by 1.6 collider matches the 240 by 160 pixel sprite at 100 pixels a unit;
        // Host.Click sends its mouse messages to Block only when a click hits this collider.
        block.AddComponent<BoxCollider2D>().size = new Vector2(2.4f, 1.6f);
        var blockAnimator = block.AddComponent<Animator>();
        blockAnimator.AddState("흔들림", 0.3f);
        blockAnimator.AddState("깨짐", 0.3f, "onBrokenEnd");
        block.AddComponent<Block>();

        var card = World("Card", 0, 0, Blank("card", 80, 100));
        card.AddComponent<Card>();
        // World takes world coordinates, and with Card at the origin (0, 0.4) is also the cloud's
        // offset from Card, which clones of Card keep.
        var cardAnimator = World("cloud", 0, 0.4f, Blank("cardCloud", 80, 40), card.transform).AddComponent<Animator>();
        cardAnimator.defaultState = "구름기본";
        foreach (var mood in new[] { "빙그레", "밉상", "울음", "웃음", "먹구름", "비구름", "무지개" })
            cardAnimator.AddState(mood, 1);

        var condition = World("Condition", 0, 0, Blank("condition", 40, 40));
        condition.AddComponent<Condition>();
        var heart = World("Heart", -2.4f, 3.2f, Blank("heart", 50, 50));
        var warning = World("Warning", 0, 0, Blank("warning", 600, 200));
        // Taken out of the scene as a prefab: it is neither listed nor woken, and only its clones
        // made by Instantiate take part.
        Host.Prefab(warning);

        // UI positions are screen pixels and absolute, not offsets from the parent, because
        // SetParent keeps world positions; the canvas centred at 540,960 spans the whole 1080 by
        // 1920 screen.
        var canvas = Ui("Canvas", null, 540, 960, 1080, 1920);
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<CanvasMng>();
        var c = canvas.transform;
        // A hit area is centred on the position: btnBack covers x 20 to 140 and y 1780 to 1900,
        // per RectTransform.Contains.
        Image("btnBack", c, 80, 1840, 120, 120, "btnBack").AddComponent<Button>();
        Image("btnReload", c, 1000, 1840, 120, 120, "btnReload").AddComponent<Button>();
        Image("imgLevel", c, 400, 1840, 200, 80, "level");
        Image("imgStage", c, 680, 1840, 200, 80, "stage");
        Image("scrollStage", c, 540, 1740, 900, 30, "gauge").AddComponent<Scrollbar>();
        var cloud = Image("Cloud", c, 100, 1640, 70, 70, "cloud");
        // Cloud.Awake takes img from this object's Image, which Image() has already added.
        cloud.AddComponent<Cloud>().spriteCloudBlank = Blank("cloudBlank", 70, 70);
        var txtCloudExtra = Ui("TxtCloudExtra", c, 700, 1640, 200, 70);
        // TextMeshProUGUI derives from Text, so Look lists it by its text and the hit test can
        // land on it.
        txtCloudExtra.AddComponent<TextMeshProUGUI>();
        Ui("txtBalls", c, 540, 1420, 600, 200).AddComponent<Text>();
        var adsMiss = Image("ImgAdsMiss", c, 540, 960, 800, 300, "adsMiss");
        // Inactive objects are skipped by Look and by the hit test, and their scripts stay unwoken
        // until activated.
        adsMiss.SetActive(false);

        var dlgResult = Ui("DlgResult", c, 540, 960, 1080, 1920);
        var result = dlgResult.AddComponent<DlgResult>();
        // Every DlgResult Sprite field still null gets an 800 by 600 blank named after the field;
        // the three fields set next are GameObjects and untouched.
        Assets(result, name => Blank(name, 800, 600));
        // A null sprite name gives an Image without a sprite, which Look shows as a dash.
        result.gameBg = Image("Bg", dlgResult.transform, 540, 960, 800, 600, null);
        result.gameBtnYes = Image("BtnYes", dlgResult.transform, 380, 780, 300, 120, null);
        result.gameBtnYes.AddComponent<Button>();
        result.gameBtnNo = Image("BtnNo", dlgResult.transform, 700, 780, 300, 120, null);
        result.gameBtnNo.AddComponent<Button>();
        // Host.Load wakes only active objects, so DlgResult's Awake waits until the dialog is set
        // active.
        dlgResult.SetActive(false);

        var dlgMsg = Ui("DlgMsg", c, 540, 960, 1080, 1920);
        Assets(dlgMsg.AddComponent<DlgMsg>(), name => Blank(name, 800, 500));
        // Panel has no graphic of its own; it only groups the message images.
        var panel = Ui("Panel", dlgMsg.transform, 540, 960, 800, 500).transform;
        Image("imgBg", panel, 540, 960, 800, 500, "msgBg");
        Image("btnYes", panel, 380, 820, 300, 120, "msgYes").AddComponent<Button>();
        Image("btnNo", panel, 700, 820, 300, 120, "msgNo").AddComponent<Button>();
        dlgMsg.SetActive(false);

        // Added after the other canvas children, so while shown its full-screen image is the
        // topmost graphic everywhere outside txtMsg and imgTuto, and takes every click there.
        var tuto = Image("PanelTuto", c, 540, 960, 1080, 1920, null);
        tuto.AddComponent<PanelTuto>();
        Ui("txtMsg", tuto.transform, 540, 500, 900, 200).AddComponent<TextMeshProUGUI>();
        Image("imgTuto", tuto.transform, 540, 960, 100, 100, "tutoFrame");
        tuto.SetActive(false);

        // Mng comes last so every object it refers to already exists when its fields are filled.
        var mng = new GameObject("Mng").AddComponent<Mng>();
        mng.gameBlock = block;
        mng.gameCard = card;
        mng.gameCondition = condition;
        mng.gameCurve = curve.gameObject;
        mng.gameHeart = heart;
        mng.gameWarning = warning;
        mng.gameImgAdsMiss = adsMiss;
        mng.gameTxtCloudExtra = txtCloudExtra;
        mng.gameCloud = cloud;
        // Blank sprites sized like Warning and ImgAdsMiss.
        mng.engWarning = Blank("engWarning", 600, 200);
        mng.engAdsMiss = Blank("engAdsMiss", 800, 300);
    }

    /// <summary>
    /// A null name gives no sprite, which is how Image leaves an image empty.
    /// </summary>
    static Sprite Blank(string name, int width, int height) =>
        name == null ? null : new Sprite { name = name, rect = new Rect(0, 0, width, height) };

    /// <summary>Fills each empty public field of type T with an asset named after the field.</summary>
    static void Assets<T>(Component script, Func<string, T> make)
    {
        // Public fields only, static ones included; the field type must equal T exactly, and
        // fields already set keep their value.
        foreach (var field in script.GetType().GetFields())
            if (field.FieldType == typeof(T) && field.GetValue(script) == null)
                field.SetValue(script, make(field.Name));
    }

    /// <summary>
    /// x and y are world coordinates even under a parent, since SetParent keeps the world position.
    /// </summary>
    static GameObject World(string name, float x, float y, Sprite sprite, Transform parent = null)
    {
        var go = new GameObject(name);
        go.transform.position = new Vector3(x, y);
        go.transform.SetParent(parent);
        go.AddComponent<SpriteRenderer>().sprite = sprite;
        return go;
    }

    static GameObject Ui(string name, Transform parent, float x, float y, float width, float height)
    {
        // Naming RectTransform makes the object's transform a RectTransform, which
        // Graphic.rectTransform and the UI hit test cast to.
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.position = new Vector3(x, y);
        go.transform.SetParent(parent);
        ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
        return go;
    }

    static GameObject Image(string name, Transform parent, float x, float y, float width, float height, string sprite)
    {
        var go = Ui(name, parent, x, y, width, height);
        // The sprite takes the image's size in whole pixels; any fraction is cut off.
        go.AddComponent<Image>().sprite = Blank(sprite, (int)width, (int)height);
        return go;
    }
}
