/*
 * Displays one support player's entry and, when tapped, enters the stage with that supporter.
 * SetInfo stores the friend key and stage id, then RefreshUI reads every shown value through
 * supportData, the quality and character master tables, and the asset loaders. The tap handler is
 * attached only while the supporter is not used today. A successful Player_Enter_Stage call
 * records the stage and goes to battle. Reset clears the textures and sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

public class SelectedFriend_OneSlot : MonoBehaviour, IReset
{
    public Text nameText;
    public Image friendStatusImage;
    public Text lvText;
    public Image rarityImage;
    public GameObject charBgImageObj;
    public RawImage charRawImage;
    public RawImage charNameRawImage;
    public Text charNameText;
    public Text powerText;
    public GameObject outOfTimesObj;

    private string friendKey;
    private string stageId;

    /// <summary>
    /// Looks up the cached support entry on each access, so friendKey must be set before any read.
    /// </summary>
    private APIClass.Player_Stage_Support.Support_Data supportData
    {
        get
        {
            return GameAPI.Instance.GetPlayer_Stage_Support().support_data[friendKey];
        }
    }

    /// <summary>
    /// Anchored position restored before SetCharTexture places the character image.
    /// </summary>
    private Vector2 defaultPosi = new Vector2(-60f, -105f);

    public void OnClickFunction(GameObject obj)
    {
        if (obj == gameObject)
        {
            AudioManager.Instance.PlayEffect("sys_ui_con02");
            // Enters with the player's current use_party and this supporter's key;
            // OnPlayer_Enter_Stage handles the reply.
            GameAPI.Instance.Player_Enter_Stage(stageId,
                                       GameAPI.Instance.GetPlayer_Party().use_party,
                                       friendKey,
                                       OnPlayer_Enter_Stage);
        }
    }

    public StarControl mStarControl;

    public void SetInfo(string _friendKey, string _stageId)
    {
        friendKey = _friendKey;
        stageId = _stageId;
        RefreshUI();
    }

    public void Reset()
    {
        charRawImage.texture = null;
        charNameRawImage.texture = null;
        friendStatusImage.sprite = null;
        rarityImage.sprite = null;
    }

    private void RefreshUI()
    {
        nameText.text = DataManager.Instance.GetNickName(supportData.nickname);
        friendStatusImage.sprite = supportData.is_friend ? SpriteManager.Instance.LoadSprite("story_icon_friends") : SpriteManager.Instance.LoadSprite("story_icon_notfriends");
        friendStatusImage.SetNativeSize();
        lvText.text = "Lv." + supportData.lv;
        rarityImage.sprite = SpriteManager.Instance.GetTalentImage(supportData.leader_unit);
        mStarControl.SetAmount(supportData.unit_star_lv);

        Dictionary<string, MasterClass.Quality_Disp_Data> _qualityDispDataDict = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Quality_Disp_Data>>(ENUM.MasterData.quality_disp_data);
        // The quality level is turned into a string key, its equip_frame is cast to
        // CharacterQuality, and the gradient pair gives [0] for the top color and [1] for the
        // bottom.
        charBgImageObj.GetComponent<TextGradient>().topColor = CONST.characterQualityGradientDic[(ENUM.CharacterQuality)_qualityDispDataDict[supportData.unit_quality_lv.ToString()].equip_frame][0];
        charBgImageObj.GetComponent<TextGradient>().bottomColor = CONST.characterQualityGradientDic[(ENUM.CharacterQuality)_qualityDispDataDict[supportData.unit_quality_lv.ToString()].equip_frame][1];

        AssetBundleManager.Instance.LoadCharacter(supportData.leader_unit, charRawImage);
        charRawImage.GetComponent<RectTransform>().anchoredPosition = defaultPosi;
        GameManager.Instance.SetCharTexture(ENUM.CharDisplayType.narrow, supportData.leader_unit, charRawImage);
        // Native size is set in the callback, only after the name texture has been loaded.
        AssetBundleManager.Instance.LoadCharacterName(supportData.leader_unit, charNameRawImage, () =>
        {
            charNameRawImage.SetNativeSize();
        });

        Dictionary<string, MasterClass.Character_Data> _characterDataDict = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>(ENUM.MasterData.character_data);

        charNameText.text = Localization.GetString(_characterDataDict[supportData.leader_unit].name.ToString());
        charNameText.color = CONST.characterQualityDic[(ENUM.CharacterQuality)_qualityDispDataDict[supportData.unit_quality_lv.ToString()].equip_frame];
        powerText.text = supportData.unit_power.ToString();
        outOfTimesObj.SetActive(supportData.is_today_used);
        // The handler is assigned in both branches, so a slot refreshed for another supporter
        // never keeps an earlier click handler.
        if (supportData.is_today_used)
        {
            EventListenerScroll.Get(gameObject).onClick = null;
        }
        else
        {
            EventListenerScroll.Get(gameObject).onClick = OnClickFunction;
        }
    }

    private void OnPlayer_Enter_Stage(bool isSuccess, int errorCode, object userData)
    {
        // On failure nothing happens and the player stays on this screen.
        if (isSuccess)
        {
            GameManager.Instance.SetLastEnterStageInfoAndGotoBattle(stageId);
        }
    }
}
