/*
 * Drives one draw button for an entry of a gacha series list and carries a tap through to the
 * server draw. SetInfo stores the list data and indexes; in normal mode it resets the look, writes
 * the button label, greys it when the state is Stop and fills the cost rows through CheckState and
 * GetIcon, while re-gacha mode only hides the button or sets another label. A tap goes CheckGacha,
 * then a confirm message, then GoGacha, which chooses item tickets, daily free draws or currency;
 * CheckCurrencyAmount then either calls Gacha_Draw or shows a shortage message. OnGachaDraw opens
 * the GachaShow panel with the drawn list or returns tickets deducted for a failed request.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ElneRo;

public class GachaButton_Slot : MonoBehaviour
{
    public GameObject state_obj;
    public GameObject point_obj;
    public VerticalLayoutGroup amount_root;
    public GameObject discountAmount_obj;
    public GameObject amount_obj;
    public GameObject gacha_btn;

    /// <summary>
    /// Every method reads gachas[gachaSeries], so SetInfo has to run before the button can be used.
    /// </summary>
    APIClass.Gacha_List.Gacha_List_Data gacha_Data;
    int gachaSeries;
    int gachaIndex;
    int gachaTabType;

    /// <summary>
    /// Changes the label SetInfo writes and removes the cancel callback that would restart auto
    /// scrolling.
    /// </summary>
    bool isReGacha = false; // 從抽蛋出來再抽次

    void Start()
    {
        // Start runs once, so the handler is added only once even though += is used.
        EventListener.Get(gacha_btn).onClick += OnClickFunction;
    }

    public void SetInfo(APIClass.Gacha_List.Gacha_List_Data data, int series, int index, int tabType, bool reGacha)
    {
        isReGacha = reGacha;

        gacha_Data = data;
        gachaSeries = series;
        gachaIndex = index;
        gachaTabType = tabType;

        if (!reGacha)
        {
            // Init only runs in normal mode, so re-gacha mode keeps whatever colors and rows were
            // there before.
            Init();

            // Example: frequency 11 is shown as "10 + 1", frequency 1 as "1".
            string amount = gacha_Data.gachas[gachaSeries].frequency > 10 ? "10 + 1" : Utility.LoadString(gacha_Data.gachas[gachaSeries].frequency, string.Empty);
            gacha_btn.GetComponent<Text>("Btn_Text").text = string.Format(Localization.GetString("023000003"), amount);

            // The button is only greyed here; a tap still reaches CheckGacha, which does nothing
            // in the Stop state.
            if (DataManager.Instance.GetGahaState(gacha_Data.gachas[gachaSeries].state) == ENUM.GACHA_STATE.Stop)
            {
                gacha_btn.GetComponent<Text>("Btn_Text").color = Color.gray;
                gacha_btn.GetComponent<Image>("Btn_Image").color = Color.gray;
            }

            CheckState();
            GetIcon();
        }
        else
        {
            if (DataManager.Instance.GetGahaState(data.gachas[series].state) == ENUM.GACHA_STATE.Stop)
            {
                gacha_btn.SetActive(false);
            }
            else
            {
                string amount = data.gachas[series].frequency > 10 ? "10 + 1" : Utility.LoadString(data.gachas[series].frequency, string.Empty);
                // The re-gacha label passes the amount straight to Localization.GetString instead
                // of formatting afterwards with string.Format.
                gacha_btn.GetComponent<Text>("Btn_Text").text = Localization.GetString("023000012", amount);
            }
        }
    }

    // 設定抽數消耗
    void CheckState()
    {
        // The point marker is shown only for a single draw while daily_free_last_count is not
        // zero.
        point_obj.SetActive(gacha_Data.daily_free_last_count != 0 && gacha_Data.gachas[gachaSeries].frequency == 1);

        switch (DataManager.Instance.GetGahaState(gacha_Data.gachas[gachaSeries].state))
        {
            case ENUM.GACHA_STATE.Discount:
                state_obj.GetComponent<Text>("Tip_Text").text = Localization.GetString("023000007");
                discountAmount_obj.SetActive(true);
                // Recalculates the vertical layout right after the discount row is turned on.
                amount_root.CalculateLayoutInputVertical();
                // The discount row shows twice the cost, e.g. cost 150 is shown as 300 beside 150.
                discountAmount_obj.GetComponent<Text>("Amount_Text").text = Utility.LoadString(gacha_Data.gachas[gachaSeries].cost * 2, string.Empty);
                amount_obj.GetComponent<Text>("Amount_Text").text = Utility.LoadString(gacha_Data.gachas[gachaSeries].cost, string.Empty);
                break;
            case ENUM.GACHA_STATE.Free:
                state_obj.SetActive(true);
                state_obj.GetComponent<Text>("Tip_Text").text = Localization.GetString("023000024");
                discountAmount_obj.SetActive(false);
                amount_obj.GetComponent<Text>("Amount_Text").text = Utility.LoadString(gacha_Data.gachas[gachaSeries].cost, string.Empty);
                break;
            case ENUM.GACHA_STATE.UseItem:
            case ENUM.GACHA_STATE.Normal:
            // These states show the tip row under the same condition as point_obj and hide the
            // discount row.
            case ENUM.GACHA_STATE.Stop:
                state_obj.SetActive(gacha_Data.daily_free_last_count != 0 && gacha_Data.gachas[gachaSeries].frequency == 1);
                discountAmount_obj.SetActive(false);
                amount_obj.GetComponent<Text>("Amount_Text").text = Utility.LoadString(gacha_Data.gachas[gachaSeries].cost, string.Empty);
                break;
        }
    }

    void GetIcon()
    {
        // Both cost rows use the sprite of the list's consumption currency.
        discountAmount_obj.GetComponent<Image>("Icon_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetCurrencySprite(gacha_Data.consumption);
        amount_obj.GetComponent<Image>("Icon_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetCurrencySprite(gacha_Data.consumption);
    }

    /// <summary>
    /// Reads the player's balance for the consumption currency; quartz comes from DataManager and
    /// any unlisted currency returns 0, so a positive cost in it goes to the shortage branch.
    /// </summary>
    int GetCurrencyAmount()
    {
        switch ((ENUM.Currency)gacha_Data.consumption)
        {
            case ENUM.Currency.gold:
                return MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.gold;
            case ENUM.Currency.honor_gold:
                return MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.honor_gold;
            case ENUM.Currency.honor_silver:
                return MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.honor_silver;
            case ENUM.Currency.guild_gold:
                return MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.guild_gold;
            case ENUM.Currency.equip_frag_gold:
                return MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.equip_frag_gold;
            case ENUM.Currency.quartz:
                return DataManager.Instance.GetPlayerTotalQuartz();
            case ENUM.Currency.friend_point:
                return MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.friend_point;
            default:
                return 0;
        }
    }

    void CheckGacha()
    {
        if (DataManager.Instance.GetGahaState(gacha_Data.gachas[gachaSeries].state) != ENUM.GACHA_STATE.Stop) // 在可抽蛋時間
        {
            // Auto scrolling is paused before the dialog opens; in normal mode the cancel callback
            // restarts it, in re-gacha mode nothing restarts it.
            MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<GachaInfo_Main>(ENUM.GamePanelType.GachaInfo, ENUM.PanelType.Main).PauseAutoScrol();
            if (isReGacha)
            {
                MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), GetGachaMessage(), GoGacha, null);
            }
            else
            {
                MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), GetGachaMessage(), GoGacha, MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<GachaInfo_Main>(ENUM.GamePanelType.GachaInfo, ENUM.PanelType.Main).SetAutoScrol);
            }
        }
    }

    /// <summary>
    /// Item tickets are deducted locally before the server request; their count travels as the
    /// request's userData, so OnGachaDraw gives them back if the request fails.
    /// </summary>
    void CheckCurrencyAmount(int amount, int targetCost, ENUM.GACHA_STATE state)
    {
        // Equal amounts are enough: 10 tickets against a target of 10 goes ahead with the draw.
        if (amount >= targetCost)
        {
            if (state == ENUM.GACHA_STATE.UseItem)
            {
                DataManager.Instance.DeductPlayerItem(gacha_Data.reception_item_id, targetCost);
            }

            MonoBehaviourSingleton<GameAPI>.Instance.Gacha_Draw(gacha_Data.gacha_series_id, gacha_Data.gachas[gachaSeries].gacha_id, 0, OnGachaDraw, true, state == ENUM.GACHA_STATE.UseItem ? targetCost : 0);
        }
        else if (gacha_Data.consumption == (int)ENUM.Currency.gold)
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("810000001"), GoBuyGold, null);
        }
        else if (gacha_Data.consumption == (int)ENUM.Currency.quartz)
        {
            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("810000002"), GoBuyQuartz, null);
        }
        else
        {
            string costName = string.Empty;

            // The missing cost is named as the ticket item when the state is UseItem, otherwise as
            // the currency.
            if (DataManager.Instance.GetGahaState(gacha_Data.gachas[gachaSeries].state) == ENUM.GACHA_STATE.UseItem)
            {
                costName = DataManager.Instance.GetItemName(gacha_Data.reception_item_id);
            }
            else
            {
                costName = DataManager.Instance.GetCurrencyName(gacha_Data.consumption);
            }

            MonoBehaviourSingleton<PanelManager>.Instance.ShowCommonMessage(Localization.GetString("016000012"), string.Format(Localization.GetString("023000030"), costName), MessageType.Confirm);
        }
    }

    void GoBuyGold()
    {
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
        MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.BuyGold);
    }

    void GoBuyQuartz()
    {
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
        MonoBehaviourSingleton<PanelManager>.Instance.SetPanelInfo(ENUM.GamePanelType.IAP, ENUM.PanelType.Main, IAP_Main.Type.IAP);
        MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(ENUM.GamePanelType.IAP);
    }

    string GetGachaMessage()
    {
        int amount = 0;

        //除了Normal、Discount之外都判斷次數
        if (DataManager.Instance.GetGahaState(gacha_Data.gachas[gachaSeries].state) == ENUM.GACHA_STATE.UseItem)
        {
            // In UseItem the compared amount is the draw count capped at 10 (frequency 11 becomes
            // 10); in other states it is the cost.
            amount = gacha_Data.gachas[gachaSeries].frequency > 10 ? 10 : gacha_Data.gachas[gachaSeries].frequency;
        }
        else
        {
            amount = gacha_Data.gachas[gachaSeries].cost;
        }

        // Free only while the free draws left cover the draw count, as GoGacha checks them.
        if (DataManager.Instance.GetGahaState(gacha_Data.gachas[gachaSeries].state) == ENUM.GACHA_STATE.Free && gacha_Data.daily_free_last_count >= (gacha_Data.gachas[gachaSeries].frequency > 10 ? 10 : gacha_Data.gachas[gachaSeries].frequency))
        {
            return Localization.GetString("023000029");
        }
        else if (gacha_Data.reception_item_id != null && DataManager.Instance.GetPlayerItem(gacha_Data.reception_item_id) >= amount)
        {
            return string.Format(Localization.GetString("023000025"), DataManager.Instance.GetItemName(gacha_Data.reception_item_id), string.Empty);
        }
        else
        {
            // Fallback text shows the currency icon key and the cost.
            return string.Format(Localization.GetString("023000025"), DataManager.Instance.GetCurrencyIconKey(gacha_Data.consumption), gacha_Data.gachas[gachaSeries].cost);
        }
    }

    void GoGacha()
    {
        // The confirm message is closed before any request, so a shortage message shown afterwards
        // opens on its own.
        MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.CommonMessage);
        MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
        int targetCost = 0;

        //除了Normal、Discount之外都判斷次數
        if (DataManager.Instance.GetGahaState(gacha_Data.gachas[gachaSeries].state) == ENUM.GACHA_STATE.UseItem || DataManager.Instance.GetGahaState(gacha_Data.gachas[gachaSeries].state) == ENUM.GACHA_STATE.Free)
        {
            // Tickets and free draws are counted per draw with a cap of 10: frequency 11 needs 10,
            // frequency 1 needs 1.
            targetCost = gacha_Data.gachas[gachaSeries].frequency > 10 ? 10 : gacha_Data.gachas[gachaSeries].frequency;
        }
        else
        {
            targetCost = gacha_Data.gachas[gachaSeries].cost;
        }

        //匯寶盒
        if (DataManager.Instance.GetGahaState(gacha_Data.gachas[gachaSeries].state) == ENUM.GACHA_STATE.UseItem && DataManager.Instance.GetPlayerItem(gacha_Data.reception_item_id) >= targetCost)
        {
            CheckCurrencyAmount(DataManager.Instance.GetPlayerItem(gacha_Data.reception_item_id), targetCost, ENUM.GACHA_STATE.UseItem);
        }
        else if (DataManager.Instance.GetGahaState(gacha_Data.gachas[gachaSeries].state) == ENUM.GACHA_STATE.Free && gacha_Data.daily_free_last_count >= targetCost)
        {
            // A free draw sends no ticket count, so nothing is deducted locally before the
            // request.
            MonoBehaviourSingleton<GameAPI>.Instance.Gacha_Draw(gacha_Data.gacha_series_id, gacha_Data.gachas[gachaSeries].gacha_id, 0, OnGachaDraw);
        }
        else
        {
            // Passing Normal here keeps CheckCurrencyAmount from deducting items, even if the
            // list's state is UseItem.
            CheckCurrencyAmount(GetCurrencyAmount(), gacha_Data.gachas[gachaSeries].cost, ENUM.GACHA_STATE.Normal);
        }
    }

    /// <summary>
    /// Turns on both the tip row and the discount row and whitens the button; CheckState, which
    /// runs after it, hides what the state does not need.
    /// </summary>
    void Init()
    {
        state_obj.SetActive(true);
        discountAmount_obj.SetActive(true);
        state_obj.GetComponent<Text>("Tip_Text").text = Localization.GetString("023000024");
        gacha_btn.GetComponent<Text>("Btn_Text").color = Color.white;
        gacha_btn.GetComponent<Image>("Btn_Image").color = Color.white;
    }

    private void OnGachaDraw(bool isSuccess, int errorCode, object userData)
    {
        if (isSuccess)
        {
            // The drawn list from GetGacha_Draw goes to GachaShow along with this slot's data,
            // index, tab type and re-gacha flag, and the panel is shown afterwards.
            MonoBehaviourSingleton<PanelManager>.Instance.SetPanelInfo(ENUM.GamePanelType.GachaShow, ENUM.PanelType.Main, MonoBehaviourSingleton<GameAPI>.Instance.GetGacha_Draw().draw_list, gacha_Data, gachaIndex, gachaTabType, isReGacha);
            MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(ENUM.GamePanelType.GachaShow);
            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.CommonMessage);
        }
        else if (Utility.LoadInt(userData) > 0)
        {
            DataManager.Instance.AddPlayerItem(gacha_Data.reception_item_id, Utility.LoadInt(userData));
        }
    }

    private void OnClickFunction(GameObject btn)
    {
        // Ignores clicks from anything other than the gacha button.
        if (btn == gacha_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
            CheckGacha();
        }
    }
}
