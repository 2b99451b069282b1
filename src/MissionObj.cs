/*
 * Shows one mission row: its title, a progress text and fill bar, a pooled list of reward slots,
 * and one action button whose label, sprite and behaviour depend on the mission's status code.
 * SetInfo must run first, because it stores the id and status that SetButtonStatus, OnClick and
 * the master-data lookup all read. Clicking a completed row sends a completion request. On
 * success, OnMission_Complete shows the received rewards and asks for a fresh mission list.
 * OnMission_List then has the Mission_Main panel recheck its red points and rebuild the current
 * tab's rows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;
using APIClass;
using MasterClass;
using CLASS;
using ENUM;
public class MissionObj : MonoBehaviour, IReset
{
    public const string BUTTONGO = "patron_saint_button_yellow";
    public const string BUTTONRECIVE = "patron_saint_button_red";
    public Text title_Text;
    public Text progress_Text;
    public GameObject reward_Obj;
    public GameObject confirm_Btn;
    public Text confirm_Text;
    public Image progress_Filled;
    public Image progress_Bar;
    public GameObject red_Point;
    /// <summary>
    /// Values match the status codes from the mission data: 1 = COMPLETE, 2 = GOTO, 3 = RECEIVED. A
    /// code outside these matches no case in SetButtonStatus or OnClick.
    /// </summary>
    private enum BUTTON_STATUS { COMPLETE = 1, GOTO, RECEIVED }
    private string mission_id;
    private int nowStatus;
    /// <summary>
    /// Looks up this row's master record on every access. The indexer throws if mission_id is unset
    /// or not present in the mission master table.
    /// </summary>
    private Mission_Data target_mission_data { get { return MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Mission_Data>>(MasterData.mission_data)[mission_id]; } }
    public const string MISSIONREWARD = "MissionReward";

    /// <summary>
    /// Reward slot objects currently spawned for this row, kept so they can be returned to the
    /// MISSIONREWARD pool.
    /// </summary>
    private List<GameObject> rewardlist = new List<GameObject>();
    void Awake()
    {
        EventListener.Get(confirm_Btn).onClick = this.OnClick;
    }
    /// <summary>
    /// Returns reward slots to the pool and clears the button background sprite, so a reused row
    /// carries nothing over.
    /// </summary>
    public void Reset()
    {
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(MISSIONREWARD, rewardlist);
        Utility.GetComponent<Image>(confirm_Btn, "Bg_Image").sprite = null;
    }
    public void SetInfo(MissionInfo mInfo)
    {
        // Old reward slots are despawned first, so calling SetInfo again on a reused row does not
        // stack rewards.
        MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(MISSIONREWARD, rewardlist);
        title_Text.text = mInfo.title;
        progress_Text.text = Localization.GetString("019000052") + mInfo.nowprogress + "/" + mInfo.maxprogress;
        // Fill is the progress ratio, e.g. nowprogress 3 of maxprogress 5 gives 0.6.
        progress_Filled.fillAmount = Utility.LoadFloat(mInfo.nowprogress) / Utility.LoadFloat(mInfo.maxprogress);
        nowStatus = mInfo.status;
        mission_id = mInfo.id;
        // Needs nowStatus and mission_id set just above, since the GOTO case reads
        // target_mission_data.
        SetButtonStatus();
        foreach(ItemInfo itemInfo in mInfo.itemarray)
        {
            GameObject newObj = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(MISSIONREWARD, reward_Obj, rewardlist);
            newObj.GetComponent<Item_OneSlot>().SetInfo(itemInfo.id, itemInfo.count, itemInfo.type);
            newObj.SetActive(true);
        }
    }
    void SetButtonStatus()
    {
        // Cleared up front so only the COMPLETE case ends with the red point lit.
        red_Point.SetActive(false);
        switch ((BUTTON_STATUS)nowStatus)
        {
            case BUTTON_STATUS.COMPLETE://COMPLETE
                confirm_Btn.SetActive(true);
                confirm_Text.text = Localization.GetString("005000026");
                Utility.GetComponent<Image>(confirm_Btn, "Bg_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(BUTTONGO);
                red_Point.SetActive(true);
                break;
            case BUTTON_STATUS.GOTO://GOTO
                confirm_Text.text = Localization.GetString("016000008");
                Utility.GetComponent<Image>(confirm_Btn, "Bg_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(BUTTONGO);
                // The button shows only when the mission has a move target; a movetype of -1 hides
                // it.
                confirm_Btn.SetActive(target_mission_data.movetype != -1);
                break;
            // RECEIVED shows the button with the red sprite but gets no case in OnClick, so
            // clicking it does nothing.
            case BUTTON_STATUS.RECEIVED://RECEIVED
                confirm_Btn.SetActive(true);
                confirm_Text.text = Localization.GetString("019000053");
                Utility.GetComponent<Image>(confirm_Btn, "Bg_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(BUTTONRECIVE);
                break;
        }
    }
    void OnClick(GameObject btn)
    {
        switch ((BUTTON_STATUS)nowStatus)
        {
            case BUTTON_STATUS.COMPLETE:
                MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_su02");
                MonoBehaviourSingleton<GameAPI>.Instance.Mission_Complete(mission_id, OnMission_Complete, true);
                // The red point is hidden as soon as the request is sent, before the server
                // answers.
                red_Point.SetActive(false);
                break;
            case BUTTON_STATUS.GOTO:
                MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
                MonoBehaviourSingleton<GameManager>.Instance.MoveByTypeAndValue(target_mission_data.movetype, target_mission_data.movevalue);
                break;
        }
    }
    
    /// <summary>
    /// Runs only on success; on failure nothing changes, including the red point hidden in OnClick.
    /// </summary>
    void OnMission_Complete(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            API.EventLog("Mission", "1", "1");
            // Asks for a refreshed list first; the rewards shown below come from the completion
            // response already held by GameAPI.
            MonoBehaviourSingleton<GameAPI>.Instance.Mission_List(OnMission_List, true);

            Mission_Complete.Receive_List[] tempList = MonoBehaviourSingleton<GameAPI>.Instance.GetMission_Complete().receive_list;
            // One ItemInfo per received entry, e.g. two receive_list entries produce a two-slot
            // obtain popup.
            ItemInfo[] aItemList = new ItemInfo[MonoBehaviourSingleton<GameAPI>.Instance.GetMission_Complete().receive_list.Length];
            for (int i = 0; i < MonoBehaviourSingleton<GameAPI>.Instance.GetMission_Complete().receive_list.Length; i++)
            {
                aItemList[i] = new ItemInfo(tempList[i].reward_id, (ItemOneSlotType)tempList[i].reward_type, tempList[i].quantity, tempList[i].reward_lv);
            }
            MonoBehaviourSingleton<GameManager>.Instance.ShowCommonObtain(aItemList, true);
        }
    }
    //更新紅點與目前分頁的列表
    void OnMission_List(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            // CheckRedPoint runs before ChangeTab because ChangeTab tints the claim-all button
            // from the tab red points.
            MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<Mission_Main>(GamePanelType.Mission, PanelType.Main).CheckRedPoint();
            MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<Mission_Main>(GamePanelType.Mission, PanelType.Main).ChangeTab(MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<Mission_Main>(GamePanelType.Mission, PanelType.Main).nowType);
        }
    }
}
