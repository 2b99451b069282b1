/*
 * Plays a gacha result show as a chain of DOTween sequences and then lets the player open one egg
 * per drawn reward. SetInfo stores the draw results and charges the daily counts. In and
 * LoadAssetData reset the scene through AnimationInit and start the temple intro. Pulling the rope
 * calls AnimationStep2, which leads through portent scenes chosen by the rewards' talent and then
 * to the egg flights. One-shot steps are recorded in animationList so the finish button can set
 * isSkip and complete them with their callbacks, while endless loops go into loopAnimationList so
 * reset and exit can kill them; checkEnd shows the finish UI once every egg is open.
 */
using System.Collections;
using System.Collections.Generic;
using ElneRo;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// A GamePanel whose scene objects are wired through the public fields below; the static isSkip and
/// isNewUnitShowEnd flags are shared by every instance of the class.
/// </summary>
public class GachaShow_Main : GamePanel
{
    //temple 
    public GameObject gachaEgg_obj;

    public RectTransform cloudRoot_obj;

    public RectTransform temple_obj;
    public GameObject templeWave_obj;
    public GameObject templeNormal_obj;

    public RectTransform torii_obj;
    public GameObject toriiWave_obj;

    public GameObject toriiNormal_obj;
    /// <summary>
    /// Ten flowers: 0 to 4 drift left and spin in Flower2Animation, 5 to 9 only spin in
    /// Flower1Animation; AnimationInit puts back the positions of 0 to 4 only.
    /// </summary>
    public RectTransform[] portentFlowers_obj = new RectTransform[10];
    public GameObject shakeTip_obj;
    public GameObject finger_root;
    public GameObject ropeRoot_obj;
    /// <summary>
    /// Rope segments returned by RopeSystem.GenerateRope in SetRope; the bells are hung from the
    /// fourth-from-last segment.
    /// </summary>
    private GameObject[] ropeLinks;
    /// <summary>
    /// SetRope and AnimationInit index up to three bells, matching the three offsets in bellsNewPos
    /// and the three fixed start positions in AnimationInit.
    /// </summary>
    public GameObject[] bells_obj;

    public RectTransform Portent1_obj;
    /// <summary>
    /// Mirrored on x by ChangeUnitsDir before a unit line slides out, and set back to scale one by
    /// AnimationInit.
    /// </summary>
    public RectTransform[] Units1_obj = new RectTransform[8];
    public RectTransform[] Units2_obj = new RectTransform[8];

    public RectTransform mark_obj;

    public GameObject talk1_obj;
    public RectTransform Unit1_root;
    public RectTransform Unit2_root; 
	public GameObject tap_obj;

    public GameObject additional_obj;

    public GameObject finishUI_obj;
    /// <summary>
    /// Opens every unopened egg at once; it is shown only after the last egg's flight has ended.
    /// </summary>
    public GameObject skip_btn;
    public GameObject oneGacha_btn;
    public GameObject tenGacha_btn;
    public GameObject close_btn;
    public GameObject open_btn;
    /// <summary>
    /// Skips the rest of the animation by completing the recorded steps; AnimationStep2 shows it
    /// only for draws of more than one reward.
    /// </summary>
    public GameObject finish_btn;
    public UnityEngine.UI.Image tipBg_image;
    public UnityEngine.UI.Text tip_text;
    public UnityEngine.UI.Text additional_text;
    public UnityEngine.UI.RawImage light1_rawImage;
    public UnityEngine.UI.RawImage light2_rawImage;
    public UnityEngine.UI.Image arrowLeft_image;
    public UnityEngine.UI.Image arrowRight_image;
    public UnityEngine.UI.Image portentText1_image;
    public UnityEngine.UI.Image portentText2_image;
    public UnityEngine.UI.Image fog_image;

    /// <summary>
    /// One-shot sequences of the current show, keyed by step name, which CompleteSequence
    /// fast-forwards and then clears.
    /// </summary>
    private Dictionary<string, Sequence> animationList = new Dictionary<string, Sequence>();
    /// <summary>
    /// Endless tweens such as the finger, arrows, lights, flowers, unit jumps and tap prompt, which
    /// never end by themselves; AnimationInit kills them in place and OnOut kills them after
    /// completing them.
    /// </summary>
    private Dictionary<string, Sequence> loopAnimationList = new Dictionary<string, Sequence>();

    public RopeSystem _rope;
    public RopeDrag _drag;
    /// <summary>
    /// Spawned egg objects in reward order, so entry i shows rewardList[i].
    /// </summary>
    List<GameObject> gachaEggList = new List<GameObject>();
    /// <summary>
    /// One flight sequence per egg, added by MainEggShow; its count tells each flight's completion
    /// callback that every flight has been created.
    /// </summary>
    List<Sequence> eggSequenceList = new List<Sequence>();
    /// <summary>
    /// Local offsets of the three bells once they hang from a rope link, indexed like bells_obj.
    /// </summary>
    private readonly Vector3[] bellsNewPos = new Vector3[] { new Vector3(25,40,0),new Vector3(-32,9,0), new Vector3(13,-9,0)};
    /// <summary>
    /// White with alpha 1 and alpha 0, used as colour tween targets and, through .a, as fade
    /// targets.
    /// </summary>
    private Color alphaMax = new Color(1, 1, 1, 1);
    private Color alphaMin = new Color(1, 1, 1, 0);
    private readonly string GACHAEGG_ITEM_TAG = "gachaEggItem";

    private Dictionary<string, MasterClass.Character_Data> m_CharacterData;

    private Dictionary<string, MasterClass.Item_Data> item_data;

    private Dictionary<string, MasterClass.Quality_Disp_Data> quality_Disp_Data;

    /// <summary>
    /// Passed to each GetMaster_Data call in In and then to ResetMasterData in Out.
    /// </summary>
    private List<ENUM.MasterData> resetList = new List<ENUM.MasterData>();

    private APIClass.Gacha_Draw.Draw_List[] rewardList;

	private APIClass.Gacha_List.Gacha_List_Data gachaListData;

    /// <summary>
    /// Tab type from SetInfo, passed to GachaButton_Slot.SetInfo and to the GachaInfo panel when
    /// the panel is closed.
    /// </summary>
    private int gachaTabType;

    /// <summary>
    /// Index from SetInfo, passed to each GachaButton_Slot when the buttons are refreshed.
    /// </summary>
    private int gachaIndex;
    /// <summary>
    /// Set true by the egg flight completion callback or by CompleteSequence; the skip button opens
    /// eggs only while it is true.
    /// </summary>
    private bool isAnimationFinish;

    public int gachaCount = 1;
    public int openIndex = 0;
    /// <summary>
    /// Static, so every instance sees the same values; while isSkip is true, CheckNewSequence stops
    /// recording and CheckSkipSequence completes each new step at once, and AnimationInit clears
    /// it.
    /// </summary>
    public static bool isNewUnitShowEnd = true;
    public static bool isSkip = false;
    public bool isUpdateUnit = false;
    public ParticleSystem rShine_Particle;
    public ParticleSystem srShine_Particle;
    public ParticleSystem ssrShine_Particle;
    /// <summary>
    /// Set true when the egg flights start and false when checkEnd finds every egg open.
    /// </summary>
    public bool inShow = true;
    /// <summary>
    /// While true, a press on the skip button does nothing.
    /// </summary>
    public bool inSingleOpen = false;
    public float insertTime = 0.37f;
    /// <summary>
    /// Every clickable element shares OnClickFunction, which tells them apart by the GameObject
    /// passed in.
    /// </summary>
    void Start()
    {
        EventListener.Get(skip_btn).onClick = OnClickFunction;
        EventListener.Get(close_btn).onClick = OnClickFunction;
        EventListener.Get(open_btn).onClick = OnClickFunction;
		EventListener.Get (tap_obj).onClick = OnClickFunction;
        EventListener.Get(finish_btn).onClick = OnClickFunction;
    }

    void Update()
    {
        // Checked every frame, so the rope tip, finger and arrows stay hidden for as long as a
        // drag is in progress.
        if(_drag.dragging)
        {
            shakeTip_obj.SetActive(false);
            arrowLeft_image.gameObject.SetActive(false);
            arrowRight_image.gameObject.SetActive(false);
        }
    }

    public override void In()
    {
        // Back presses go to an empty handler while the panel is shown; OnOut sets onBack back to
        // null.
        GameManager.Instance.onBack = OnLockBackBtn;
        m_CharacterData = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Character_Data>>(ENUM.MasterData.character_data, resetList);
        item_data = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Item_Data>>(ENUM.MasterData.item_data, resetList);
        quality_Disp_Data = MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Quality_Disp_Data>>(ENUM.MasterData.quality_disp_data, resetList);
        Utility.GetComponent<Text>(oneGacha_btn, "Btn_Text").text = Localization.GetString("023000010");
        Utility.GetComponent<Text>(tenGacha_btn, "Btn_Text").text = Localization.GetString("023000011");
		Utility.GetComponent<Text> (skip_btn,"Text").text = Localization.GetString ("009000030");
        Utility.GetComponent<Text>(talk1_obj, "TalkBg_Image/Talk_Text").text = Localization.GetString("023000026");
        tip_text.text = Localization.GetString("023000027");
        // LoadAssetData resets the scene and starts the intro, so a new show begins on every In.
        LoadAssetData();
    }


    protected override void OnOut()
    {
        // Kill(true) completes each endless loop before killing it, so looped targets end on their
        // final values; the dictionary itself is only cleared by AnimationInit.
        openIndex = 0;
        foreach (var key in loopAnimationList.Keys)
        {
            loopAnimationList[key].Kill(true);
        }
        light1_rawImage.texture = null;
        light2_rawImage.texture = null;
        // Each egg's Egg_Slot is reset before the whole list is handed back to the pool.
        foreach (var item in gachaEggList)
        {
            item.GetComponent<Egg_Slot>().Reset();
        }
        PoolManager.Instance.DespawnList(GACHAEGG_ITEM_TAG, gachaEggList);
        GameManager.Instance.onBack = null;
		eggSequenceList.Clear ();
    }

    public override void Out(UnityEngine.Events.UnityAction action)
    {
		// When isUpdateUnit is set, the panel leaves only after Player_Unit reports success; on
		// failure base.Out is not called, and because the flag is cleared at once, a later Out
		// leaves without the request.
		MasterDataManager.Instance.ResetMasterData (resetList);
        if(isUpdateUnit)
        {
		    GameAPI.Instance.Player_Unit(delegate (bool isSuccess, int errorCode, object userData) {
			    if(isSuccess)
			    {
                    base.Out(action);
                }

		    }, true);
            isUpdateUnit = false;
        }
        else
        {
             base.Out(action);
        }
    }

    public override void SetInfo(params object[] _data)
    {
        // _data holds, in order: the draw results, the gacha list entry, the gacha index, the tab
        // type and a flag that restarts the show.
        rewardList = (APIClass.Gacha_Draw.Draw_List[])_data[0];
        gachaListData = (APIClass.Gacha_List.Gacha_List_Data)_data[1];
        gachaCount = rewardList.Length;
        Utility.GetComponent<Text>(tap_obj, "Tap_Text").text = Localization.GetString("023000028");
        tap_obj.SetActive(false);
        gachaIndex = Utility.LoadInt(_data[2]);
        gachaTabType = Utility.LoadInt(_data[3]);

        // A draw is charged to the free count first and otherwise to the limited count, and a
        // count of -1 is never changed. Example: free 1 and limit 5 with 10 rewards charges
        // neither, since 1 < 10 and 5 < 10, while free 0 and limit 5 with 1 reward leaves limit 4.
        if(gachaListData.daily_free_last_count != -1 && gachaListData.daily_free_last_count >= gachaCount)
        {
            gachaListData.daily_free_last_count -= gachaCount;
        }
        else if(gachaListData.daily_limit_last_count != -1 && gachaListData.daily_limit_last_count >= gachaCount)
        {
            gachaListData.daily_limit_last_count -= gachaCount;
        }

        // When the fifth argument is true, the old egg flights are dropped and the scene is reset
        // and the intro started again.
        if (Utility.LoadBool(_data[4]))
        {
            eggSequenceList.Clear();
            LoadAssetData();
        }

        // The extra note is hidden when additional_text is the literal string "null"; otherwise
        // the text is looked up as a localisation key.
        if(gachaListData.additional_text == "null")
        {
            additional_obj.gameObject.SetActive(false);
        }
        else
        {
            additional_obj.gameObject.SetActive(true);
            additional_text.text = Localization.GetString(gachaListData.additional_text);
        }
    }

    //-/-/-/-/-/-
    //  動畫方法 /
    //-/-/-/-/-/-



    private void LoadAssetData()
    {
        // AnimationInit has to run first so the intro starts from reset positions. Both light
        // images load the same texture and are hidden once it arrives, until AnimationStep2 shows
        // them.
        AnimationInit();
        AssetBundleManager.Instance.LoadUI("gachaEffect_bg", light1_rawImage, delegate () {
            light1_rawImage.gameObject.SetActive(false);
        });
        AssetBundleManager.Instance.LoadUI("gachaEffect_bg", light2_rawImage, delegate () {
            light2_rawImage.gameObject.SetActive(false);
        });
        AnimationStep1();
        base.In();
    }

    /// <summary>
    /// Every call creates a new sequence, but only the first one under a key in a show is recorded,
    /// and nothing is recorded while skipping; CompleteSequence can only finish the recorded ones.
    /// </summary>
    private Sequence CheckNewSequence(string key)
    {
        Sequence mSequence = DOTween.Sequence();
        if (!animationList.ContainsKey(key) && !isSkip)
        {
            animationList.Add(key, mSequence);
        }
        return mSequence;
    }

    private void AnimationStep1()
    {
        float alpha = 0f;
        AudioManager.Instance.PlayEffect("sys_sh_ga02");

        Sequence animation1Sequence = CheckNewSequence("Animation1Sequence");
        // Over 3 s the clouds, temple and torii move and grow while the fog fades in through a
        // local alpha. Then the wave versions replace the normal ones and, 0.25 s later, the rope
        // tip appears.
        animation1Sequence
            .Append(cloudRoot_obj.DOAnchorPosY(-27f, 3f).SetEase(Ease.OutQuint))
            .Join(temple_obj.DOAnchorPosY(1027.8f, 3f).SetEase(Ease.OutQuint))
            .Join(temple_obj.DOScale(new Vector3(2.5f, 2.5f, 1f), 3f).SetEase(Ease.OutQuint))
            .Join(torii_obj.DOAnchorPosY(3500f, 3f).SetEase(Ease.OutQuint))
            .Join(torii_obj.DOScale(10f, 3f).SetEase(Ease.OutQuint))
            .Join(DOTween.To(() => alpha, x => alpha = x, alphaMax.a, 3f)
                .OnUpdate(() => { fog_image.transform.SetAlpha(alpha); }))
                .AppendCallback(() =>
                {
                    templeWave_obj.SetActive(true);
                    templeNormal_obj.SetActive(false);
                    toriiWave_obj.SetActive(true);
                    toriiNormal_obj.SetActive(false);
                })
            .AppendInterval(0.25f)
            .AppendCallback(() =>
            {
                ShowTip();
            });

    }

    private void ShowTip()
    {
        Sequence tipSequence = CheckNewSequence("tipSequence");
        tipSequence.PrependCallback(() =>
        {
            // The drag listener is registered inside the sequence's first callback, so
            // AnimationStep2 is tied to RopeDrag only when the tip begins; the rope is built at
            // the same moment.
            _drag.RegisterListener(AnimationStep2);
            SetRope();
            shakeTip_obj.SetActive(true);
            arrowLeft_image.gameObject.SetActive(true);
            arrowRight_image.gameObject.SetActive(true);
        }).Append(tipBg_image.GetComponent<RectTransform>().DOSizeDelta(new Vector2(751, 129), 1f).SetEase(Ease.OutQuart))
         ;

        // Starts the looping finger and arrow hints while the tip background grows from 78 to 751
        // wide.
        TipAnimation();
    }

    private void SetRope()
    {

        ropeLinks = _rope.GenerateRope();
        for (int i = 0; i < bells_obj.Length; i++)
        {
            // Each bell is reparented to the fourth-from-last link and placed at its offset. This
            // needs at least four links and no more bells than bellsNewPos holds.
            bells_obj[i].transform.SetParent(ropeLinks[ropeLinks.Length - 4].transform);
            bells_obj[i].transform.localPosition = bellsNewPos[i];
        }
    }

    /// <summary>
    /// The finger swings between +42 and -42 degrees and the arrows pulse between alpha 0.2 and 1,
    /// both forever. Dictionary.Add throws on an existing key, so this relies on AnimationInit
    /// having cleared loopAnimationList.
    /// </summary>
    private void TipAnimation()
    {
        Sequence fingerSequence = DOTween.Sequence();
        fingerSequence.Append(finger_root.transform.DOLocalRotate(new Vector3(0, 0, 42f), 1).SetEase(Ease.InQuart))
        .Append(finger_root.transform.DOLocalRotate(new Vector3(0, 0, -42f), 1).SetEase(Ease.InQuart)).SetLoops(-1);
        Sequence arrowSequence = DOTween.Sequence();
        arrowSequence.Append(arrowLeft_image.DOColor(new Color(1, 1, 1, 0.2f), 1f)).Join(arrowRight_image.DOColor(new Color(1, 1, 1, 0.2f), 1f))
            .Append(arrowLeft_image.DOColor(alphaMax, 1f)).Join(arrowRight_image.DOColor(alphaMax, 1f)).SetLoops(-1);

        loopAnimationList.Add("fingerSequence", fingerSequence);
        loopAnimationList.Add("arrowSequence", arrowSequence);
    }

    /// <summary>
    /// Runs from the rope drag: it shows the finish button for multi-reward draws and starts the
    /// lights, sets startRecover after 0.5 s, and picks the next scene 0.2 s after that.
    /// </summary>
    public void AnimationStep2()
    {
        Sequence animation2Sequence = CheckNewSequence("Animation2Sequence");
        animation2Sequence.PrependCallback(() =>
        {
            if (gachaCount != 1)
            {
                finish_btn.SetActive(true);
            }
            shakeTip_obj.SetActive(false);
            arrowLeft_image.gameObject.SetActive(false);
            arrowRight_image.gameObject.SetActive(false);
            light1_rawImage.gameObject.SetActive(true);
            light2_rawImage.gameObject.SetActive(true);
            LightAnimation();
            AudioManager.Instance.PlayEffect("bat_ma_li03");
        })
            .AppendInterval(0.5f)
             .AppendCallback(() =>
             {
                // If RopeDrag already set startRecover, the flag is left as it is.
                if (!_drag.startRecover)
                {
                    _drag.startRecover = true;
                }
            })
            .AppendInterval(0.2f)
           .AppendCallback(() =>
           {
               AnimationStep3();
           });

        // When isSkip is already set, this completes the step at once, and its final callback then
        // runs AnimationStep3.
        CheckSkipSequence(animation2Sequence);

    }

    /// <summary>
    /// The two light images cross-fade, one rising as the other falls, back and forth forever. The
    /// new loop is stored only if no light loop is recorded yet.
    /// </summary>
    private void LightAnimation()
    {
        Sequence lightEffectSequence = DOTween.Sequence();
        lightEffectSequence.Append(light1_rawImage.DOColor(alphaMax, 1)).Join(light2_rawImage.DOColor(alphaMin, 1f))
        .Append(light1_rawImage.DOColor(alphaMin, 1)).Join(light2_rawImage.DOColor(alphaMax, 1)).SetLoops(-1, LoopType.Yoyo);

        if (!loopAnimationList.ContainsKey("lightEffectSequence"))
        {
            loopAnimationList.Add("lightEffectSequence", lightEffectSequence);
        }
    }

    private void AnimationStep3()
    {
        // is_wards comes from the current draw in GameAPI, not from rewardList. The wards scene
        // goes on to the same SR check through PortentOne's final callback, and a draw with
        // neither goes straight to the eggs.
        if (GameAPI.Instance.GetGacha_Draw().is_wards)
        {
            PortentOne();
        }
        else if (CheckShowPortent((int)ENUM.CharacterTalent.SR))
        {
            PortentTwo();
        }
        else
        {
            ShowGachaEggAnimaiton();
        }
    }

    /// <summary>
    /// The banner starts at x -2500 from AnimationInit, slides to 0 while fading in over 0.25 s,
    /// shows the speech bubble for 1 s, then slides to 2500 and fades out. The flower spins start
    /// first, and the drifting flowers start once the banner lands.
    /// </summary>
    private void PortentOne()
    {
        float alpha = 0f;
        float alpha2 = 1f;
        Portent1_obj.gameObject.SetActive(true);
        Sequence portentOneSequence = CheckNewSequence("PortentOneSequence");
        portentOneSequence.PrependCallback(() =>
        {
            AudioManager.Instance.PlayEffect("sys_sh_ga05");
            Portent1_obj.SetAlpha(0f);
            Flower1Animation();
        })
            .Append(Portent1_obj.DOAnchorPosX(0, 1).SetEase(Ease.OutExpo))
            .Join(DOTween.To(() => alpha, x => alpha = x, alphaMax.a, 0.25f)
                .SetEase(Ease.OutBack)
                .OnUpdate(() => { Portent1_obj.SetAlpha(alpha); }))
                .AppendCallback(() =>
                {
                    Flower2Animation();
                })
        .Append(talk1_obj.transform.DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBack))
        .AppendInterval(1f)
        .Append(talk1_obj.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.InBack))
        .Append(Portent1_obj.DOAnchorPosX(2500f, 1).SetEase(Ease.OutExpo))
        .Join(DOTween.To(() => alpha2, x => alpha2 = x, alphaMin.a, 0.25f)
        .SetEase(Ease.OutBack)
        .OnUpdate(() => { Portent1_obj.SetAlpha(alpha2); }))
        .AppendCallback(() =>
        {
            Portent1_obj.gameObject.SetActive(false);
            // Same branch as in AnimationStep3, taken once the wards scene is done.
            if (CheckShowPortent((int)ENUM.CharacterTalent.SR))
            {
                PortentTwo();
            }
            else
            {
                ShowGachaEggAnimaiton();
            }
        });
        CheckSkipSequence(portentOneSequence);
    }

    /// <summary>
    /// Flowers 5 to 9 turn a full -360 degrees every second forever. FastBeyond360 makes the tween
    /// rotate the whole turn rather than take the shortest path to the same angle.
    /// </summary>
    private void Flower1Animation()
    {
        Sequence flowerRot1Sequence = DOTween.Sequence();
        flowerRot1Sequence.Append(portentFlowers_obj[5].DORotate(new Vector3(0, 0, -360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear))
        .Join(portentFlowers_obj[6].DORotate(new Vector3(0, 0, -360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear))
        .Join(portentFlowers_obj[7].DORotate(new Vector3(0, 0, -360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear))
        .Join(portentFlowers_obj[8].DORotate(new Vector3(0, 0, -360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear))
        .Join(portentFlowers_obj[9].DORotate(new Vector3(0, 0, -360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear))
        .SetLoops(-1);

        loopAnimationList.Add("flowerRot1Sequence", flowerRot1Sequence);

    }

    /// <summary>
    /// Flowers 0 to 4 move to x -1200 over 1 to 4 s. The sequence lasts as long as the 4 s flower,
    /// so with Restart looping the faster flowers wait at -1200 until all of them jump back.
    /// </summary>
    private void Flower2Animation()
    {
        Sequence flowerMoveSequence = DOTween.Sequence();
        flowerMoveSequence.Append(portentFlowers_obj[0].DOAnchorPosX(-1200, 1));
        flowerMoveSequence.Join(portentFlowers_obj[1].DOAnchorPosX(-1200, 4));
        flowerMoveSequence.Join(portentFlowers_obj[2].DOAnchorPosX(-1200, 1));
        flowerMoveSequence.Join(portentFlowers_obj[3].DOAnchorPosX(-1200, 3));
        flowerMoveSequence.Join(portentFlowers_obj[4].DOAnchorPosX(-1200, 2)).SetLoops(-1, LoopType.Restart);

        Sequence flowerRot2Sequence = DOTween.Sequence();
        flowerRot2Sequence.Append(portentFlowers_obj[0].DORotate(new Vector3(0, 0, 360), 1, RotateMode.FastBeyond360).SetEase(Ease.Linear))
             .Join(portentFlowers_obj[1].DORotate(new Vector3(0, 0, 360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear))
             .Join(portentFlowers_obj[2].DORotate(new Vector3(0, 0, 360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear))
             .Join(portentFlowers_obj[3].DORotate(new Vector3(0, 0, 360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear))
             .Join(portentFlowers_obj[4].DORotate(new Vector3(0, 0, 360), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear))
             .SetLoops(-1);

        loopAnimationList.Add("flowerMoveSequence", flowerMoveSequence);
        loopAnimationList.Add("flowerRot2Sequence", flowerRot2Sequence);
    }

    /// <summary>
    /// The first unit line rises to y 454 while fading in, then keeps jumping. After 0.8 s it goes
    /// to the SSR mark if any reward reaches SSR, or slides out otherwise.
    /// </summary>
    private void PortentTwo()
    {
        float alpha = 0f;
        Sequence portentTwoSequence = CheckNewSequence("PortentTwoSequence");
        AudioManager.Instance.PlayEffect("sys_sh_ga05");
        portentTwoSequence.Append(Unit1_root.DOAnchorPosY(454f, 0.5f))
            .Join(DOTween.To(() => alpha, x => alpha = x, 1f, 0.5f)
            .SetEase(Ease.OutBack)
            .OnUpdate(() => { Unit1_root.transform.SetAlpha(alpha); }))
            .AppendCallback(() =>
            {
                UnitsJumpAnimation(Unit1_root, 30f, 0.6f, "jump1Sequence");
            })
            .AppendInterval(0.8f)
            .AppendCallback(() =>
            {
                if (CheckShowPortent((int)ENUM.CharacterTalent.SSR))
                {
                    SR_To_SSR_Animation();

                }
                else
                {
                 
                    Units1MoveOutAnimation();
                }
            });

        CheckSkipSequence(portentTwoSequence);
    }

    /// <summary>
    /// Shows the first portent text with a bounce and mirrors the units. Over 3 s it slides the
    /// line to x -1385 while the line and the text fade within 2 s, then starts the eggs.
    /// </summary>
    private void Units1MoveOutAnimation()
    {
        float alpha = 1f;
        Sequence units1MoveOutSequence = CheckNewSequence("Units1MoveOutSequence");
        units1MoveOutSequence.Append(portentText1_image.DOColor(alphaMax, 0.25f))
             .Join(portentText1_image.GetComponent<RectTransform>().DOScale(Vector3.one, 0.4f).SetEase(Ease.OutBounce))
            .AppendInterval(0.2f)
            .AppendCallback(() =>
            {
                ChangeUnitsDir(Units1_obj, new Vector3(-1, 1, 1));
            })
            .Append(Unit1_root.DOAnchorPosX(-1385, 3f).SetEase(Ease.OutQuint))
            .Join(DOTween.To(() => alpha, x => alpha = x, 0f, 2f)
                .SetEase(Ease.OutBack)
                .OnUpdate(() => { Unit1_root.transform.SetAlpha(alpha); }))
            .Join(portentText1_image.DOColor(alphaMin, 2f))
                    .AppendCallback(() =>
                    {

                        ShowGachaEggAnimaiton();
                    });

        CheckSkipSequence(units1MoveOutSequence);

    }

    /// <summary>
    /// Fades the mark in and stretches it to full height, holds 1 s, then starts PortentThree.
    /// </summary>
    private void SR_To_SSR_Animation()
    {
        float alpha = 0f;
        Sequence markSequence = CheckNewSequence("markSequence");
        markSequence.PrependCallback(() =>
            {
                // Stops the first unit line's endless jump before PortentThree starts it again.
                RemoveSequence("jump1Sequence");
            })
            .Append(DOTween.To(() => alpha, x => alpha = x, 1f, 0.25f)
            .SetEase(Ease.OutBack)
            .OnUpdate(() => { mark_obj.transform.SetAlpha(alpha); }))
            .Join(mark_obj.DOScaleY(1f, 0.2f).SetEase(Ease.OutElastic))
            .AppendInterval(1f)
            .AppendCallback(() =>
            {
                PortentThree();
            });
        CheckSkipSequence(markSequence);
    }

    /// <summary>
    /// Hides the mark, slides the second unit line in from x -1385 to 0 and shows its text. The
    /// first line's jump restarts 0.3 s after the second line's, and both hold 1.5 s before they
    /// leave.
    /// </summary>
    private void PortentThree()
    {
        float alpha = 0f;
        Sequence portentThreeSequence = CheckNewSequence("PortentThreeSequence");
        portentThreeSequence.PrependCallback(() =>
            {
                AudioManager.Instance.PlayEffect("sys_sh_ga05");
                mark_obj.gameObject.SetActive(false);
            })
            .Append(Unit2_root.DOAnchorPosX(0, 0.5f).SetEase(Ease.OutQuint))
            .Join(DOTween.To(() => alpha, x => alpha = x, 1f, 0.5f)
                .SetEase(Ease.OutBack)
                .OnUpdate(() => { Unit2_root.transform.SetAlpha(alpha); }))
            .Join(portentText2_image.DOColor(alphaMax, 0.25f))
            .Join(portentText2_image.GetComponent<RectTransform>().DOScale(Vector3.one, 0.25f).SetEase(Ease.OutBounce))
            .AppendCallback(() =>
            {
                UnitsJumpAnimation(Unit2_root, 30f, 0.6f, "jump2Sequence");
            })
            .AppendInterval(0.3f)
             .AppendCallback(() =>
             {
                 UnitsJumpAnimation(Unit1_root, 30f, 0.6f, "jump1Sequence");
             })
            .AppendInterval(1.5f)
            .AppendCallback(() =>
            {
                Units2MoveOutAnimation();
            })
            ;
        CheckSkipSequence(portentThreeSequence);
    }

    private void UnitsJumpAnimation(RectTransform target, float power, float duration, string save_key)
    {
        // The looping jump is stored under save_key, so RemoveSequence and OnOut end it; DOKill on
        // the root, as in Units2MoveOutAnimation and AnimationInit, ends it too.
        loopAnimationList[save_key] = target.DOLocalJump(new Vector3(target.localPosition.x, target.localPosition.y + 10, target.localPosition.z), power, 1, duration).SetEase(Ease.Linear).SetLoops(-1);
    }

    /// <summary>
    /// Mirrors both unit lines and slides both to x -1385 over 3 s while they fade. The last
    /// callback kills the roots' tweens with completion before the eggs start.
    /// </summary>
    private void Units2MoveOutAnimation()
    {
        float alpha = 1f;
        Sequence units2MoveOutSequence = CheckNewSequence("Units2MoveOutSequence");
        units2MoveOutSequence.PrependCallback(() =>
            {
                ChangeUnitsDir(Units1_obj, new Vector3(-1, 1, 1));
                ChangeUnitsDir(Units2_obj, new Vector3(-1, 1, 1));
            })
            .Append(Unit1_root.DOAnchorPosX(-1385, 3f))
            .Join(DOTween.To(() => alpha, x => alpha = x, 0f, 2f)
                .SetEase(Ease.OutBack)
                .OnUpdate(() => { Unit1_root.transform.SetAlpha(alpha); }))
            .Join(Unit2_root.DOAnchorPosX(-1385, 3f))
            .Join(DOTween.To(() => alpha, x => alpha = x, 0f, 2f)
                .SetEase(Ease.OutBack)
                .OnUpdate(() => { Unit2_root.transform.SetAlpha(alpha); }))
            .Join(portentText2_image.DOColor(alphaMin, 2f))
                    .AppendCallback(() =>
                    {
                        Unit1_root.DOKill(true);
                        Unit2_root.DOKill(true);
                        ShowGachaEggAnimaiton();
                    });

        CheckSkipSequence(units2MoveOutSequence);
    }

    /// <summary>
    /// Fades the tap prompt in and out, 1 s each way, forever. It is stored only if no tap loop is
    /// recorded yet.
    /// </summary>
    private void ShowTapAnimation()
    {
        AudioManager.Instance.PlayEffect("sys_sh_ga04");
        float alpha = 0f;
        tap_obj.SetActive(true);
        Sequence tapSequence = DOTween.Sequence();
        tapSequence.Append(DOTween.To(() => alpha, x => alpha = x, 1f, 1f)
            .SetEase(Ease.OutBack)
            .OnUpdate(() => { tap_obj.transform.SetAlpha(alpha); }))
                .SetLoops(-1, LoopType.Yoyo);

        if (!loopAnimationList.ContainsKey("tapSequence"))
        {
            loopAnimationList.Add("tapSequence", tapSequence);
        }
    }

    private void ShowGachaEggAnimaiton()
    {
		light1_rawImage.gameObject.SetActive (false);
		light2_rawImage.gameObject.SetActive (false);
        // Eggs from an earlier show go back to the pool before one egg per reward is spawned in
        // order.
        PoolManager.Instance.DespawnList(GACHAEGG_ITEM_TAG, gachaEggList);
        for (int i = 0; i < rewardList.Length; i++)
        {
            GameObject spawnedObj = PoolManager.Instance.SpawnInList(GACHAEGG_ITEM_TAG, gachaEgg_obj, gachaEggList);
            Egg_Slot item = spawnedObj.GetComponent<Egg_Slot>();
            item.SetInfo(rewardList[i]);
        }

        inShow = true;
        // Chooses one shine by the highest talent from CheckRewardTalent: SR up to below SSR, then
        // SSR and above, with the R shine for everything lower. Each call recomputes the maximum.
        if (CheckRewardTalent() >= (int)ENUM.CharacterTalent.SR && CheckRewardTalent() < (int)ENUM.CharacterTalent.SSR)
        {
            srShine_Particle.Play();
        }
        else if (CheckRewardTalent() >= (int)ENUM.CharacterTalent.SSR)
        {
            ssrShine_Particle.Play();
        }
        else
        {
            rShine_Particle.Play();
        }
        // StartCoroutine runs ShowEgg up to its first yield before returning, so every flight
        // sequence exists when this method ends.
        StartCoroutine(ShowEgg(1f, 0.5f));
    }

    /// <summary>
    /// Counts the eggs whose Egg_Slot reports them open. Once all are open it refreshes the gacha
    /// buttons, shows the finish UI and hides skip.
    /// </summary>
    public void checkEnd()
    {
        int openCount = 0;
        foreach (GameObject item in gachaEggList)
        {
            if (item.GetComponent<Egg_Slot>().CheckIsEggOpen())
            {
                openCount++;
            }
        }

        // With no eggs both counts are 0, so the show ends at once.
        if (openCount == gachaEggList.Count)
        {
            CheckGachaButtonState(gachaListData);
            finishUI_obj.SetActive(true);
            skip_btn.SetActive(false);
            inShow = false;
        }
    }

    /// <summary>
    /// Spreads count slots evenly round a circle, keeping each angle in (-180, 180]. Example: count
    /// 10 gives steps of 36, so slot 5 stays at 180 and slot 6 becomes 216 - 360 = -144. Count 1
    /// gives a single 0, and count 0 returns an empty array without entering the loop.
    /// </summary>
    private float[] CheckAngle(int count)
    {
        float[] angles = new float[count];
        float angle = 360f / count;
        for (int i = 0; i < count; i++)
        {
            if (angle * i > 180)
                angles[i] = angle * i - 360;
            else
                angles[i] = angle * i;
        }
        return angles;
    }

    /// <summary>
    /// Starts every egg's flight in the same frame. The stagger comes from each egg's delay of 0.5
    /// s times its index, not from the coroutine.
    /// </summary>
    IEnumerator ShowEgg(float time, float space)
    {
        // A single egg ends in the centre, and two or more end on a ring of radius 390.
        float radius = gachaEggList.Count > 1 ? 390 : 0;
        for (int i = 0; i < gachaEggList.Count; i++)
        {
            // CheckAngle is rebuilt for each egg and indexed by i, so egg i ends on slot angle i.
            MainEggShow(i, gachaEggList[i], space * i, time, CheckAngle(gachaEggList.Count)[i], radius);
        }

        yield return null;
    }

    /// <summary>
    /// Flies one egg along a spiral to its slot angle while it scales up to one, then lets it
    /// animate and take raycasts.
    /// </summary>
    private void MainEggShow(int index, GameObject obj, float delay, float time, float angle, float radius)
    {
        float sweptAngle = 0;
        float diff = 100f;
        float radiusPerDegree = radius / diff;
        obj.SetActive(true);
        obj.GetComponent<Egg_Slot>().PlayBgParticle();
        eggSequenceList.Add(DOTween.Sequence());
        // The fly sound's time is worked out from the delay alone. Example: egg 1 has delay 0.5,
        // so the sound sits at 0.37 * (0.5 / 0.5 + 0.5) = 0.555 s on the sequence timeline, and
        // egg 0 plays it at 0.
        eggSequenceList[eggSequenceList.Count - 1].SetDelay(delay).Append(DOTween.To(() => sweptAngle, x => sweptAngle = x, diff, time)
                    .SetEase(Ease.InOutExpo)
                    .OnUpdate(() =>
                    {
                        // The egg sweeps through 100 degrees, ending on its slot angle: pathAngle
                        // runs from angle-100 up to angle as sweptAngle goes 0 to 100.
                        float pathAngle = angle - (diff) + sweptAngle;
                        float currentRadius = 0;
                        // With several eggs the radius grows from 0 to 390 (3.9 per degree swept),
                        // so eggs spiral out to a ring; a single egg has radiusPerDegree 0 and spirals
                        // inward from radius 100 to the centre instead.
                        if (radiusPerDegree != 0)
                        {
                            currentRadius = radiusPerDegree * sweptAngle;
                        }
                        else
                        {
                            currentRadius = diff - sweptAngle;
                        }

                        float y = currentRadius * Mathf.Sin(pathAngle * Mathf.Deg2Rad);
                        float x = currentRadius * Mathf.Cos(pathAngle * Mathf.Deg2Rad);
                        obj.transform.localPosition = new Vector2(x, y);
                    })
            ).Join(obj.transform.DOScale(Vector3.one, time).SetEase(Ease.InOutExpo)).InsertCallback(0.37f * (delay / 0.5f + delay), () =>
            {
                AudioManager.Instance.PlayEffect("gacha_fly_sound");
            })
            .AppendCallback(() =>
            {
                // The egg image starts taking raycasts only after its flight has ended.
                obj.GetComponent<Egg_Slot>().PlayAnima();
                obj.GetComponent<Egg_Slot>().Egg_image.raycastTarget = true;
                // eggSequenceList gains one entry per egg before any sequence finishes, so this
                // holds in every egg's completion callback, not just the last one; the index checks
                // below limit the tap prompt's endless tween and the skip button to the last egg.
                if (eggSequenceList.Count == rewardList.Length)
                {
                    if (EventManager.Instance.IsPlaying && index == gachaEggList.Count - 1)
                    {
                        ShowTapAnimation();
                    }
                    if (index == gachaEggList.Count - 1)
                        skip_btn.SetActive(true);
                    isAnimationFinish = true;
                    // Freezes every rope segment's body and puts it back on x 0 with no rotation,
                    // so the rope hangs straight; AnimationInit releases the constraints again.
                    for (int i = 0; i < _rope.transform.childCount; i++)
                    {
                        _rope.transform.GetChild(i).GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.FreezeAll;
                        _rope.transform.GetChild(i).localPosition = new Vector3(0, _rope.transform.GetChild(i).localPosition.y, 0);
                        _rope.transform.GetChild(i).localRotation = Quaternion.identity;
                    }
                }
            });
    }

    /// <summary>
    /// Sets the same local scale on every unit: (-1, 1, 1) mirrors them horizontally and
    /// Vector3.one restores them.
    /// </summary>
    private void ChangeUnitsDir(RectTransform[] units, Vector3 vec)
    {
        for (int i = 0; i < units.Length; i++)
        {
            units[i].transform.localScale = vec;
        }
    }

    /// <summary>
    /// Returns true as soon as one reward reaches talent. A unit counts by its character's talent,
    /// and a reward for which CheckRePlaceFrag holds counts by the character whose id is the reward
    /// id without "frag_". &amp;&amp; binds tighter than ||, so these are the two alternatives, and
    /// an empty reward list gives false.
    /// </summary>
    private bool CheckShowPortent(int talent)
    {
        foreach (APIClass.Gacha_Draw.Draw_List draw in rewardList)
        {
            string rewardId = draw.reward_id;
            if (DataManager.Instance.GetRewardType(draw.reward_type) == ENUM.GACHA_REWARD_TYPE.Unit && DataManager.Instance.GetCharacterData(rewardId).talent >= talent
                || DataManager.Instance.CheckRePlaceFrag(draw) && DataManager.Instance.GetCharacterData(rewardId.Replace("frag_", string.Empty)).talent >= talent)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns the highest talent among the rewards, starting from 0. Units count their character
    /// talent and items their item talent plus 10; other reward types are ignored. Example: a unit
    /// of talent 3 and an item of talent 2 give max(3, 2 + 10) = 12.
    /// </summary>
    private int CheckRewardTalent()
    {
        int maxTalent = 0;
        foreach (APIClass.Gacha_Draw.Draw_List draw in rewardList)
        {
            if (DataManager.Instance.GetRewardType(draw.reward_type) == ENUM.GACHA_REWARD_TYPE.Unit && DataManager.Instance.GetCharacterData(draw.reward_id).talent >= maxTalent)
            {
                maxTalent = DataManager.Instance.GetCharacterData(draw.reward_id).talent;
            }
            else if (DataManager.Instance.GetRewardType(draw.reward_type) == ENUM.GACHA_REWARD_TYPE.Item && DataManager.Instance.GetItemTalent(draw.reward_id) + 10 >= maxTalent)
            {
                maxTalent = DataManager.Instance.GetItemTalent(draw.reward_id) + 10;
            }
        }
        return maxTalent;
    }

    /// <summary>
    /// Completing with callbacks fires each step's last callback, which starts the next step. With
    /// isSkip set, those new steps are completed at once by CheckSkipSequence and not added to
    /// animationList, so the chain runs through to the egg flights within this call. The egg loop
    /// runs afterwards, so flights created during the first loop are completed too.
    /// </summary>
    private void CompleteSequence()
    {
        foreach (var item in animationList.Values)
        {
            if (item != null && item.IsPlaying())
            {
                item.Complete(true);
            }
        }

        foreach (var item in eggSequenceList)
        {
            if (item != null)
            {
                item.Complete(true);
            }
        }

        animationList.Clear();
        eggSequenceList.Clear();
        isAnimationFinish = true;
    }

    /// <summary>
    /// Each step calls this right after it is built, so once isSkip is set a new step finishes,
    /// callbacks included, in the same frame it starts.
    /// </summary>
    private void CheckSkipSequence(Sequence targetSequence)
    {
        if (isSkip && targetSequence.IsPlaying())
        {
            targetSequence.Complete(true);
        }
    }

    /// <summary>
    /// Kills the loop without completing it, so its target stays where it is, and forgets the key;
    /// a key that is not stored does nothing.
    /// </summary>
    private void RemoveSequence(string key)
    {
        if (loopAnimationList.ContainsKey(key))
        {
            loopAnimationList[key].Kill(false);
            loopAnimationList.Remove(key);
        }
    }

    //更新ButtonState
    private void CheckGachaButtonState(APIClass.Gacha_List.Gacha_List_Data data)
    {
        // With two or more gachas, the one and ten buttons get entries 0 and 1; otherwise only the
        // ten button is used, for entry 0. A button shows unless its gacha is stopped or
        // daily_limit_last_count is 0, so a count of -1 leaves it visible.
        if (data.gachas.Length >= 2)
        {
            oneGacha_btn.GetComponent<GachaButton_Slot>().SetInfo(data, 0, gachaIndex, gachaTabType, true);
            tenGacha_btn.GetComponent<GachaButton_Slot>().SetInfo(data, 1, gachaIndex, gachaTabType, true);

            oneGacha_btn.SetActive(DataManager.Instance.GetGahaState(data.gachas[0].state) != ENUM.GACHA_STATE.Stop && data.daily_limit_last_count != 0);
            tenGacha_btn.SetActive(DataManager.Instance.GetGahaState(data.gachas[1].state) != ENUM.GACHA_STATE.Stop && data.daily_limit_last_count != 0);
        }
        else
        {
            tenGacha_btn.GetComponent<GachaButton_Slot>().SetInfo(data, 0, gachaIndex, gachaTabType, true);

            oneGacha_btn.SetActive(false);
            tenGacha_btn.SetActive(DataManager.Instance.GetGahaState(data.gachas[0].state) != ENUM.GACHA_STATE.Stop && data.daily_limit_last_count != 0);
        }
    }


    /// <summary>
    /// Puts every scene object back to its start state and clears the show's state; LoadAssetData
    /// runs it before each show. Loops are killed without completing, so they stop where they are.
    /// </summary>
    private void AnimationInit()
    {
        foreach (var key in loopAnimationList.Keys)
        {
            loopAnimationList[key].Kill(false);
        }
        loopAnimationList.Clear();
        // Steps recorded by an earlier show that was not finished with the button are forgotten,
        // so this show's steps are recorded under the same keys.
        animationList.Clear();

        // The normal temple and torii show, and the wave versions stay hidden, until the intro's
        // callback swaps them.
        templeWave_obj.SetActive(false);
        templeNormal_obj.SetActive(true);
        toriiWave_obj.SetActive(false);
        toriiNormal_obj.SetActive(true);
        skip_btn.SetActive(false);
        finishUI_obj.SetActive(false);
        shakeTip_obj.SetActive(false);
        arrowLeft_image.gameObject.SetActive(false);
        arrowRight_image.gameObject.SetActive(false);
        open_btn.SetActive(false);
        oneGacha_btn.SetActive(false);
        tenGacha_btn.SetActive(false);

        fog_image.transform.SetAlpha(0);

        // Bells are moved from the rope link SetRope hung them on back to ropeRoot_obj, at fixed
        // positions, before the rope is reset.
        bells_obj[0].transform.SetParent(ropeRoot_obj.transform);
        bells_obj[0].transform.localPosition = new Vector3(21.5f, 474f);
        bells_obj[1].transform.SetParent(ropeRoot_obj.transform);
        bells_obj[1].transform.localPosition = new Vector3(-13.5f, 506f);
        bells_obj[2].transform.SetParent(ropeRoot_obj.transform);
        bells_obj[2].transform.localPosition = new Vector3(18.5f, 498f);
        _rope.Reset();
        _rope.transform.localPosition = new Vector3(0, 300f, 0f);
        // Releases the rope bodies from the FreezeAll that the egg flight callback set.
        for (int i = 0; i < _rope.transform.childCount; i++)
        {
            _rope.transform.GetChild(i).GetComponent<Rigidbody2D>().constraints = RigidbodyConstraints2D.None;
        }
        cloudRoot_obj.transform.localPosition = new Vector3(0f, 131f, 0f);
        temple_obj.transform.localPosition = new Vector3(0f, 375f, 0f);
        temple_obj.transform.localScale = new Vector3(0.3f, 0.3f, 1f);
        torii_obj.transform.localPosition = new Vector3(0f, 607f, 0f);
        torii_obj.transform.localScale = Vector3.one;

        tipBg_image.GetComponent<RectTransform>().sizeDelta = new Vector2(78, 129);
        arrowLeft_image.color = Color.white;
        arrowRight_image.color = Color.white;
        finger_root.transform.localRotation = new Quaternion(0, 0, -0.4f, 0.9f);

        light1_rawImage.color = alphaMax;
        light2_rawImage.color = alphaMin;
        light1_rawImage.gameObject.SetActive(false);
        light2_rawImage.gameObject.SetActive(false);

        Portent1_obj.SetAlpha(0f);
        // Start points for the portent slides: the banner sits off to the left at -2500, flowers 0
        // to 4 near x 1200 on the right, and Unit2_root waits at -1385 below.
        Portent1_obj.transform.localPosition = new Vector3(-2500f,0,0);
        portentFlowers_obj[0].transform.localPosition = new Vector3(1200f, 172f, 0f);
        portentFlowers_obj[1].transform.localPosition = new Vector3(1370f, -73f, 0f);
        portentFlowers_obj[2].transform.localPosition = new Vector3(1354f, 109f, 0f);
        portentFlowers_obj[3].transform.localPosition = new Vector3(1200f, 48.5f, 0f);
        portentFlowers_obj[4].transform.localPosition = new Vector3(1152f, -109f, 0f);
        ChangeUnitsDir(Units1_obj, Vector3.one);
        Unit1_root.DOKill(true);
        Unit1_root.transform.localScale = Vector3.one;
        Unit1_root.transform.localPosition = new Vector3(0, 200f, 0);
        portentText1_image.transform.localScale = new Vector3(1.5f,1.5f,1f);

        mark_obj.transform.SetAlpha(0f);
        mark_obj.transform.localScale = new Vector3(1, 0.8f, 1f);
        mark_obj.gameObject.SetActive(false);
        ChangeUnitsDir(Units2_obj, Vector3.one);
        Unit2_root.DOKill(true);
        Unit2_root.transform.localScale = Vector3.one;
        Unit2_root.transform.localPosition = new Vector3(-1385f, 0f, 0f);
        portentText2_image.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
        // DespawnList hands the eggs back, and Clear then empties the list so the new show starts
        // with no eggs.
        PoolManager.Instance.DespawnList(GACHAEGG_ITEM_TAG, gachaEggList);
        gachaEggList.Clear();
        openIndex = 0;
        isNewUnitShowEnd = true;
        _drag.startRecover = false;
        _drag.dragging = false;
        _drag.Init();
        // Clearing isSkip lets this show's steps be recorded and play at normal speed again.
        isSkip = false;
        finish_btn.SetActive(false);
    }

    /// <summary>
    /// One handler serves every button; the checks are separate ifs, each comparing btn with one
    /// object.
    /// </summary>
    private void OnClickFunction(GameObject btn)
    {
        if (btn == skip_btn)
        {
            // Skip does nothing while a single egg is being opened or before the egg flights are
            // done.
            if (!inSingleOpen)
            {
                if (isAnimationFinish)
                {
                    foreach (GameObject item in gachaEggList)
                    {
                        if (!item.GetComponent<Egg_Slot>().CheckIsEggOpen())
                        {
                            item.GetComponent<Egg_Slot>().OpenEgg(true);
                        }
                    }
                    skip_btn.SetActive(false);
                }

            }
        }
        // isSkip is set before CompleteSequence so that every step the completion starts is also
        // completed at once and left unrecorded.
        if (btn == finish_btn)
        {
            isSkip = true;
            finish_btn.SetActive(!isSkip);
            CompleteSequence();
        }
        // Goes back to the gacha info panel for the same series and tab.
        if (btn == close_btn)
        {
			AudioManager.Instance.PlayEffect ("sys_ui_clo");
            PanelManager.Instance.SetPanelInfo(ENUM.GamePanelType.GachaInfo, ENUM.PanelType.Main,
                gachaListData.gacha_series_id, gachaTabType);
            PanelManager.Instance.ShowPanel(ENUM.GamePanelType.GachaInfo);
        }

        if (btn == open_btn || btn == tap_obj)
        {
            // The tap prompt and open button work only while EventManager reports IsPlaying; they
            // open every egg whose Egg_Slot does not report it open.
            if (EventManager.Instance.IsPlaying)
            {
                foreach (GameObject item in gachaEggList)
                {
                    if (!item.GetComponent<Egg_Slot>().CheckIsEggOpen())
                    {
                        item.GetComponent<Egg_Slot>().OpenEgg(false);
                    }
                }
                tap_obj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Set as GameManager.onBack by In, so a back press does nothing while this panel is shown.
    /// </summary>
    private void OnLockBackBtn()
    {
    }
}
