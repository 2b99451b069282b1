/*
 * Shows the details of one gacha banner: its title, pull buttons, reception item count, remaining
 * pulls, banner art and time left. SetInfo stores the data and then runs the helpers in order.
 * After that, Update reruns CheckLimitTime every frame so the countdown stays current. Banner art
 * is downloaded by its inner_bn key. alreadyLoad and mSpriteDic hold the keys and sprites for this
 * view instance, so each key is requested only once. A spinning loading image shows while a
 * download is pending. The reward button opens a reward list popup, and the help button opens an
 * information popup when the login's system_guard flag is set.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using ElneRo;
using UnityEngine;
using UnityEngine.UI;

public class GachaView : MonoBehaviour
{
	public GameObject amount_obj;
	public GameObject itemCount_obj;
	public GameObject rewardList_btn;
	public GameObject oneGacha_btn;
	public GameObject tenGacha_btn;
	public GameObject help_btn;
	public Image banner_Image;
	public Image loading_Image;
	public Text title_text;
	public Text timeTitle_text;
	public Text time_text;
	/// <summary>
	/// Null until the first SetInfo, which is what Update checks before refreshing the time.
	/// </summary>
	private APIClass.Gacha_List.Gacha_List_Data gachaData;
	private int gachaIndex;
	private int gachaTabType;
	/// <summary>
	/// Rich-text colour tags that SetAmount wraps around the remaining count.
	/// </summary>
	private readonly string whiteColor = "<color=#FFFFFFFF>";
	private readonly string redColor = "<color=#FF3000FF>";
	private readonly string endColor = "</color>";
	/// <summary>
	/// Keys whose download has already been requested; mSpriteDic is passed to the download call
	/// and read once it finishes.
	/// </summary>
	private List<string> alreadyLoad = new List<string>();
	private Dictionary<string, Sprite> mSpriteDic = new Dictionary<string, Sprite>();

	private void Start()
	{
		EventListener.Get(this.rewardList_btn).onClick = new EventListener.VoidDelegate(this.OnClickFunction);
		EventListener.Get(this.help_btn).onClick = new EventListener.VoidDelegate(this.OnClickFunction);
	}

	private void Update()
	{
		if (this.gachaData != null)
		{
			this.CheckLimitTime();
		}
	}

	public void Reset()
	{
		// Puts back the placeholder frame and clears the item icon, leaving the banner cache as it
		// is.
		this.banner_Image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite("common_bg_textframe");
		Utility.GetComponent<RawImage>(this.itemCount_obj, "Item_RawImage").texture = null;
	}

	public void SetInfo(APIClass.Gacha_List.Gacha_List_Data data, int _gachaIndex, int tabType = 0)
	{
		// The help button is visible only with system_guard set, and OnClickFunction checks the
		// same flag again on click.
		this.help_btn.SetActive(MonoBehaviourSingleton<GameAPI>.Instance.GetLogin().system_guard);
		this.gachaData = data;
		this.gachaIndex = _gachaIndex;
		this.gachaTabType = tabType;
		this.title_text.text = Localization.GetString(data.title, false);
		this.title_text.GetComponent<GradientColor>().firstColor = Utility.HexToColor(data.title_color_1);
		this.title_text.GetComponent<GradientColor>().m_SecondColor = Utility.HexToColor(data.title_color_2);
		Utility.GetComponent<Text>(this.rewardList_btn, "Btn_Text").text = Localization.GetString("023000005", false);
		// With two or more entries, entry 0 goes to the one-pull button and entry 1 to the
		// ten-pull button. With one entry, that entry goes to the ten-pull button and the one-pull
		// button is hidden. Entries past the second are not used here.
		if (this.gachaData.gachas.Length >= 2)
		{
			this.oneGacha_btn.SetActive(true);
			this.tenGacha_btn.SetActive(true);
			this.oneGacha_btn.GetComponent<GachaButton_Slot>().SetInfo(this.gachaData, 0, this.gachaIndex, this.gachaTabType, false);
			this.tenGacha_btn.GetComponent<GachaButton_Slot>().SetInfo(this.gachaData, 1, this.gachaIndex, this.gachaTabType, false);
		}
		else
		{
			this.oneGacha_btn.SetActive(false);
			this.tenGacha_btn.SetActive(true);
			this.tenGacha_btn.GetComponent<GachaButton_Slot>().SetInfo(this.gachaData, 0, this.gachaIndex, this.gachaTabType, false);
		}
		this.CheckItemCount();
		this.UpdateLimitGachaCount();
		this.UpdateBanner(_gachaIndex);
		this.CheckLimitTime();
	}

	private void CheckItemCount()
	{
		if (this.gachaData.could_use_reception_item)
		{
			this.itemCount_obj.SetActive(true);
			// Shows the owned quantity as, for example, "x 12".
			this.itemCount_obj.GetComponent<Text>().text = "x " + MonoBehaviourSingleton<DataManager>.Instance.GetPlayerItem(this.gachaData.reception_item_id).ToString();
			MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadUI(MonoBehaviourSingleton<DataManager>.Instance.GetItemData(this.gachaData.reception_item_id).icon_resource, Utility.GetComponent<RawImage>(this.itemCount_obj, "Item_RawImage"), null);
		}
		else
		{
			this.itemCount_obj.SetActive(false);
		}
	}

	private void CheckLimitTime()
	{
		this.timeTitle_text.text = Localization.GetString("023000001", false);
		// An end_time of 0 means the gacha has no end, so a fixed localized string replaces the
		// countdown.
		if (this.gachaData.end_time == 0)
		{
			this.time_text.text = Localization.GetString("023000031", false);
		}
		else
		{
			CLASS.TimeLeftInfo timeLeftInfo = MonoBehaviourSingleton<GameManager>.Instance.CheckTimeLeft(this.gachaData.end_time, true);
			// Once the time is up, time_text keeps the last string it showed.
			if (!timeLeftInfo.timeOut)
			{
				this.time_text.text = timeLeftInfo.displayString;
			}
		}
	}

	private void UpdateBanner(int index)
	{
		// The placeholder is set first, so the previous banner's art does not linger while this
		// one loads.
		this.banner_Image.sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite("common_bg_textframe");
		if (mSpriteDic.ContainsKey(this.gachaData.inner_bn))
		{
			this.banner_Image.sprite = mSpriteDic[this.gachaData.inner_bn];
			this.loading_Image.gameObject.SetActive(false);
		}
		else
		{
			// The spinner's earlier rotation is ended first, so one turns at a time.
			this.loading_Image.transform.DOKill();
			this.loading_Image.transform.DOLocalRotate(new Vector3(0f, 0f, -360f), 1f, RotateMode.FastBeyond360).SetEase(Ease.Linear).SetLoops(-1);
			// The literal string "null" is treated as no banner. Keys already requested are not
			// downloaded again.
			if (!alreadyLoad.Contains(gachaData.inner_bn) && gachaData.inner_bn != "null")
			{
				loading_Image.gameObject.SetActive(true);

				MonoBehaviourSingleton<DownloadManager>.Instance.DownloadPictureAsSpriteFromUrl(this.gachaData.inner_bn, this.banner_Image, this.onBannerDownload, mSpriteDic);
				// Recorded right after the request, so a second SetInfo for the same banner before
				// it completes does not start another download.
				alreadyLoad.Add(gachaData.inner_bn);
			}
		}
	}

	/// <summary>
	/// The view may be destroyed before the download finishes, so failures here are only logged.
	/// A download that ends after another banner was set leaves that banner's art shown.
	/// </summary>
	private void onBannerDownload()
	{
		try 
		{
			// Reads the current gachaData, so if another banner was set meanwhile, that banner's
			// cached art or the placeholder is shown.
			this.banner_Image.sprite = mSpriteDic.ContainsKey(this.gachaData.inner_bn) ? mSpriteDic[this.gachaData.inner_bn] : MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite("common_bg_textframe");
			this.loading_Image.gameObject.SetActive(false);
			this.loading_Image.transform.DOKill();
		} 
		catch 
		{
			Utility.DebugLog("Banner download complete but gameobject is no found.");
		}
	}

	private void UpdateLimitGachaCount()
	{
		this.amount_obj.SetActive(true);
		// The cases are tried in order. Free pulls left, or none left with a daily limit of 0,
		// show the free count; for example, 2 left of 3 shows "2 / 3". Next, a remaining daily
		// limit that is not -1 shows, for example, "3 / 5". Friend-point gachas show the player's
		// points with no " / " part. A limit of -1 hides the counter, and any other case leaves
		// the earlier text visible.
		if (this.gachaData.daily_free_last_count > 0 || (this.gachaData.daily_free_last_count == 0 && this.gachaData.daily_limit_count == 0))
		{
			this.SetAmount(this.gachaData.daily_free_last_count, this.gachaData.daily_free_count, Localization.GetString("023000006", false));
			return;
		}
		if (this.gachaData.daily_limit_last_count >= 0 && this.gachaData.daily_limit_count != -1)
		{
			this.SetAmount(this.gachaData.daily_limit_last_count, this.gachaData.daily_limit_count, Localization.GetString("023000023", false));
			return;
		}
		if (this.gachaData.consumption == (int)ENUM.Currency.friend_point)
		{
			this.SetAmount(MonoBehaviourSingleton<GameAPI>.Instance.GetPlayer_Me().user_data.friend_point, 0, Localization.GetString("023000041", false));
			return;
		}
		if (this.gachaData.daily_limit_count == -1)
		{
			this.amount_obj.SetActive(false);
		}
	}

	private void SetAmount(int last_count, int limit_count, string title)
	{
		string value = string.Empty;
		string countColor = string.Empty;
		// A limit of 0 or less drops the " / limit" suffix, as the friend-point case relies on.
		string limitText = (limit_count > 0) ? (" / " + limit_count) : string.Empty;
		// A remaining count of zero is drawn red and any other count white.
		countColor = ((last_count == 0) ? this.redColor : this.whiteColor);
		value = countColor + last_count + this.endColor + limitText;
		MonoBehaviourSingleton<ObjValueManager>.Instance.SetText(this.amount_obj, title, value);
	}

	private void OnClickFunction(GameObject btn)
	{
		if (btn == this.rewardList_btn)
		{
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
			// The popup receives this banner's reward_list.
			MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.GachaInfo, this.gachaData.reward_list);
			MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.GachaInfo);
			return;
		}
		if (!(btn == this.help_btn))
		{
			return;
		}
		if (MonoBehaviourSingleton<GameAPI>.Instance.GetLogin().system_guard)
		{
			MonoBehaviourSingleton<AudioManager>.Instance.PlayEffect("sys_ui_con02");
			MonoBehaviourSingleton<PanelManager>.Instance.SetPopPanelInfo(ENUM.PopPanelType.Information, new object[]
			{
				this.gachaData.gacha_series_id
			});
			MonoBehaviourSingleton<PanelManager>.Instance.ShowPopPanel(ENUM.PopPanelType.Information);
		}
	}
}
