/*
 * Two-button message dialog. Awake finds the background and buttons under "Panel" by path, and
 * Start swaps in the eng sprites through Global.mlImage and wires onClickYes and onClickNo to the
 * buttons. show only activates the object.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// DlgMsg
/// </summary>
public class DlgMsg : MonoBehaviour
{
    public static DlgMsg g;
    public Image imgBg;
    public Button btnYes;
    public Button btnNo;
    public UnityAction onClickYes;
    public UnityAction onClickNo;

    public Sprite engBg;
    public Sprite engBtnYes;
    public Sprite engBtnNo;

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        g = this;
        imgBg = transform.Find("Panel/imgBg").GetComponent<Image>();
        btnYes = transform.Find("Panel/btnYes").GetComponent<Button>();
        btnNo = transform.Find("Panel/btnNo").GetComponent<Button>();
    }

    void Start()
    {
        Global.mlImage(imgBg, engBg);
        Global.mlImage(btnYes.image, engBtnYes);
        Global.mlImage(btnNo.image, engBtnNo);

        // The delegates are read once here, so onClickYes and onClickNo must be set before Start;
        // later assignments do not reach the buttons.
        btnYes.onClick.AddListener(onClickYes);
        btnNo.onClick.AddListener(onClickNo);
    }

    public void show()
    {
        gameObject.SetActive(true);
    }

    void Update()
    {

    }

}
