/*
 * Popup that presents a newly obtained unit. SetInfo reads the unit id and the gacha flag, fills
 * the texts from master data and loads the light textures. In resets every element to its start
 * pose and loads the portrait, the name image and the spine model asynchronously. OnIn starts a
 * looping light cross-fade and a one-shot move-in sequence. At the end of the move-in, the spine
 * model, the voice and the OK button appear. The spine then alternates between idle and attack,
 * with five seconds between attacks. OK notifies the current stage panel and closes the popup,
 * while skip jumps the move-in to its end.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ElneRo;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Spine;
using AnimationState = Spine.AnimationState;
using Spine.Unity;

public class Popup_GetNewUnit : GamePanel
{
    //上框banner
    public RectTransform frameTop_obj;
    //下框banner
    public RectTransform frameBottom_obj;
    //名稱Group
    public RectTransform name_obj;
    //類型Group
    public RectTransform type_obj;
    //回首頁按鈕
    public GameObject ok_btn;
    //跳過按鈕
    public GameObject skip_btn;
    //名稱裝飾
    public Image nameBg_image;
    //天賦
    public Image talent_image;
    //BG光背 0 無轉 1 正轉
    public RawImage[] lights_rawImage;
    //英文名
    public RawImage nameTW_rawImage;
    //角色圖
    public RawImage unit_rawImage;
    //角色圖 for spine模型
    public SkeletonGraphic sdUnit_spine;
    /// <summary>
    /// Timer for the next attack. PlaySpine replaces it on every cycle.
    /// </summary>
    private Sequence m_Sequence;
    //類型
    public Text type_text;
    //CV
    public Text cv_text;
    /// <summary>
    /// The move-in sequence. Skip completes it and OnOut kills it.
    /// </summary>
    private Sequence unitMoveInSequence;
    private string unitId;
    private bool isFromGacha;
    /// <summary>
    /// The skip button is shown only once the event with this key is finished.
    /// </summary>
    private readonly string STORYDATA_CHECK_KEY = "newbie008";
    //底下為底線數值
    private Color alphaMax = new Color(1, 1, 1, 1);    //顏色alpha值
    private Color alphaMin = new Color(1, 1, 1, 0);    //顏色alpha值
    /// <summary>
    /// Collects the master data types loaded in SetInfo, so Out can release them.
    /// </summary>
    private List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();
    private Dictionary<string, Sequence> loopAnimationList = new Dictionary<string, Sequence>();

    /// <summary>
    /// Set from intimacy data in SetInfo and played once at the end of the move-in.
    /// </summary>
    private string voiceKey = string.Empty;

    void Start()
    {
        EventListener.Get(ok_btn).onClick = OnClickFunction;
        EventListener.Get(skip_btn).onClick = OnClickFunction;
    }

    public override void In()
    {
        // Init runs before the loads, so anything that loads quickly is faded in from a fully
        // reset state.
        Init();

        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacter(unitId, unit_rawImage, () => { unit_rawImage.color = Color.white; });
        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacterName(unitId, nameTW_rawImage, () =>
        {
            nameTW_rawImage.color = Color.white;
            nameTW_rawImage.SetNativeSize();
            // Keeps the background's width and sets its height to the name image's native height
            // plus 203.5. A name image 120 high gives a background 323.5 high.
            Vector2 size = new Vector2(nameBg_image.GetComponent<RectTransform>().sizeDelta.x, nameTW_rawImage.GetComponent<RectTransform>().sizeDelta.y + 203.5f);
            nameBg_image.GetComponent<RectTransform>().sizeDelta = size;
        });
        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacterSpine(unitId, sdUnit_spine, () =>
        {
            sdUnit_spine.transform.SetAlpha(1);
            // The coroutine runs on the popup, not on the spine object, which stays inactive until
            // the move-in ends.
            StartCoroutine(WaitUnitSpine());
        });

        base.In();
    }

    protected override void OnIn()
    {
        // LightAnimation must run first, because a callback in the move-in sequence looks up the
        // light loop by its key.
        LightAnimation();
        NormalUnitMoveInAnimation();
    }

    protected override void OnOut()
    {
        foreach (string sequenceKey in loopAnimationList.Keys)
        {
            // Kill(true) completes each loop before killing it.
            loopAnimationList[sequenceKey].Kill(true);
        }
        loopAnimationList.Clear();

        // Releases the loaded textures and the spine data, so the next In starts empty.
        unit_rawImage.texture = null;
        sdUnit_spine.skeletonDataAsset = null;
        nameTW_rawImage.texture = null;
        lights_rawImage[0].texture = null;
        lights_rawImage[1].texture = null;

        unitMoveInSequence.Kill(true);
        // The idle timer and the attack's return to it stop with the popup; WaitUnitSpine starts
        // both again once the next In has loaded the spine.
        m_Sequence.Kill();
        if (sdUnit_spine.AnimationState != null) sdUnit_spine.AnimationState.Complete -= OnAnimationComplete;
    }

    public override void Out(UnityAction action)
    {
        // Releases the master data collected in SetInfo before the base close runs.
        MonoBehaviourSingleton<MasterDataManager>.Instance.ResetMasterData(resetList);
        base.Out(action);
    }

    public override void SetInfo(params object[] _data)
    {
        Dictionary<string, MasterClass.Char_Info_Data> charInfoData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Char_Info_Data>>(ENUM.MasterData.char_info_data, resetList);
        Dictionary<string, MasterClass.Char_Intimacy_Data> charIntimacyData = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Char_Intimacy_Data>>(ENUM.MasterData.char_intimacy_data, resetList);
        // _data[0] is the unit id and _data[1] says whether the unit came from the gacha.
        unitId = _data[0].LoadString();
        isFromGacha = _data[1].LoadBool();

        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadUI("gachaEffect_bg", lights_rawImage[0]);
        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadUI("gachaEffect_bg", lights_rawImage[1]);
        talent_image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetTalentImage(unitId);
        // Both master dictionaries must contain unitId, or the indexer throws
        // KeyNotFoundException.
        type_text.text = Localization.GetString(charInfoData[unitId].position);
        voiceKey = charIntimacyData[unitId].motto_voice_1;
        cv_text.text = "CV：" + Localization.GetString(charInfoData[unitId].cv);
        ok_btn.GetComponent<Text>("Btn_Text").text = Localization.GetString("016000005");
    }

    //抽到unit過場第一步
    IEnumerator WaitUnitSpine()
    {
        // Initialize(true) rebuilds the skeleton from the newly assigned data asset.
        sdUnit_spine.Initialize(true);

        // Waits until the rebuilt skeleton exposes an AnimationState.
        yield return new WaitUntil(() => sdUnit_spine.AnimationState != null);
        // Removing before adding keeps exactly one Complete handler, even if this coroutine runs
        // again on a later opening.
        sdUnit_spine.AnimationState.Complete -= OnAnimationComplete;
        sdUnit_spine.AnimationState.Complete += OnAnimationComplete;
        sdUnit_spine.AnimationState.SetAnimation(0, "idle", true);

        PlaySpine();
    }

    void OnAnimationComplete(TrackEntry entry)
    {
        // Only the attack clip is handled, so each completed cycle of the looping idle is ignored.
        switch (entry.Animation.name)
        {
            case "attack":
                // Returning to idle and calling PlaySpine again schedules the next attack, giving
                // an endless idle, attack, idle cycle.
                sdUnit_spine.AnimationState.SetAnimation(0, "idle", true);
                PlaySpine();
                break;
        }
    }

    void PlaySpine()
    {
        m_Sequence = DOTween.Sequence();

        float time = 5;

        m_Sequence
        .AppendInterval(time)
        .AppendCallback(
            () =>
            {
                // The attack is not looped, so its completion reaches OnAnimationComplete.
                sdUnit_spine.AnimationState.SetAnimation(0, "attack", false);
            }
        );
    }

    void NormalUnitMoveInAnimation()
    {
        // The closures capture these locals and tween them from 0 to 1. OutBack overshoots past 1
        // briefly before settling.
        float alpha = 0;
        float talentAlpha = 0;

        unitMoveInSequence = DOTween.Sequence();
        // Timeline in seconds: slide down from 0 to 2, pause until 2.5, hide the lights at 2.5,
        // snap into place and scale from 2 to 1 until 2.6, shake and bring in the frames and the
        // name until 3.1, scale and fade in the talent until 3.6 with a second sound at 3.3, then
        // finish at 3.6 while the type box widens until 3.85.
        unitMoveInSequence
        .PrependCallback(() => { MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("bat_ma_he03"); })
        .Append(unit_rawImage.GetComponent<RectTransform>().DOAnchorPosY(-1555, 2))
        .AppendInterval(0.5f)
        .AppendCallback(
            () =>
            {
                // This throws if LightAnimation has not added the key first.
                loopAnimationList["lightEffectSequence"].Kill();
                lights_rawImage[0].color = alphaMin;
                lights_rawImage[1].color = alphaMin;
            })
        .Append(unit_rawImage.GetComponent<RectTransform>().DOAnchorPos(new Vector2(-253, -1015), 0.1f).SetEase(Ease.InExpo))
        .Join(unit_rawImage.transform.DOScale(new Vector3(1f, 1f, 1f), 0.1f).SetEase(Ease.InExpo))
        .AppendCallback(
            () =>
            {
                MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("char_get_sound");
                // The talent image becomes visible here, but its alpha stays 0 until the fade that
                // starts at 3.1.
                talent_image.gameObject.SetActive(true);
            })
        .Append(unit_rawImage.GetComponent<RectTransform>().DOShakeAnchorPos(0.5f, new Vector3(10, 10, 0), 10, 90, false, true).SetEase(Ease.InExpo))
        .Join(frameTop_obj.DOAnchorPosY(0, 0.25f).SetEase(Ease.OutQuint))
        .Join(frameBottom_obj.DOAnchorPosY(0, 0.25f).SetEase(Ease.OutQuint))
        .Join(name_obj.DOAnchorPosX(0, 0.25f).SetEase(Ease.OutQuint))
        .Join(DOTween.To(() => alpha, x => alpha = x, 1, 0.5f)
                .SetEase(Ease.OutBack)
                .OnUpdate(() => { name_obj.transform.SetAlpha(alpha); }))
        .Append(talent_image.transform.DOScale(new Vector3(0.7f, 0.7f, 1f), 0.25f).SetEase(Ease.InExpo))
        .Join(DOTween.To(() => talentAlpha, x => talentAlpha = x, 1, 0.5f)
                .SetEase(Ease.OutBack)
                .OnUpdate(() => { talent_image.transform.SetAlpha(talentAlpha); }))
        .InsertCallback(3.3f, () => { MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("char_get_sound"); })
        .AppendCallback(
            () =>
            {
                // Final step. Skip's Complete(true) still reaches it, so skipping also shows the
                // OK button and the spine model.
                MonoBehaviourSingleton<AudioManager>.Instance.PlayVoice(voiceKey);
                sdUnit_spine.gameObject.SetActive(true);
                ok_btn.SetActive(true);
                skip_btn.SetActive(false);
            }
        )
        .Join((type_obj.DOSizeDelta(new Vector2(500, 88), 0.25f).SetEase(Ease.OutExpo)));
    }

    //背光
    void LightAnimation()
    {
        // The two light images cross-fade over 0.5 seconds. Looping -1 with Yoyo runs them back
        // and forth until the move-in kills the loop.
        Sequence lightEffectSequence = DOTween.Sequence();
        lightEffectSequence.Append(lights_rawImage[0].DOColor(alphaMax, 0.25f))
                           .Join(lights_rawImage[1].DOColor(alphaMin, 0.25f))
                           .Append(lights_rawImage[0].DOColor(alphaMin, 0.25f))
                           .Join(lights_rawImage[1].DOColor(alphaMax, 0.25f))
                           .SetLoops(-1, LoopType.Yoyo);

        // OnOut forgets the sequences it kills, so each opening records its own here and the
        // move-in callback stops the light that is running.
        if (!loopAnimationList.ContainsKey("lightEffectSequence"))
        {
            loopAnimationList.Add("lightEffectSequence", lightEffectSequence);
        }
    }

    //重置要用的東西
    void Init()
    {
        // The frames start 1500 units above and below their final y of 0, and the name starts 1500
        // units to the left.
        frameTop_obj.GetComponent<RectTransform>().anchoredPosition = new Vector3(-6, 1500, 0);
        frameBottom_obj.GetComponent<RectTransform>().anchoredPosition = new Vector3(-6, -1500, 0);
        unit_rawImage.color = alphaMin;
        // Scale 2 is the start value that the move-in shrinks back to 1.
        unit_rawImage.transform.localScale = new Vector3(2, 2, 2);
        unit_rawImage.transform.localPosition = Vector3.zero;
        sdUnit_spine.transform.SetAlpha(0);
        nameTW_rawImage.color = alphaMin;
        name_obj.GetComponent<RectTransform>().anchoredPosition = new Vector3(-1500, 0, 0);
        name_obj.transform.SetAlpha(0);
        talent_image.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        talent_image.color = alphaMin;
        sdUnit_spine.gameObject.SetActive(false);
        // Width 73.5 is the collapsed type box, which the move-in widens to 500.
        type_obj.GetComponent<RectTransform>().sizeDelta = new Vector2(73.5f, 88);
        ok_btn.SetActive(false);
        // The skip button is hidden until the event with STORYDATA_CHECK_KEY is finished.
        skip_btn.SetActive(MonoBehaviourSingleton<EventManager>.Instance.IsEventFinished(STORYDATA_CHECK_KEY));
    }

    void OnClickFunction(GameObject btn)
    {
        if (btn == ok_btn)
        {
            MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_clo");

            if (isFromGacha)
            {
                // Sets the flag only when the popup was opened from the gacha.
                GachaShow_Main.isNewUnitShowEnd = true;
            }
            // Only the Stage and DailyStage panels are notified; any other current panel just gets
            // the close.
            if (MonoBehaviourSingleton<GamePanelManager>.Instance.CurrentPanel.type == ENUM.GamePanelType.Stage)
            {
                MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<Stage_Main>(ENUM.GamePanelType.Stage, ENUM.PanelType.Main).SetGetNewUnitEnd(false);
                MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<Stage_Main>(ENUM.GamePanelType.Stage, ENUM.PanelType.Main).CheckEvent();
            }
            else if (MonoBehaviourSingleton<GamePanelManager>.Instance.CurrentPanel.type == ENUM.GamePanelType.DailyStage)
            {
                MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<DailyStage_Main>(ENUM.GamePanelType.DailyStage, ENUM.PanelType.Main).SetGetNewUnitEnd(false);
                MonoBehaviourSingleton<PanelManager>.Instance.GetPanelScript<DailyStage_Main>(ENUM.GamePanelType.DailyStage, ENUM.PanelType.Main).CheckEvent();
            }

            MonoBehaviourSingleton<PanelManager>.Instance.ClosePopPanel(ENUM.PopPanelType.GetNewUnit);
        }
        else if (btn == skip_btn)
        {
            // Jumps the move-in to its end, with its callbacks, and leaves the looping spine cycle
            // running.
            unitMoveInSequence.Complete(true);
        }
    }
}
