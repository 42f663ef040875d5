/*
 * Dims the screen for a tutorial step, leaving a clear rectangular hole over a chosen object, and
 * shows a message below it. tutoFill builds a screen-sized half-transparent texture, cuts the
 * hole, makes it the panel's sprite, places the highlight frame and text, and shows the panel. A
 * click on the panel or the tutorial button then runs the callback passed to tutoFill, and tutoEnd
 * hides the panel.
 */
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using TMPro;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;

public class PanelTuto : MonoBehaviour, IPointerClickHandler
{
  public static PanelTuto g;
  Canvas canvas;
  Image imgBg;
  GameObject gameTxtMsg;
  TextMeshProUGUI txtMsg;
  Image imgTuto;
  Sprite sprMask;

  UnityAction onAction;
  bool isScreenClick;
  void Awake()
  {
    g = this;
    canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
    imgBg = this.GetComponent<Image>();
    gameTxtMsg = GameObject.Find("txtMsg");
    txtMsg = gameTxtMsg.GetComponent<TextMeshProUGUI>();
    imgTuto = GameObject.Find("imgTuto").GetComponent<Image>();
  }

  // Start is called before the first frame update
  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {

  }

  /// <summary>
  /// Screen clicks advance only when tutoFill allowed it, while onClickTuto always does; both need
  /// tutoFill to have set onAction first.
  /// </summary>
  public void OnPointerClick(PointerEventData eventData)
  {
    if (!isScreenClick) return;

    onAction.Invoke();
  }
  public void onClickTuto()
  {
    onAction.Invoke();
  }
  public void tutoEnd()
  {
    this.gameObject.SetActive(false);
  }
  public void tutoFill(GameObject gobj, Vector4 v4, string msg, bool isScreenClick, UnityAction onAction)
  {
    this.onAction = onAction;
    this.isScreenClick = isScreenClick;

    // A zero width or height scale counts as 1, keeping the target's size.
    if (v4.z == 0) v4.z = 1;
    if (v4.w == 0) v4.w = 1;
    var rc = this.canvas.pixelRect;
    Texture2D texture = new Texture2D((int)rc.width, (int)rc.height, TextureFormat.RGBA32, false);
    var pixels = texture.GetPixels();
    var fillColor = new Color(255, 255, 255, 0.5f);
    for (int i = 0; i < pixels.Length; i++)
    {
      pixels[i] = fillColor;
    }
    texture.SetPixels(pixels);
    texture.Apply();

    Rect rc2;
    RectTransform rt = gobj.GetComponent<RectTransform>();
    // UI objects sit in screen space and are sized by canvas units times the canvas scale; sprites
    // are projected from world space and sized by sprite pixels times the canvas scale.
    if (rt != null)
    {
      var v3 = gobj.transform.position;
      var size = new Vector2(rt.rect.width * canvas.scaleFactor, rt.rect.height * canvas.scaleFactor);
      rc2 = new Rect(v3.x - size.x / 2, v3.y - size.y / 2, size.x, size.y);

    }
    else
    {
      var v3 = gobj.transform.position;
      v3 = Camera.main.WorldToScreenPoint(v3);
      var sprRen = gobj.GetComponent<SpriteRenderer>();
      var size = new Vector2(sprRen.sprite.rect.width * canvas.scaleFactor, sprRen.sprite.rect.height * canvas.scaleFactor);
      rc2 = new Rect(v3.x - size.x / 2, v3.y - size.y / 2, size.x, size.y);
    }
    // x shifts right and y shifts down by fractions of the target's size, z widens from the left
    // edge, and w shortens toward the fixed top edge. So (0, 0.3, 0, 0.7) covers the lower 70% of
    // the target.
    rc2.x += rc2.width * v4.x;
    rc2.y -= rc2.height * v4.y;
    rc2.width *= v4.z;
    if (v4.w != 1)
    {
      rc2.y += rc2.height * (1 - v4.w);
      rc2.height *= v4.w;
    }

    var pixels2 = new Color[(int)rc2.width * (int)rc2.height];
    for (int i = 0; i < pixels2.Length; i++)
    {
      pixels2[i] = new Color(255, 255, 255, 0);
    }

    // The hole is clipped to the texture's bounds before the transparent pixels are written.
    int fromX = (int)rc2.x;
    int fromY = (int)rc2.y;
    int getX = (int)rc2.width;
    int getY = (int)rc2.height;
    if (fromX < 0)
    {
      getX -= -fromX;
      fromX = 0;
    }
    if (fromY < 0)
    {
      getY -= -fromY;
      fromY = 0;
    }
    if (fromX + getX > texture.width)
    {
      getX = texture.width - fromX;
    }
    if (fromY + getY > texture.height)
    {
      getY = texture.height - fromY;
    }
    // A target wholly off screen, such as a block still sliding in, leaves no hole.
    if (getX < 0) getX = 0;
    if (getY < 0) getY = 0;
    texture.SetPixels(fromX, fromY, getX, getY, pixels2);
    texture.Apply();

    // The previous step's mask is released, or each step would keep a screen-sized texture.
    if (sprMask != null)
    {
      Destroy(sprMask.texture);
      Destroy(sprMask);
    }
    imgBg.sprite = sprMask = Global.texture2sprite(texture);
    imgBg.color = new Color(255, 255, 255, 255);
    txtMsg.text = msg;

    // The frame is converted back to canvas units, padded by 60 by 40, and centred on the hole.
    imgTuto.rectTransform.sizeDelta = new Vector2(rc2.width / canvas.scaleFactor + 60, rc2.height / canvas.scaleFactor + 40);
    imgTuto.transform.position = new Vector3(rc2.x + rc2.width / 2, rc2.y + rc2.height / 2);

    Vector2 sizeMsg = gameTxtMsg.GetComponent<RectTransform>().sizeDelta;
    // The message sits below the hole and is clamped so that its half-width plus 10 units stays on
    // screen.
    var posMsg = new Vector3(rc2.x + rc2.width / 2, rc2.y - (sizeMsg.y / 2 + 30) * canvas.scaleFactor);
    int minX = (int)((sizeMsg.x / 2 + 10) * canvas.scaleFactor);
    if (posMsg.x < minX)
    {
      posMsg.x = minX;
    }
    int maxX = (int)(rc.width - ((sizeMsg.x / 2 + 10) * canvas.scaleFactor));
    if (posMsg.x > maxX)
    {
      posMsg.x = maxX;
    }
    txtMsg.transform.position = posMsg;

    this.gameObject.SetActive(true);
  }
}
