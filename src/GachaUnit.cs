/*
 * Displays one character result on the gacha screen and loops its Spine animation. SetInfo fetches
 * the character and intimacy master tables, loads the character and name art, fills the text and
 * talent icon, and rebuilds voiceList. PlaySpine loads the skeleton, starts the looping "idle" and
 * the first voice, then a DOTween sequence plays "attack" after 5 seconds. When that attack
 * completes, OnAnimationComplete returns to idle and restarts the timer, so idle and attack
 * alternate. SetInfo must run before PlaySpine and before any button press, because those read
 * voiceList and m_ID.
 */
using ElneRo;
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GachaUnit : MonoBehaviour
{
	/// <summary>
	/// True when SetInfo got a different id from the last call, false when it got the same id.
	/// </summary>
	public bool shouldReset;
	public GameObject cv_btn;
	public GameObject unitInfo_btn;
	public RawImage name_rawImage;
	public RawImage unit_rawImage;
	public Image talent_Image;
	public Spine.Unity.SkeletonGraphic spine_Skeleton;
	private Dictionary<string, MasterClass.Char_Info_Data> char_info_data;
	private Dictionary<string, MasterClass.Char_Intimacy_Data> char_intimacy_data;
	public Text cvTitle_Text;
	public Text cvValue_Text;
	public Text type_Text;
	public List<string> voiceList = new List<string>();
	private string m_ID;

	/// <summary>
	/// Holds the pending 5-second wait before the next attack, which OnDisable and SetInfo kill so
	/// it cannot fire on a hidden or replaced character.
	/// </summary>
	private DG.Tweening.Sequence m_Sequence;

	private void Start()
	{
		// Both buttons share one handler, which tells them apart by the GameObject passed in.
		this.Reset();
		EventListener.Get(this.cv_btn).onClick = new EventListener.VoidDelegate(this.OnClickFunction);
		EventListener.Get(this.unitInfo_btn).onClick = new EventListener.VoidDelegate(this.OnClickFunction);
	}

	private void OnDisable()
	{
		// Kill(false) stops the sequence without completing it, so the queued attack callback
		// never runs; the skeleton stays hidden until PlaySpine's load callback shows it again.
		m_Sequence.Kill(false);
		spine_Skeleton.gameObject.SetActive(false);
	}

	public void Reset()
	{
		this.unit_rawImage.texture = null;
		this.name_rawImage.texture = null;
		spine_Skeleton.skeletonDataAsset = null;
		this.unit_rawImage.gameObject.SetActive(false);
		this.name_rawImage.gameObject.SetActive(false);
		spine_Skeleton.gameObject.SetActive(false);
		this.cvTitle_Text.gameObject.SetActive(false);
		this.cvValue_Text.gameObject.SetActive(false);
		this.type_Text.gameObject.SetActive(false);
		this.talent_Image.gameObject.SetActive(false);
		this.cv_btn.SetActive(false);
		this.unitInfo_btn.SetActive(false);
	}

	public void SetInfo(string id)
	{
		// Both tables are fetched on every call; the indexers below throw KeyNotFoundException if
		// m_ID has no row.
		char_info_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Char_Info_Data>>(ENUM.MasterData.char_info_data, null);
		char_intimacy_data = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, MasterClass.Char_Intimacy_Data>>(ENUM.MasterData.char_intimacy_data, null);
		// Cleared here so SetVoiceList leaves exactly three entries for this id.
		voiceList.Clear();
		m_Sequence.Kill(false);
		// Only a new id hides and clears the old art; the same id keeps its current texture
		// visible while it reloads.
		if (this.m_ID != id)
		{
			this.m_ID = id;
			this.unit_rawImage.gameObject.SetActive(false);
			this.unit_rawImage.texture = null;
			this.shouldReset = true;
		}
		else
		{
			this.shouldReset = false;
		}
		MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacter(id, this.unit_rawImage, delegate()
		{
			this.unit_rawImage.gameObject.SetActive(true);
		});
		this.unit_rawImage.transform.localPosition = new Vector3(28f, -48f, 0f);
		MonoBehaviourSingleton<GameManager>.Instance.SetCharTexture(ENUM.CharDisplayType.narrow, id, this.unit_rawImage);
		this.cvTitle_Text.text = Localization.GetString("036000091", false);
		// m_ID equals id at this point, since the branch above assigns it for a new id.
		this.cvValue_Text.text = Localization.GetString(char_info_data[m_ID].cv, false);
		this.type_Text.text = Localization.GetString(char_info_data[m_ID].position, false);
		this.talent_Image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.GetTalentImage(m_ID);
		MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacterName(id, this.name_rawImage, delegate
		{
			// The image is sized to its texture before it is shown, so it never appears at the old
			// size.
			this.name_rawImage.SetNativeSize();
			this.name_rawImage.gameObject.SetActive(true);
		});
		this.cvTitle_Text.gameObject.SetActive(true);
		this.cvValue_Text.gameObject.SetActive(true);
		this.type_Text.gameObject.SetActive(true);
		this.talent_Image.gameObject.SetActive(true);
		this.cv_btn.SetActive(true);
		this.unitInfo_btn.SetActive(true);
		// Runs last, so voiceList is full before PlaySpine or the cv button read it.
		this.SetVoiceList();
	}

	public void PlaySpine(string id)
	{
		// The skeleton loads asynchronously, and everything inside the callback runs only once it
		// has loaded.
		MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacterSpine(id, spine_Skeleton, delegate()
		{
			spine_Skeleton.Initialize(true);
			// Removing before adding keeps one handler even if PlaySpine is called repeatedly;
			// otherwise each attack completion would restart the timer several times.
			spine_Skeleton.AnimationState.Complete -= new Spine.AnimationState.TrackEntryDelegate(OnAnimationComplete);
			spine_Skeleton.AnimationState.Complete += new Spine.AnimationState.TrackEntryDelegate(OnAnimationComplete);
			spine_Skeleton.AnimationState.SetAnimation(0, "idle", true);
			spine_Skeleton.gameObject.SetActive(true);
			// voiceList[0] is the first battle voice, so SetInfo must already have run for this
			// character.
			MonoBehaviourSingleton<AudioManager>.Instance.PlayVoice(voiceList[0], null);
			PlaySpine();
		});
	}

    private void PlaySpine()
    {
		// Each call builds a fresh sequence and stores it in m_Sequence, which is the one that
		// OnDisable and SetInfo kill.
		m_Sequence = DG.Tweening.DOTween.Sequence();
        float idleTime = 5f;
		m_Sequence.AppendInterval(idleTime)
			.AppendCallback(() => {
				// The attack plays once (loop false), and its Complete event drives the next
				// cycle.
				spine_Skeleton.AnimationState.SetAnimation(0, "attack", false);
			});
    }

	void OnAnimationComplete(Spine.TrackEntry entry)
	{
		// Only "attack" completions act, so the looping idle's own completions do not restart the
		// timer.
		switch (entry.Animation.Name)
		{
			case "attack":
				spine_Skeleton.AnimationState.SetAnimation(0, "idle", true);
				PlaySpine();
				break;
		}
	}

	private void SetVoiceList()
	{
		// Three battle voices are added in fixed order; the cv button picks one by index 0 to 2.
		this.voiceList.Add(char_intimacy_data[m_ID].battle_voice_1);
		this.voiceList.Add(char_intimacy_data[m_ID].battle_voice_2);
		this.voiceList.Add(char_intimacy_data[m_ID].battle_voice_3);
	}

	private void OnClickFunction(GameObject btn)
	{
		if (btn == this.cv_btn)
		{
			// The integer overload of Random.Range excludes its maximum, so the index is 0, 1 or
			// 2.
			string voice = this.voiceList[UnityEngine.Random.Range(0, 3)];
			MonoBehaviourSingleton<AudioManager>.Instance.PlayVoice(voice, null);
			return;
		}
		if (!(btn == this.unitInfo_btn))
		{
			return;
		}
		MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
		// The unit info panel receives m_ID as its only argument.
		MonoBehaviourSingleton<PanelManager>.Instance.SetPanelInfo(ENUM.GamePanelType.PartyUnitInfo, ENUM.PanelType.Main, new object[]
		{
			this.m_ID
		});
		MonoBehaviourSingleton<PanelManager>.Instance.ShowPanel(ENUM.GamePanelType.PartyUnitInfo, 0f);
	}
}
