/*
 * Shows a confirmation popup for giving one unit several gift materials in a single step, then
 * sends that batch to the server. SetInfo must run before In, because In uses the unit id, levels,
 * leftover experience and gift counts that SetInfo stores to build the material slots and the
 * level and experience preview. In loads the master tables and Out releases them through the
 * shared resetList. OnOut returns the pooled material slots. When the server replies with success,
 * the popup closes, the unit's cached intimacy level and experience are overwritten, and the
 * Relationship popup is told the new level.
 */
using System.Collections.Generic;
using ElneRo;
using UnityEngine;
using UnityEngine.UI;

public class Popup_RelationOneClick : GamePanel
{
    #region Variables
    public GameObject material;

    public GameObject confirm_btn;
    public GameObject close_btn;

    public Text before_lv_text;
    public Text after_lv_text;
    public Text exp_bar_text;
    public Text title_text;
    public Text msg_text;

    public Image exp_image;

    public readonly string MATERIAL_TAGS = "Materials";
    private List<GameObject> m_Material_List = new List<GameObject>();

    /// <summary>
    /// 角色才能電熱對親愛度增加的倍率 
    /// </summary>
    private readonly Dictionary<int, float> TALENTOFMAGNIFICATION = new Dictionary<int, float>()
    {
        {11, 1},
        {12, 2},
        {13, 3},
        {14, 4}
    };

    private Dictionary<string, MasterClass.Char_Intimacy_Data>   char_intimacy_data;
    private Dictionary<string, MasterClass.Intimacy_Lv_Data>     intimacy_lv_data;
    private Dictionary<string, MasterClass.Character_Data>       character_data;

    /// <summary>
    /// Every table that In fetches is recorded here, so Out resets exactly those tables.
    /// </summary>
    private List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();

    private string unit_id; //指定的 unit_id
    private int before_lv; //還沒有升級前的 親愛度 等級
    private int after_lv; //已升級 公式算出來 升到哪個等級的 親愛度 等級
    private float after_exp; //已升級 升完等級 後 所溢出 的親愛度 經驗值
    /// <summary>
    /// One count per entry of the unit's material_list, matched by index. SetInfo replaces this
    /// array with the caller's, which must be at least as long as material_list.
    /// </summary>
    private int[] gift_nums = new int[3];
    private float talent_magnification; //根據此角色的天賦能力，會有不同倍率加成
    #endregion

    public override void SetInfo(params object[] _data)
    {
        // _data is positional: unit id, level before, level after, leftover experience, then an
        // int[] of gift counts. The last item is cast directly, so any other type throws.
        unit_id = Utility.LoadString(_data[0]);
        before_lv = Utility.LoadInt(_data[1]);
        after_lv = Utility.LoadInt(_data[2]);
        after_exp = Utility.LoadFloat(_data[3]);
        gift_nums = (int[])_data[4];
    }

    private void Start() {}

    public override void In()
    {
        char_intimacy_data =    MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Char_Intimacy_Data>>(ENUM.MasterData.char_intimacy_data , resetList);
        intimacy_lv_data =      MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Intimacy_Lv_Data>>  (ENUM.MasterData.intimacy_lv_data   , resetList);
        character_data =        MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>     (ENUM.MasterData.character_data     , resetList);
        
        // SetCheckPanel reads the three tables loaded just above, so it must come after them.
        SetCheckPanel();
        RegisterBtnEvent();
        base.In();
    }

    protected override void OnOut()
    {
        // Hands the slots spawned in SetCheckPanel back to the pool under the same tag.
        PoolManager.Instance.DespawnList(MATERIAL_TAGS, m_Material_List);
    }

    public override void Out(UnityEngine.Events.UnityAction action)
    {
        MasterDataManager.Instance.ResetMasterData(resetList);
        base.Out(action);
    }

    #region SetBtn (按按鈕後要做的事情)
    private void RegisterBtnEvent()
    {
        EventListener.Get(confirm_btn).onClick = OnClickFunction;
        EventListener.Get(close_btn).onClick = OnClickFunction;
    }

    private void OnClickFunction(GameObject obj)
    {
        if (obj == confirm_btn)
        {
            OnUnitIntimacyBatchUp();

            AudioManager.Instance.PlayEffect("sys_ui_con02");
        }
        else if (obj == close_btn)
        {
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.RelationOneClick);
            AudioManager.Instance.PlayEffect("sys_ui_clo");
        }
    }
    #endregion

    #region Form
    /// <summary>
    /// Item_Check_Panel 的顯示
    /// </summary>
    private void SetCheckPanel()
    {
        //從 char_intimacy_data 抓出來讀取
        for (int i = 0; i < char_intimacy_data[unit_id].material_list.Length; i++)
        {
            // Materials with a zero count get no slot. For example, counts {2,0,1} spawn two
            // slots, for the first and third materials.
            if(gift_nums[i] != 0)
            {
                GameObject item = PoolManager.Instance.SpawnInList(MATERIAL_TAGS, material, m_Material_List);
                item.GetComponent<Item_OneSlot>().SetInfo(char_intimacy_data[unit_id].material_list[i], gift_nums[i], ENUM.ItemOneSlotType.Item);
                item.SetActive(true);
            }
        }
        
        //讀取所設定的角色天賦加成倍率
        talent_magnification = TALENTOFMAGNIFICATION[character_data[unit_id].talent];
        
        // The bar's maximum is the next level's experience requirement times the talent
        // multiplier. For example, with after_lv 4, a requirement of 100 and talent 12 (multiplier
        // 2), the text reads after_exp/200. This needs a row keyed by after_lv+1.
        exp_bar_text.text = after_exp + "/" + (intimacy_lv_data[(after_lv+1).ToString()].exp * talent_magnification);
        before_lv_text.text = before_lv.ToString();
        after_lv_text.text = after_lv.ToString();
        // This uses the same denominator as the text, so the fill stays between 0 and 1 while
        // after_exp is below the maximum.
        exp_image.fillAmount = after_exp /  (intimacy_lv_data[(after_lv + 1).ToString()].exp * talent_magnification);

        title_text.text = Localization.GetString("036000155");
        msg_text.text = Localization.GetString("036000156");
        Utility.GetComponent<Text>(close_btn, "Text").text =        Localization.GetString("005000037");
        Utility.GetComponent<Text>(confirm_btn, "Text").text =      Localization.GetString("016000005");
    }
    #endregion

    #region API
    private void OnUnitIntimacyBatchUp()
    {
        // Sends the unit id parsed to int with the same gift counts shown. On failure the callback
        // does nothing, so the popup stays open.
        GameAPI.Instance.Player_Unit_Intimacy_Batch_Up(Utility.LoadInt(unit_id), gift_nums, (isSuccess, errorCode, userData) =>
        {
            if (isSuccess)
            {
                PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.RelationOneClick);

                var tmpLv = GameAPI.Instance.GetPlayer_Unit_Intimacy_Batch_Up().favorite_lv;
                var tmpExp = GameAPI.Instance.GetPlayer_Unit_Intimacy_Batch_Up().favorite_exp;
                // Updates the cached unit data before Relationship is notified, so anything
                // reading GetPlayer_Unit sees the new level and experience.
                GameAPI.Instance.GetPlayer_Unit().unit_data[unit_id].favorite_lv = tmpLv;
                GameAPI.Instance.GetPlayer_Unit().unit_data[unit_id].favorite_exp = tmpExp;
                
                PanelManager.Instance.GetPopPanelScript<Popup_Relationship>(ENUM.PopPanelType.Relationship).OneClickCheckLv(tmpLv);
            }
        } , true, null);
    }
    #endregion
}
