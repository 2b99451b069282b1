/*
 * Shows an enemy's level and head portrait, keeping the portrait hidden until its asset finishes
 * loading; Reset clears the texture for reuse.
 */
using MasterClass;
using ElneRo;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SimpleEnemy : MonoBehaviour, IReset
{
    public RawImage characterHead_RawImage;
    public Text lv_Text;

    Dictionary<string, Character_Data> master_Character;

    public void SetEnemyInfo(string id, int lv)
    {
        master_Character = MonoBehaviourSingleton<MasterDataManager>.Instance.GetMaster_Data<Dictionary<string, Character_Data>>(ENUM.MasterData.character_data, null);

        // Kept hidden until the load callback re-enables it, so no stale or empty texture shows
        // meanwhile.
        characterHead_RawImage.gameObject.SetActive(false);
        lv_Text.text = "Lv." + lv;

        // An id absent from the character master data throws KeyNotFoundException here.
        MonoBehaviourSingleton<AssetBundleManager>.Instance.LoadCharacterHead(master_Character[id].model_id, characterHead_RawImage,()=> 
        {
            characterHead_RawImage.gameObject.SetActive(true);
        });
    }

    public void Reset()
    {
        characterHead_RawImage.texture = null;
    }
}
