/*
 * Drives one row of the special-stage list. SetStageInfo takes the stage type and a difficulty key
 * ("1" to "6") and fills the lock, stars, difficulty label and colour, stage name, image or boss
 * spine, power text and start button from DataManager's dungeon data and the master tables. A
 * challenge row loads its spine hidden, and PlaySpine, called when the panel opens, starts it and
 * shows it. Clicking start refuses when no fights are left, sweeps a cleared stage (state 2) or
 * starts a fight. The server replies lead to the sweep result popup or to the Gameplay scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;
using Spine.Unity;

public class SPStage_OneSlot : MonoBehaviour, IReset
{
    public GameObject lock_obj;
    public GameObject star_obj;
    public GameObject start_btn;

    public RawImage stage_image;

    public SkeletonGraphic spine_Skeleton;

    public Text difficult_text;
    public Text stageName_text;
    public Text stagePower_text;

    private ENUM.StageType stageType = ENUM.StageType.Coin;

    /// <summary>
    /// Localization keys indexed by difficulty key minus one. stageNameColor holds the matching
    /// label colour at the same index.
    /// </summary>
    private string[] stageDifficult = new string[] { "027000016", "027000017", "027000018", "027000012", "027000013", "027000014" };
    private string[] stageNameColor = new string[] { "70f81e", "1cc9fb", "e82618", "ffb21c", "fcff1c", "8f1ef8" };

    private string stageID = string.Empty;
    private string difficultID = string.Empty;

    /// <summary>
    /// Puts the row back to a blank state before it returns to the pool. The next SetStageInfo
    /// turns the stars, image or spine back on as its type and state need.
    /// </summary>
    public void Reset()
    {
        stage_image.texture = null;
        spine_Skeleton.skeletonDataAsset = null;

        spine_Skeleton.gameObject.SetActive(false);
        stage_image.gameObject.SetActive(false);
        star_obj.SetActive(false);
    }

    void Start()
    {
        EventListenerScroll.Get(start_btn).onClick = OnClickFunction;
    }

    #region Set Info
    /////============ 關卡資訊 ============/////
    public void SetStageInfo(ENUM.StageType _type, string index)
    {
        stageType = _type;

        // difficultID keeps the row key for the later button and server calls. stageID is the
        // master stage it points to.
        difficultID = index;
        stageID = DataManager.Instance.GetDungeonData(difficultID).stage_id;

        if (stageType == ENUM.StageType.Challenge)
        {
            if (DataManager.Instance.GetDungeonData(index).state != 0)
            {
                star_obj.SetActive(true);
                // The first got_star stars are lit and the rest unlit, as a pooled row may have lit
                // more before.
                for (int i = 0; i < star_obj.transform.childCount; i++)
                {
                    star_obj.transform.GetChild(i).GetComponent<Image>().sprite = SpriteManager.Instance.LoadSprite(i < DataManager.Instance.GetDungeonData(index).got_star ? CONST.LIGHT_STAR_SPRITE_NAME : CONST.DARK_STAR_SPRITE_NAME);
                }

                string enemyGroupID = DataManager.Instance.GetDungeonData(index).enemy_group;
                // Rewrites the cached master stage entry so its enemy-group list is the single
                // group this dungeon reports. Anything reading that entry afterwards, while the
                // table stays loaded, sees the server's group.
                MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data)[stageID].ene_group = new string[] { enemyGroupID };
            }
        }

        // State 0 means locked: the lock shows, and the power text below names the difficulty that
        // comes before this one.
        lock_obj.SetActive(DataManager.Instance.GetDungeonData(index).state == 0);

        // Key "3" selects index 2 in both arrays.
        difficult_text.text = Localization.GetString(stageDifficult[int.Parse(index) - 1]);
        difficult_text.color = Utility.HexToColor(stageNameColor[int.Parse(index) - 1]);
        stageName_text.text = Localization.GetString(MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data)[stageID].name);

        SetStageSprite();

        // A locked row uses stageDifficult[key − 2], so key "3" names the entry at index 1, one
        // step lower. An unlocked row shows the power total from GetStagePower.
        stagePower_text.text = (DataManager.Instance.GetDungeonData(index).state == 0) ? Localization.GetString("027000015", Localization.GetString(stageDifficult[int.Parse(index) - 2])) : Localization.GetString("036000033") + GetStagePower();

        Utility.GetComponent<Text>(start_btn, "Text").text = Localization.GetString("025000003");

        // State 2 swaps the button to the sweep sprite and text. Every other state shows the fight
        // button.
        if (DataManager.Instance.GetDungeonData(difficultID).state == 2)
        {
            SetButton(CONST.COMMON_BUTTON_YELLOW_TYPE_TWO, "010000046");
        }
        else
        {
            SetButton(CONST.COMMON_BUTTON_RED_TYPE_ONE, "025000003");
        }
    }

    int CheckType()
    {
        return (stageType == ENUM.StageType.Coin) ? 1 : (stageType == ENUM.StageType.Exp) ? 2 : 3;
    }

    void SetButton(string spriteName, string text)
    {
        Utility.GetComponent<Image>(start_btn, "Btn_Image").sprite = SpriteManager.Instance.LoadSprite(spriteName);
        Utility.GetComponent<Image>(start_btn, "Btn_Image").SetNativeSize();
        Utility.GetComponent<Text>(start_btn, "Text").text = Localization.GetString(text);
    }

    void SetStageSprite()
    {
        if (stageType == ENUM.StageType.Challenge)
        {
            stage_image.gameObject.SetActive(false);

            string spineName = DataManager.Instance.GetDungeonData(difficultID).boss_tag_img;
            // The spine stays hidden here. WaitUnitSpine shows it once its animation state exists.
            AssetBundleManager.Instance.LoadCharacterSpine(spineName, spine_Skeleton);
        }
        else
        {
            AssetBundleManager.Instance.LoadUI(DataManager.Instance.GetDungeonData(difficultID).boss_tag_img, stage_image);

            stage_image.gameObject.SetActive(true);
            spine_Skeleton.gameObject.SetActive(false);
        }
    }

    IEnumerator WaitUnitSpine()
    {
        spine_Skeleton.Initialize(true);

        // Calling SetAnimation on a null AnimationState would throw, so the coroutine waits frame
        // by frame until Initialize has produced one.
        yield return new WaitUntil(() => spine_Skeleton.AnimationState != null);

        spine_Skeleton.AnimationState.SetAnimation(0, "idle", true);
        spine_Skeleton.gameObject.SetActive(true);
    }

    public void PlaySpine()
    {
        if (stageType == ENUM.StageType.Challenge)
            StartCoroutine(WaitUnitSpine());
    }

    string GetStagePower()
    {
        // Challenge power is the battle_value of the one enemy group named in the dungeon data.
        // Other types add the battle_value of every group in the stage's ene_group, so groups
        // worth 1200 and 800 give "2000".
        if(stageType == ENUM.StageType.Challenge)
        {
            string enemyGroupID = DataManager.Instance.GetDungeonData(difficultID).enemy_group;
            return MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Enemy_Group_Data>>(ENUM.MasterData.enemy_group_data)[enemyGroupID].battle_value.ToString();
        }
        else
        {
            string enemyGroupID = string.Empty;
            int power = 0;
            for (int i = 0; i < MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data)[stageID].ene_group.Length; i++)
            {
                enemyGroupID = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Stage_Data>>(ENUM.MasterData.stage_data)[stageID].ene_group[i];
                power += MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Enemy_Group_Data>>(ENUM.MasterData.enemy_group_data)[enemyGroupID].battle_value;
            }

            return power.ToString();
        }
    }
    #endregion

    #region Callback
    void OnDungeon_Fight_Start(bool isSuccess, int errorCode, object user_data)
    {
        if (isSuccess)
        {
            // 關卡資訊
            DataManager.Instance.SetStageID(stageID);

            // 儲存關卡資訊
            DataManager.Instance.SetLastEnteredStageInfo(stageID, stageType);

            // Queued with GameManager before the scene load, paired with the SPStage panel type.
            // It sets that panel's info to this row's stage type.
            GameManager.Instance.SetSceneAction(() =>
            {
                PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.SPStage, ENUM.PanelType.Main, stageType);
            },
                ENUM.GamePanelType.SPStage);

            GameManager.Instance.LoadScenes("Gameplay");
        }
    }

    void OnDungeon_Sweep(bool isSuccess, int errorCode, object user_data)
    {
        if (isSuccess)
        {
            PanelManager.Instance.SetPopPanelInfo(ENUM.PopPanelType.SPStageSweepResult, CheckType(), difficultID);
            PanelManager.Instance.ShowPopPanel(ENUM.PopPanelType.SPStageSweepResult);
        }
    }
    #endregion

    #region Click Function
    void OnClickFunction(GameObject btn)
    {
        AudioManager.Instance.PlayEffect("sys_ui_con02");

        // The checks run in order: no fights left shows a message, otherwise a state-2 stage is
        // swept, and any other stage starts a fight.
        if (GameAPI.Instance.GetDungeon_List().today_last_fight_count <= 0)
        {
            PanelManager.Instance.ShowCommonMessage(Localization.GetString("016000012"), Localization.GetString("1121"), MessageType.Confirm);
        }
        else if (DataManager.Instance.GetDungeonData(difficultID).state == 2)
        {
            GameAPI.Instance.Dungeon_Sweep(CheckType(), int.Parse(difficultID), OnDungeon_Sweep);
        }
        else if (GameAPI.Instance.GetDungeon_List().today_last_fight_count > 0)
        {
            GameAPI.Instance.Dungeon_Fight_Start(CheckType(), int.Parse(difficultID), OnDungeon_Fight_Start);
        }
    }
    #endregion
}
