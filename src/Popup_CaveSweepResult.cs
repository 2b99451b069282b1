/*
 * Plays the sweep result as a timed sequence. For each entry in the cave sweep's receive_list it
 * spawns a pooled row with a title, waits, fills the row's drop items and scrolls the content up
 * by one row height. It then shows a completion banner with a spinning light. Opening runs Reset
 * and starts the coroutine, and closing runs Reset again to despawn all three pooled lists. The
 * confirm button's listener is removed while the sequence plays and restored when it ends, and the
 * slider and scroll view mirror each other's position.
 */
using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using ElneRo;

public class Popup_CaveSweepResult : GamePanel
{
    #region Inspector
    public GameObject confirmBtnObj;
    public RectTransform contentRectTransform;
    public GameObject sweepOneSlotObj;
    public GameObject sweepCompleteObj;
    public Text titleText;
    public ScrollRect sweepScrollRect;
    public Slider slider;
    #endregion

    private readonly string SWEEP_ONE_SLOT_OBJ_TAG = "SWEEP_ONE_SLOT_OBJ_TAG";
    private readonly string SWEEP_DROP_ITEM_OBJ_TAG = "SWEEP_DROP_ITEM_OBJ_TAG";
    private readonly string SWEEP_COMPLETE_TAG = "SWEEP_COMPLETE_TAG";
    /// <summary>
    /// Delay between showing a row title and its drop items; Reset sets it to 0.25 seconds.
    /// </summary>
    private float timeGapOfSweepTitleAndSweepDropItem = 0f;
    /// <summary>
    /// Duration of each scroll-up tween; Reset sets it to 0.5 seconds.
    /// </summary>
    private float timeOfSlotMoveDelay = 0f;
    private List<GameObject> m_SweepObjList = new List<GameObject>();
    private List<GameObject> m_DropItemObjList = new List<GameObject>();
    private List<GameObject> m_SweepCompleteObjList = new List<GameObject>();
    /// <summary>
    /// Content position captured on the first run. Vector3.zero means it has not been captured yet;
    /// after capture, later runs restore it before scrolling again.
    /// </summary>
    private Vector3 defalutContentPos = Vector3.zero;
    /// <summary>
    /// Buttons whose click listener is removed during the animation. Only the confirm button is
    /// added, so the scroll view stays clickable while rows appear.
    /// </summary>
    private List<GameObject> btnObjList = new List<GameObject>();

    private void Awake()
    {
        SetUILocalizationLabel();
        RegisterBtnsEvent();
        Utility.GetComponent<Text>(confirmBtnObj, "Text").text = Localization.GetString("016000005");
        Utility.GetComponent<Text>(sweepCompleteObj, "Text").text = Localization.GetString("010000043");
    }

    private void SetUILocalizationLabel()
    {
        titleText.text = Localization.GetString("010000041");
    }

    #region Btn Event

    private void RegisterBtnsEvent()
    {
        EventListener.Get(sweepScrollRect.gameObject).onClick = OnClickFunction;
        EventListener.Get(confirmBtnObj).onClick = OnClickFunction;
        btnObjList.Add(confirmBtnObj);
        // The slider runs opposite to the scroll position: a verticalNormalizedPosition of 1 (top)
        // maps to slider value 0, and 0.25 maps to 0.75.
        sweepScrollRect.onValueChanged.AddListener((Vector2 _vec) =>
        {
            ChangeScrollPos();
        });
        slider.onValueChanged.AddListener((float _value) =>
        {
            ChangeSliderPos();
        });
    }

    public void ChangeScrollPos()
    {
        slider.value = 1f - sweepScrollRect.verticalNormalizedPosition;
    }

    public void ChangeSliderPos()
    {
        sweepScrollRect.verticalNormalizedPosition = 1f - slider.value;
    }

    #endregion

    public override void In()
    {
        base.In();
    }

    protected override void OnOut()
    {
        Reset();
    }

    protected override void OnIn()
    {
        PopulateSatgeSweepResult();
        base.OnIn();
    }

    /// <summary>
    /// Both the scroll view and the confirm button route their clicks here.
    /// </summary>
    public void OnClickFunction(GameObject clickedObj)
    {
        if (clickedObj == sweepScrollRect.gameObject)
        {
            // Zeroing both values makes the remaining waits and scroll tweens in the running
            // PopulateSweepObj near-instant, so a tap fast-forwards the sequence; Reset restores
            // the pacing on the next open or close.
            timeGapOfSweepTitleAndSweepDropItem = 0f;
            timeOfSlotMoveDelay = 0f;
        }
        else if (clickedObj == confirmBtnObj)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            // Requests the current cave data again with the main cave panel's OnCaveCurrent as
            // callback, then closes this popup.
            GameAPI.Instance.Cave_Current(PanelManager.Instance.GetPanelScript<Cave_Main>(ENUM.GamePanelType.Cave, ENUM.PanelType.Main).OnCaveCurrent);
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.CaveSweepResult);
        }
    }

    #region Populate SweepResult Info

    // 重置介面
    private void Reset()
    {
        PoolManager.Instance.DespawnList(SWEEP_ONE_SLOT_OBJ_TAG, m_SweepObjList);
        PoolManager.Instance.DespawnList(SWEEP_DROP_ITEM_OBJ_TAG, m_DropItemObjList);
        PoolManager.Instance.DespawnList(SWEEP_COMPLETE_TAG, m_SweepCompleteObjList);

        // Restores the default pacing after a tap on the scroll view has set both delays to zero.
        timeGapOfSweepTitleAndSweepDropItem = 0.25f;
        timeOfSlotMoveDelay = 0.5f;
    }

    private void PopulateSatgeSweepResult()
    {
        Reset();
        // The slider stays hidden until the completion callback shows it again.
        slider.gameObject.SetActive(false);

        // 逐一表演掃蕩動畫
        StartCoroutine(PopulateSweepObj(() =>
        {
            slider.gameObject.SetActive(true);
            OpenBtn();
            DataManager.Instance.CheckShowTravelShopHint();
        }));
    }

    private void CloseBtn()
    {
        foreach (GameObject obj in btnObjList)
        {
            EventListener.Get(obj).onClick = null;
        }
    }

    private void OpenBtn()
    {
        foreach (GameObject obj in btnObjList)
        {
            EventListener.Get(obj).onClick = OnClickFunction;
        }
    }

    private IEnumerator PopulateSweepObj(UnityAction completeAction=null)
    {

        int sweepOneSlotCount = GameAPI.Instance.GetCave_Sweep().receive_list.Count;
        float sweepOneSlotHeight = sweepOneSlotObj.GetComponent<RectTransform>().sizeDelta.y;

        // content height 重置
        contentRectTransform.localPosition = (defalutContentPos == Vector3.zero) ? 
            contentRectTransform.localPosition : defalutContentPos;
        defalutContentPos = contentRectTransform.localPosition;
        // Height covers every row, one extra row height and the completion banner; for example, 3
        // rows of 200 and a banner of 100 give 4 * 200 + 100 = 900.
        contentRectTransform.sizeDelta = new Vector2(0f, (sweepOneSlotCount + 1) * sweepOneSlotHeight + sweepCompleteObj.GetComponent<RectTransform>().sizeDelta.y);

        // 先關閉按鈕
        CloseBtn();

        int index = 0;
        foreach (string key in GameAPI.Instance.GetCave_Sweep().receive_list.Keys)
        {

            GameObject newObj = PoolManager.Instance.SpawnInList(SWEEP_ONE_SLOT_OBJ_TAG, sweepOneSlotObj, m_SweepObjList);
            Utility.GetComponent<Text>(newObj, "Title/Text").text = string.Format(Localization.GetString("010000066"), key);

            // Each row's own Item_Obj serves as the template for its pooled drop items.
            GameObject dropItemObj = newObj.transform.Find("ScrollView/Content/Item_Obj").gameObject;

            // 表演文字出現
            newObj.SetActive(true);

            // 等待數秒
            yield return new WaitForSeconds(timeGapOfSweepTitleAndSweepDropItem);

            // 加入掃蕩獲得物品明細
            for (int i = 0; i < GameAPI.Instance.GetCave_Sweep().receive_list[key].reward_list.Length; ++i)
            {
                GameObject newDropObj = PoolManager.Instance.SpawnInList(SWEEP_DROP_ITEM_OBJ_TAG, dropItemObj, m_DropItemObjList);
                newDropObj.GetComponent<Item_OneSlot>().SetInfo(
                    GameAPI.Instance.GetCave_Sweep().receive_list[key].reward_list[i].reward_id,
                    GameAPI.Instance.GetCave_Sweep().receive_list[key].reward_list[i].quantity,
                    (ENUM.ItemOneSlotType)GameAPI.Instance.GetCave_Sweep().receive_list[key].reward_list[i].reward_type
                    );
                newDropObj.SetActive(true);
            }

            // The first row needs no scroll. Each later row moves the content up one row height,
            // and the loop waits for the tween's onComplete before the next row; with 3 rows the
            // content rises twice, by 2 * sweepOneSlotHeight in total.
            bool moveUpDone = false;
            if (index > 0)
            {
                contentRectTransform.transform.DOLocalMoveY(contentRectTransform.transform.localPosition.y + sweepOneSlotHeight, timeOfSlotMoveDelay).onComplete = () =>
                {
                    moveUpDone = true;
                };
                yield return new WaitUntil(() => moveUpDone == true);
            }
            index += 1;
        }


        // 表演完成 Animaiton
        GameObject newComplete = PoolManager.Instance.SpawnInList(SWEEP_COMPLETE_TAG, sweepCompleteObj, m_SweepCompleteObjList);
        // A reused pooled banner may still carry the looping rotation tween from an earlier run,
        // so tweens on its Light_Image are killed first without being completed.
        DOTween.Kill(newComplete.transform.Find("Light_Image"), false);
        newComplete.SetActive(true);

        // SetLoops(-1) repeats the half-turn indefinitely until the tween is killed.
        newComplete.transform.Find("Light_Image").DOLocalRotate(new Vector3(0f, 0f, 180f), 3f, RotateMode.Fast).SetLoops(-1);

        // The completion action shows the slider, re-enables the confirm button and asks
        // DataManager to check the travel shop hint.
        if (completeAction != null)
        {
            completeAction();
        }
    }

    /// <summary>
    /// Waits one second, then spawns one pooled drop item per loot entry from the given template.
    /// </summary>
    private IEnumerator PopulateDropItem(GameObject dropItemObj, APIClass.Player_Stage_Sweep.Stage_Loot[] playerSweep)
    {
        yield return new WaitForSeconds(1);

        for (int i = 0; i < playerSweep.Length; ++i)
        {
            GameObject newDropObj = PoolManager.Instance.SpawnInList(SWEEP_DROP_ITEM_OBJ_TAG, dropItemObj, m_DropItemObjList);
            newDropObj.GetComponent<Item_OneSlot>().SetInfo(playerSweep[i].reward_id, playerSweep[i].quantity, (ENUM.ItemOneSlotType)playerSweep[i].reward_type);
            newDropObj.SetActive(true);
        }
    }

    #endregion

}
