/*
 * Shows one creature slot in a list. SetInfo stores the key and calls RefreshUI, which fills the
 * frame, head image, rarity, lock or unlock icon and level from the creature master row, the
 * quality display row and the player's beast entry. Each property looks up its dictionary again on
 * every read using monsterKey, so SetInfo must run before RefreshUI or Update reads them. Update
 * shows or hides the meat marker every frame from the saturation end time. Reset clears the image
 * references.
 */
using System.Collections.Generic;

using MasterClass;
using ElneRo;

using UnityEngine;
using UnityEngine.UI;

using APIClass;

public class MythMonster_OneSlot : MonoBehaviour, IReset
{
	public Image frameImage;
	public RawImage monsterRawImage;
	public Image rarityImage;

	public GameObject noHaveObj;
	public GameObject ropeObj;

	public Image characterImage;
	public GameObject haveObj;

	public Text qualityText;
	public GameObject meatObj;
	public Text lvText;
	public GameObject redPointObj;

	string monsterKey;

	/// <summary>
	/// Quality levels below 12 load the baby head. For example, quality_lv 11 is a baby and 12 is
	/// an adult.
	/// </summary>
	const int ADULT_LV = 12;

	MasterClass.M_Creature_Data creatureData
	{
		get 
		{
			return MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.M_Creature_Data>>(ENUM.MasterData.m_creature_data, null)[monsterKey];
		}
	}

	MasterClass.Quality_Disp_Data quality_disp_data
	{
		get 
		{
			// This row is keyed by the beast's quality level as a string. For example, quality_lv
			// 5 reads the entry "5".
			return MasterDataManager.Instance.GetMaster_Data<Dictionary<string, MasterClass.Quality_Disp_Data>>(ENUM.MasterData.quality_disp_data, null)[beastData.quality_lv.ToString()];
		}
	}

	APIClass.Player_Beast_List.Beast_Data beastData
	{
		get 
		{
			return GameAPI.Instance.GetPlayer_Beast_List().beast_data[monsterKey];
		}
	}

	public void SetInfo(string _monsterKey)
	{
		monsterKey = _monsterKey;

		RefreshUI();
	}

	public void RefreshUI()
	{
		frameImage.sprite = SpriteManager.Instance.LoadSprite(CONST.CHARACTER_FRAME_BASE_SPRITE_NAME + quality_disp_data.equip_frame);

		bool isBaby = beastData.quality_lv < ADULT_LV;
		AssetBundleManager.Instance.LoadMythMonsterHead(monsterKey, isBaby, monsterRawImage);

		rarityImage.sprite = SpriteManager.Instance.GetRarityImage(creatureData.rarity);

		noHaveObj.SetActive(!beastData.is_unlock);

		var iconName = beastData.can_unlock ? "member_chr_unlock" : "equipment_icon_lock";
		characterImage.sprite = SpriteManager.Instance.LoadSprite(iconName);

		haveObj.SetActive(beastData.is_unlock);

		string quality = quality_disp_data.quality_tag;
		// Falls back to an empty string when StringCheck fails. The text is set but hidden on the
		// next line.
		quality = quality.StringCheck() ? quality : string.Empty;

		qualityText.text = quality;
		qualityText.gameObject.SetActive(false);

		lvText.text = "Lv." + beastData.lv;

		redPointObj.SetActive(false);
	}

	void Update()
	{
		if (beastData.is_unlock)
		{
			long endTime = beastData.saturation_end_timestamp;
			long nowTime = Utility.GetUtcTimestamp();

			long seconds12H = 60 * 60 * 12;
			long secDiff = endTime - nowTime;

			// For example, an end time 50,000 s ahead is more than 43,200 s, so the marker is
			// hidden. An end time already past gives a negative difference and shows it. The
			// activeSelf checks skip redundant SetActive calls each frame.
			if (secDiff <= seconds12H)
			{
				if(!meatObj.activeSelf)
					meatObj.SetActive(true);
			}
			else
			{
				if(meatObj.activeSelf)
					meatObj.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Only image references are cleared. Texts and toggled objects keep their state until the next
	/// RefreshUI.
	/// </summary>
	public void Reset()
	{
		frameImage.sprite = null;
		monsterRawImage.texture = null;
		rarityImage.sprite = null;
		characterImage.sprite = null;
	}
}
