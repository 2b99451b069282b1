/*
 * Asks the player to confirm an attack on a guild-war building and, if the server accepts it,
 * moves to the Gameplay scene. SetInfo stores the city ID, building key, name key and camp. In
 * builds the messages from localization, VIP master data and the cached attack-city info. Confirm
 * sends the attack request. Its callback builds and records the stage ID, queues the GuildWar
 * panel setup for the new scene, then starts the async scene load.
 */
using System.Collections;
using System.Collections.Generic;
using ElneRo;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// 攻撃建物確認
/// </summary>
public class Popup_AttackBuildingConfirm : GamePanel
{
    public Text title_Text;
    public Text message1_Text;
    public Text message2_Text;
    public GameObject confirm_Btn;
    public GameObject cancel_Btn;
    public Text confirm_Text;
    public Text cancel_Text;
    private string cityID;
    private string buildingNameKey;
    private string buildingKey;
    /// <summary>
    /// Camp from SetInfo; it is not displayed here and is only passed on to the GuildWar main panel
    /// after a successful attack.
    /// </summary>
    private int m_camp = 0;

    private void Start()
    {
        title_Text.text = Localization.GetString("024000386");
        confirm_Text.text = Localization.GetString("024000386");
        cancel_Text.text = Localization.GetString("016000006");
        // Both buttons share one handler, which tells them apart by comparing the clicked object's
        // reference.
        EventListener.Get(confirm_Btn).onClick = OnClickFunction;
        EventListener.Get(cancel_Btn).onClick = OnClickFunction;
    }

    private void Update()
    {

    }

    public override void SetInfo(params object[] _data)
    {
        // The order of _data is fixed: city ID, building key, building name key, camp. Because the
        // array is indexed directly, passing fewer than four entries throws.
        cityID = Utility.LoadString(_data[0], string.Empty);
        buildingKey = Utility.LoadString(_data[1], string.Empty);
        buildingNameKey = Utility.LoadString(_data[2], string.Empty);
        m_camp = Utility.LoadInt(_data[3], 0);
    }

    /// <summary>
    /// The building name is resolved on each In, after SetInfo has stored buildingNameKey, since the
    /// popup is reused for other buildings.
    /// </summary>
    public override void In()
    {
        message1_Text.text = Localization.GetString("024000221") + Localization.GetString(buildingNameKey);
        var _vip_data = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Vip_Data>>(ENUM.MasterData.vip_data, null);
        // Battle AP comes from the VIP master row whose key is the player's VIP level as a string,
        // so a level with no row throws KeyNotFoundException.
        var _battle_ap =  _vip_data[GameAPI.Instance.GetPlayer_Me().user_data.vip_level.ToString()].battle_ap;
        message2_Text.text = Localization.GetString("024000222", GameAPI.Instance.GetSystem_Corps_War_Atk_City_Info().remaining_count,_battle_ap);
        base.In();
    }

    private void OnClickFunction(GameObject btn)
    {
        if (btn == confirm_Btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            // The request result is handled in OnAttackBuilding.
            GameAPI.Instance.System_Attack_Building(cityID, buildingKey, OnAttackBuilding, true, null);
        }
        else if (btn == cancel_Btn)
        {
            AudioManager.Instance.PlayEffect("sys_ui_clo");
            PanelManager.Instance.ClosePopPanel(ENUM.PopPanelType.AttackBuildingConfirm);
        }
    }

    private void OnAttackBuilding(bool isSuccess, int errorCode, object userData)
    {
        // On failure nothing happens: no message is shown and the popup is left as it is.
        if (isSuccess)
        {
            var cityIdParts = cityID.Split('_');
            var buildingKeyParts = buildingKey.Split('_');
            // Joins the first city part, the second building part and the second city part, so
            // cityID "c1_7" with buildingKey "b_3" gives "c1_3_7". Both IDs need at least one
            // underscore, or the index throws.
            string stageID = cityIdParts[0] + "_" + buildingKeyParts[1] + "_" + cityIdParts[1];
            DataManager.Instance.SetStageID(stageID);
            DataManager.Instance.SetLastEnteredStageInfo(stageID, ENUM.StageType.GuildWar);
            // Deferred through SetSceneAction for the GuildWar panel type. atk_hp is read when the
            // lambda runs, not when it is created.
            GameManager.Instance.SetSceneAction(() => {
                PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.GuildWar, ENUM.PanelType.Main
                    ,cityID, m_camp, GameAPI.Instance.GetSystem_Attack_Building().atk_hp, buildingKey);
            }, ENUM.GamePanelType.GuildWar);
            StartCoroutine(LoadScene());
        }
    }

    /// <summary>
    /// Polls the async load once per frame until it is done; as a coroutine on this popup, it
    /// advances only while this object stays active.
    /// </summary>
    IEnumerator LoadScene()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("Gameplay");
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
    }
}
