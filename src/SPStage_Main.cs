/*
 * Fills the special-stage list panel for one stage type (coin, exp or challenge) from the server's
 * dungeon list. SetInfo must set the type before In, which loads master tables and registers them
 * in m_ResetList, sets the background and asks the server for the list. The reply builds one
 * pooled SPStage_OneSlot row per stage and writes the remaining-fights label, and only then calls
 * base.In to show the panel. OnIn scrolls the list and starts each row's spine, OnOut resets the
 * rows and returns them to the pool, and Out releases the master tables before leaving.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

public class SPStage_Main : GamePanel
{
    public RawImage bg_RawImage;

    public GameObject stageOneSlot_obj;
    public GameObject tip_obj;
    public GameObject limit_obj;

    public ScrollRect stageList_scrol;

    public GameObject info_btn;

    private readonly string STAGE_ITEM_TAG = "STAGE_ITEM";

    private Dictionary<string, MasterClass.Vip_Data> m_VipData;
    private MasterClass.Game_Settings_Table_Data m_GameSettingsTableData;
    private Dictionary<string, MasterClass.Stage_Data> m_StageData;
    private Dictionary<string, MasterClass.Enemy_Group_Data> m_EnemyGroupData;
    private Dictionary<string, MasterClass.Character_Data> m_Character;
    private Dictionary<string, MasterClass.Item_Data> m_Item;

    private List<GameObject> stageList = new List<GameObject>();
    private ENUM.StageType stageType = ENUM.StageType.Coin;
    /// <summary>
    /// Collects every master table fetched in In, so Out can hand the whole set back to
    /// ResetMasterData in one call.
    /// </summary>
    private List<ENUM.MasterData> m_ResetList = new List<ENUM.MasterData>();

    void Start()
    {
        EventListener.Get(info_btn).onClick += OnClickFunction;
    }

	public override void In()
	{
        m_VipData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Vip_Data>>(ENUM.MasterData.vip_data, m_ResetList);
        m_GameSettingsTableData = MasterDataManager.Instance.GetMaster_Data<MasterClass.Game_Settings_Table_Data>(ENUM.MasterData.game_settings_table_data, m_ResetList);
        m_StageData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data, m_ResetList);
        m_EnemyGroupData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Enemy_Group_Data>>(ENUM.MasterData.enemy_group_data, m_ResetList);
        m_Character = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>(ENUM.MasterData.character_data, m_ResetList);
        m_Item = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Item_Data>>(ENUM.MasterData.item_data, m_ResetList);

        AssetBundleManager.Instance.LoadBackground("explore_bg", bg_RawImage);

        // 關卡資訊
        GameAPI.Instance.Dungeon_List(CheckType(), OnDungeon_List);
	}

    protected override void OnIn()
    {
        // 0 is the bottom end of a vertical ScrollRect.
        stageList_scrol.verticalNormalizedPosition = 0;

        for (int i = 0; i < stageList.Count; i++)
            stageList[i].GetComponent<SPStage_OneSlot>().PlaySpine();
    }

	public override void SetInfo(params object[] _data)
	{
		stageType = (ENUM.StageType)_data[0];
	}

    protected override void OnOut()
    {
        for (int i = 0; i < stageList.Count; i++)
            stageList[i].GetComponent<SPStage_OneSlot>().Reset();

        // Rows are reset before being despawned, so a pooled row carries no texture or spine from
        // this visit into the next.
        PoolManager.Instance.DespawnList(STAGE_ITEM_TAG, stageList);

        bg_RawImage.texture = null;
    }

    public override void Out(UnityEngine.Events.UnityAction action)
    {
        MasterDataManager.Instance.ResetMasterData(m_ResetList);
        base.Out(action);
    }

    #region Func
    /// <summary>
    /// Maps the stage type to the server's numeric dungeon type: Coin → 1, Exp → 2, any other value
    /// (Challenge) → 3. SPStage_OneSlot uses the same mapping.
    /// </summary>
    int CheckType()
    {
        return (stageType == ENUM.StageType.Coin) ? 1 : (stageType == ENUM.StageType.Exp) ? 2 : 3;
    }

    void CreateStage()
    {
        // Returns any rows left from an earlier reply before spawning, so a repeated In does not
        // stack two lists.
        PoolManager.Instance.DespawnList(STAGE_ITEM_TAG, stageList);

        // 生成
        for (int i = 0; i < GameAPI.Instance.GetDungeon_List().stage_list.Count; i++)
        {
            GameObject stageOneSlot = PoolManager.Instance.SpawnInList(STAGE_ITEM_TAG, stageOneSlot_obj, stageList);
            // Row i gets the key of entry i of stage_list, in that collection's enumeration order.
            string key = GameAPI.Instance.GetDungeon_List().stage_list.ElementAt(i).Key;
            stageOneSlot.GetComponent<SPStage_OneSlot>().SetStageInfo(stageType, key);
            stageOneSlot.SetActive(true);
        }
    }

    public ENUM.StageType GetStageType()
    {
        return stageType;
    }

    public void UpdateCount()
    {
        // Lowers the cached count by one locally, without a server call, then rebuilds the label.
        // Coin stages cap at gold_stage_count of the VIP row keyed by the player's VIP level as a
        // string (level 3 → "3"). The other types cap at challenge_count.
        GameAPI.Instance.GetDungeon_List().today_last_fight_count--;
        int stageCount = (stageType == ENUM.StageType.Coin) ? m_VipData[GameAPI.Instance.GetPlayer_Me().user_data.vip_level.ToString()].gold_stage_count : m_GameSettingsTableData.challenge_count;
        ObjValueManager.Instance.SetText(limit_obj, Localization.GetString("027000011"),
            GameAPI.Instance.GetDungeon_List().today_last_fight_count + " / " + stageCount);
    }

    public void ListIn(int index)
    {
        // Only the call for the last row index shows the panel: with 4 rows, only ListIn(3) calls
        // base.In.
        if (index == stageList.Count - 1)
        {
            base.In();
        }
    }
    #endregion

    #region Callback
    void OnDungeon_List(bool isSuccess, int errorCode, object user_data)
    {
        // On failure nothing is built and base.In is never reached, so the panel is not shown.
        if (isSuccess)
        {
            CreateStage();
            tip_obj.SetActive(stageType == ENUM.StageType.Challenge);

            int stageCount = (stageType == ENUM.StageType.Coin) ? m_VipData[GameAPI.Instance.GetPlayer_Me().user_data.vip_level.ToString()].gold_stage_count : m_GameSettingsTableData.challenge_count;

            ObjValueManager.Instance.SetText(limit_obj, Localization.GetString("027000011"),
            GameAPI.Instance.GetDungeon_List().today_last_fight_count + " / " + stageCount);

            if (tip_obj.activeSelf)
            {
                Utility.GetComponent<Text>(tip_obj, "Tip_Text").text = Localization.GetString("027000004");
            }

            AudioManager.Instance.PlayBGMSmooth("lobby_bgm_Loop");

            base.In();
        }
    }
    #endregion

    #region Click Function
    void OnClickFunction(GameObject btn)
    {
        if (btn == info_btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");

            if (stageType == ENUM.StageType.Coin)
            {
                PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.Information, "027000009");
            }
            else if (stageType == ENUM.StageType.Exp)
            {
                PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.Information, "027000010");
            }
            else if (stageType == ENUM.StageType.Challenge)
            {
                PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.Information, "027000003");
            }

            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.Information);
        }
    }
    #endregion
}
