/*
 * Result dialog with a background and two buttons, showing either a success set or a fail set of
 * sprites. Awake picks the sprites once: when Global.isEng is set, the eng sprites overwrite the
 * default ones, so setSuccess just uses whatever sits in the img fields. Start wires onClickYes
 * and onClickNo to the buttons. setSuccess stores the outcome and sets all three images.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


/// <summary>
/// DlgResult
/// </summary>
public class DlgResult : MonoBehaviour
{
    public static DlgResult g;
    public Sprite imgSuccess;
    public Sprite imgSuccessNext;
    public Sprite imgSuccessStop;

    public Sprite imgFail;
    public Sprite imgFailRetry;
    public Sprite imgFailStop;

    public Sprite engSuccessBg;
    public Sprite engSuccessNext;
    public Sprite engSuccessStop;

    public Sprite engFailBg;
    public Sprite engFailRetry;
    public Sprite engFailStop;

    public GameObject gameBg;
    public GameObject gameBtnYes;
    public GameObject gameBtnNo;
    private Image imgResult;
    private Button btnYes;
    private Button btnNo;
    public bool isSuccess;
    public UnityAction onClickYes;
    public UnityAction onClickNo;

    /// <summary>
    /// Awake is called when the script instance is being loaded.
    /// </summary>
    private void Awake()
    {
        g = this;
        btnYes = gameBtnYes.GetComponent<Button>();
        btnNo = gameBtnNo.GetComponent<Button>();
        imgResult = gameBg.GetComponent<Image>();

        // The switch happens in Awake, so a later change to Global.isEng has no effect on this
        // dialog.
        if(Global.isEng)
        {
            imgSuccess = engSuccessBg;
            imgSuccessNext = engSuccessNext;
            imgSuccessStop = engSuccessStop;
            imgFail = engFailBg;
            imgFailRetry = engFailRetry;
            imgFailStop = engFailStop;
        }
    }

    void Start()
    {
        // The handlers are read once here, so they must be assigned before Start.
        btnYes.onClick.AddListener(onClickYes);
        btnNo.onClick.AddListener(onClickNo);
    }

    void Update()
    {

    }


    /// <summary>
    /// true shows the success background with Next and Stop buttons; false shows the fail
    /// background with Retry and Stop.
    /// </summary>
    public void setSuccess(bool isSuccess)
    {
        this.isSuccess = isSuccess;
        if (isSuccess)
        {
            imgResult.sprite = imgSuccess;
            btnYes.GetComponent<Image>().sprite = imgSuccessNext;
            btnNo.GetComponent<Image>().sprite = imgSuccessStop;
        }
        else
        {
            imgResult.sprite = imgFail;
            btnYes.GetComponent<Image>().sprite = imgFailRetry;
            btnNo.GetComponent<Image>().sprite = imgFailStop;
        }
    }
}
