/*
 * Presents one drawn gacha reward as an egg that opens to show the reward's icon. SetInfo must run
 * first: it stores the draw entry, credits item rewards to the player at once, strips the frag_
 * prefix from the reward id when CheckRePlaceFrag reports a replacement, picks the egg sprite and
 * particle index from the talent, and fills either the item slot or the character frame. OpenEgg
 * then plays a DOTween sequence whose last callback shows the name, marks the egg open and calls
 * checkEnd on GachaShow_Main. Init and Reset return the slot to its unopened look so it can take
 * another entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;
using ElneRo;

public class Egg_Slot : MonoBehaviour, ElneRo.IReset
{
    readonly string EGG_SPRITE_NAME = "img_ui_Jinja_Magatama";
    readonly string STORYDATA_CHECK_KEY = "newbie008";

    /// <summary>
    /// Target scale for the icon when it grows in OpenEgg; Init puts the icon back to scale zero.
    /// </summary>
    Vector3 iconSize = new Vector3(0.8f, 0.8f, 1); //蛋ICON恢復大小
    

    public GameObject egg_obj;
    public GameObject icon_obj; //ICON物件
    public GameObject UnitIcon_obj; //角色Slot
    public GameObject itemIcon_obj; //Item Slot
    public GameObject changeTip_obj; //替換提示
    public Image Egg_image;
    public Text eggName_text;
    public Text universalAmount_text; // 替換文字

    /// <summary>
    /// Set only in SetInfo; GetRewardTalent, CheckSpAnimation and the display conditions read
    /// reward_type from it, so SetInfo has to come before them.
    /// </summary>
    APIClass.Gacha_Draw.Draw_List eggData; //蛋資料

    public ParticleSystem wholeChar_Particle; //角色蛋開出時爆發特效

    /// <summary>
    /// Both arrays are indexed by talentIndex, which CheckEggColor sets to 0, 1 or 2, so each needs
    /// at least three entries.
    /// </summary>
    public ParticleSystem[] bg_Particle = new ParticleSystem[3]; //背景元素
    public ParticleSystem[] open_Particle = new ParticleSystem[3]; //開出特效

    /// <summary>
    /// Can differ from eggData.reward_id: with a replacement, the frag_ text is removed so the id
    /// is looked up as a character.
    /// </summary>
    string reward_id = string.Empty;

    /// <summary>
    /// Only CheckEggColor writes this, and only for rewards shown as a character; for other rewards
    /// it keeps its earlier value, starting at 0, and Init does not reset it.
    /// </summary>
    int talentIndex;

    bool isChange; //是否替換
    bool isOpen; //是否已開
    bool isWhole; //是否要播放角色蛋開出特效

    void Awake()
    {
        EventListener.Get(gameObject).onClick = OnClickFunction;
    }

    #region IReset
    public void Reset()
    {
        // Init alone does not clear the icons, so the character's rarity sprite, head texture and
        // the item slot are blanked here.
        Init();
        GameObject character = UnitIcon_obj.transform.Find("Character").gameObject;
        character.GetComponent<Image>("Rarity").sprite = null;
        character.GetComponent<RawImage>("CharHead_RawImage").texture = null;
        itemIcon_obj.GetComponent<Item_OneSlot>().Reset();
    }
    #endregion

    public void SetInfo(APIClass.Gacha_Draw.Draw_List data)
    {
        eggData = data;
        reward_id = eggData.reward_id;

        if (DataManager.Instance.GetRewardType(eggData.reward_type) == ENUM.GACHA_REWARD_TYPE.Item)
        {
            // Runs on every SetInfo call for an item reward, so calling SetInfo twice with the
            // same entry adds the quantity twice.
            DataManager.Instance.AddPlayerItem(reward_id, data.reward_qty);
        }

        //若為角色確認是否為重複，取得替換碎片data
        if (DataManager.Instance.CheckRePlaceFrag(eggData))
        {
            isChange = true;
            changeTip_obj.GetComponent<Text>("Msg_Text").text = Localization.GetString("023000032");
            // Replace removes every occurrence, not only a leading one: for example "frag_c01"
            // becomes "c01", which GetCharacterData and CharacterFrame then use.
            reward_id = data.reward_id.Replace("frag_", string.Empty);
            isWhole = true;
        }

        //設定蛋顏色
        //角色和替換碎片的顏色相同
        CheckEggColor(GetRewardTalent(), DataManager.Instance.GetRewardType(eggData.reward_type) == ENUM.GACHA_REWARD_TYPE.Unit || isChange);

        // The item slot is filled only for a true item; a replacement goes to the character branch
        // even though its reward type is Item.
        if (DataManager.Instance.GetRewardType(eggData.reward_type) == ENUM.GACHA_REWARD_TYPE.Item && !isChange)
        {
            // Item types 6 and 4 use the overload that also takes reward_lv; every other item type
            // passes only id and quantity.
            if (DataManager.Instance.GetItemType(reward_id) == 6 || DataManager.Instance.GetItemType(reward_id) == 4)
            {
                itemIcon_obj.GetComponent<Item_OneSlot>().SetInfo(reward_id, eggData.reward_qty, eggData.reward_lv, ENUM.ItemOneSlotType.Item, null).EnableLongPressShowItemDetail();
            }
            else
            {
                itemIcon_obj.GetComponent<Item_OneSlot>().SetInfo(reward_id, eggData.reward_qty, ENUM.ItemOneSlotType.Item, null).EnableLongPressShowItemDetail();
            }
        }
        else
        {
            GachaShow_Main show = MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<GachaShow_Main>(ENUM.GamePanelType.GachaShow, ENUM.PanelType.Main);
            // Any egg that reaches this branch tells the show panel that unit data needs updating.
            show.isUpdateUnit = true;

            isWhole = true;
            // Shows the character's frag_replace value in the replacement text.
            universalAmount_text.text = Utility.LoadString(DataManager.Instance.GetCharacterData(reward_id).frag_replace, string.Empty);
            UnitIcon_obj.GetComponent<CharacterFrame>().SetInfo(reward_id);
        }

        // This condition and the next are exact opposites, so exactly one of the item slot and the
        // character frame is active.
        itemIcon_obj.SetActive(DataManager.Instance.GetRewardType(eggData.reward_type) == ENUM.GACHA_REWARD_TYPE.Item && !isChange);
        UnitIcon_obj.SetActive(DataManager.Instance.GetRewardType(eggData.reward_type) != ENUM.GACHA_REWARD_TYPE.Item || isChange);

        eggName_text.text = DataManager.Instance.GetRewardType(eggData.reward_type) == ENUM.GACHA_REWARD_TYPE.Item && !isChange ? DataManager.Instance.GetItemName(reward_id) : DataManager.Instance.GetCharacterName(reward_id); //直接顯示在名字位置
    }

    /// <summary>
    /// Items return their item talent plus 10, characters their character talent; CheckEggColor
    /// only reads the value when it is told the reward is a unit, so the item value never reaches
    /// its switch.
    /// </summary>
    int GetRewardTalent()
    {
        //return Talent
        return DataManager.Instance.GetRewardType(eggData.reward_type) == ENUM.GACHA_REWARD_TYPE.Item && !isChange ? DataManager.Instance.GetItemTalent(reward_id) + 10 : DataManager.Instance.GetCharacterData(reward_id).talent;
    }

    /// <summary>
    /// Example: SR gives EGG_SPRITE_NAME + "2" and talentIndex 1; SSR and UR share "3" and index 2;
    /// unknown talents fall back to "1" and index 0; non-unit rewards keep "icon_universal".
    /// </summary>
    void CheckEggColor(int talent, bool isUnit)
    {
        string eggSpriteName = "icon_universal";

        if (isUnit)
        {
            switch ((ENUM.CharacterTalent)talent)
            {
                case ENUM.CharacterTalent.R:
                    eggSpriteName = EGG_SPRITE_NAME + "1";
                    talentIndex = 0;
                    break;
                case ENUM.CharacterTalent.SR:
                    eggSpriteName = EGG_SPRITE_NAME + "2";
                    talentIndex = 1;
                    break;
                case ENUM.CharacterTalent.SSR:
                case ENUM.CharacterTalent.UR:
                    eggSpriteName = EGG_SPRITE_NAME + "3";
                    talentIndex = 2;
                    break;
                default:
                    eggSpriteName = EGG_SPRITE_NAME + "1";
                    talentIndex = 0;
                    break;
            }
        }

        Egg_image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(eggSpriteName);
    }

    /// <summary>
    /// True when the reward is shown as a character and the STORYDATA_CHECK_KEY event is
    /// unfinished or its talent is 12 or more; OpenEgg then shows the GetNewUnit popup unless skipped.
    /// </summary>
    bool CheckSpAnimation()
    {
        if ((DataManager.Instance.GetRewardType(eggData.reward_type) == ENUM.GACHA_REWARD_TYPE.Unit || isChange) && (!MonoBehaviourSingleton<EventManager>.Instance.IsEventFinished(STORYDATA_CHECK_KEY) || DataManager.Instance.GetCharacterData(reward_id).talent >= (int)ENUM.CharacterTalent.SR))
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Clicks are ignored while the show panel reports inSingleOpen.
    /// </summary>
    void OnClickFunction(GameObject btn)
    {
        GachaShow_Main show = MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<GachaShow_Main>(ENUM.GamePanelType.GachaShow, ENUM.PanelType.Main);
        if (!show.inSingleOpen)
        {
            OpenEgg(false);
        }
    }

    /// <summary>
    /// Timeline: at 0 the sound and open particle start; at 0.5 s the egg is hidden by scaling to
    /// zero; from 0.5 s to 1.5 s the icon scales up and fades in; the last callback runs after
    /// both. skip only suppresses the GetNewUnit popup.
    /// </summary>
    public void OpenEgg(bool skip)
    {
        //播放音效
        Sequence openSequence = DOTween.Sequence();

        // Local value that the tween changes from 0 to 1; OnUpdate copies it onto the icon every
        // frame.
        float alpha = 0;
        openSequence.PrependCallback(() =>
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("gacha_open");
            open_Particle[talentIndex].Play(); //開出特效
            // Stopping the eggmove animation first keeps it from moving the Animation child again
            // after it is reset.
            StopAnima();
            Utility.GetGameObject(gameObject,"Animation").transform.localPosition = Vector3.zero; // 因為下移則強制回歸位置
        }).AppendInterval(.5f).AppendCallback(() =>
        { // 蛋delay0.5秒初始
            egg_obj.GetComponent<RectTransform>().localScale = Vector2.zero;
        });

        openSequence.Append(icon_obj.GetComponent<RectTransform>().DOScale(iconSize, 1f)// 單一ICON尺寸
            .SetEase(Ease.OutElastic))
            .Join(DOTween.To(() => alpha, (float x) => alpha = x, 1, 1)// 漸顯
            .SetEase(Ease.OutBack).OnUpdate(() => {
                icon_obj.transform.SetAlpha(alpha);
                })).AppendCallback(() =>
                {
                    if (CheckSpAnimation() && !skip)
                    {
                        MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.GetNewUnit, reward_id, true);
                        MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.GetNewUnit);
                    }

                    eggName_text.gameObject.SetActive(true);
                    changeTip_obj.SetActive(isChange);
                    // isOpen is set before checkEnd is called, so CheckIsEggOpen already returns
                    // true during that call.
                    isOpen = true;

                    GachaShow_Main show = MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<GachaShow_Main>(ENUM.GamePanelType.GachaShow, ENUM.PanelType.Main);
                    show.checkEnd();
                    
                    if (isWhole)
                    {
                        wholeChar_Particle.Play(); //角色蛋爆發特效
                    }
                });
    }

    /// <summary>
    /// Relies on talentIndex, so call it after SetInfo.
    /// </summary>
    public void PlayBgParticle()
    {
        bg_Particle[talentIndex].Play(); //背景元素
    }

    public void PlayAnima()
    {
        gameObject.GetComponent<Animation>().Play("eggmove");
    }

    public void StopAnima()
    {
        gameObject.GetComponent<Animation>().Stop();
    }

    public bool CheckIsEggOpen()
    {
        return isOpen;
    }

    /// <summary>
    /// Puts the egg back to full size and the icon to zero; talentIndex and eggData are left
    /// unchanged.
    /// </summary>
    public void Init()
    {
        StopAnima();
        egg_obj.transform.localScale = Vector3.one; //恢復尺寸
        icon_obj.transform.localScale = Vector3.zero; //恢復尺寸
        eggName_text.gameObject.SetActive(false);
        changeTip_obj.SetActive(false);
        isOpen = false;
        isChange = false;
        isWhole = false;
        Egg_image.raycastTarget = false;
        reward_id = string.Empty;
    }
}
