/*
 * Computes an equipment item's stat from its master data: a base value plus per-level growth, a
 * star bonus from the rarity data and a quality bonus. Each growth is read by the name of the
 * item's stat type. The three public methods share this lookup and differ only in how quality is
 * applied. StatValue scales the sum by quality as a percentage, while RateValue and MSStatValue
 * add it, giving the same result.
 */
using MasterClass;
using ElneRo;
using UnityEngine;

public class EquipStatManager : MonoBehaviourSingleton<EquipStatManager>
{
    public float StatValue(string id, int level, int starLV, int qualityLV, ENUM.StatType type = ENUM.StatType.none)
    {
        var equip_data = DataManager.Instance.GetEquipData(id);
        var rarity_data = DataManager.Instance.GetEquipRarityData(starLV);
        var quality_data = DataManager.Instance.GetEquipQualityData(qualityLV);

        var common_type = (ENUM.StatType)equip_data.value_type;

        // Passing none accepts whatever stat the item has; any other type that differs from the
        // item's own yields 0.
        if (common_type == type || type == ENUM.StatType.none)
        {
            var stat = common_type.ToString();
            var grow = "_grow";

            var base_stat = equip_data.default_value;
            // Growth fields are looked up in each of the three data records by the stat type's
            // name plus "_grow".
            var equip_grow = Utility.GetValue<float>(equip_data, stat + grow);
            var star_grow = Utility.GetValue<float>(rarity_data, stat + grow);
            var quality_grow = Utility.GetValue<float>(quality_data, stat + grow);

            // Level 1 adds no per-level growth. Example: base 100, level 5, equip growth 10, star
            // growth 20, quality growth 5 gives (100 + 40 + 20) * 1.05 = 168.
            var total_Stat =
                (base_stat +
                ((level - 1) * equip_grow) + star_grow) * (1 + (quality_grow * 0.01f));

            return total_Stat;
        }

        return 0f;
    }

    public float RateValue(string id, int level, int starLV, int qualityLV, ENUM.StatType type = ENUM.StatType.none)
    {
        var equip_data = DataManager.Instance.GetEquipData(id);
        var rarity_data = DataManager.Instance.GetEquipRarityData(starLV);
        var quality_data = DataManager.Instance.GetEquipQualityData(qualityLV);

        var common_type = (ENUM.StatType)equip_data.value_type;

        if (common_type == type || type == ENUM.StatType.none)
        {
            var stat = common_type.ToString();
            var grow = "_grow";

            var base_stat = equip_data.default_value;
            var equip_grow = Utility.GetValue<float>(equip_data, stat + grow);
            var star_grow = Utility.GetValue<float>(rarity_data, stat + grow);
            var quality_grow = Utility.GetValue<float>(quality_data, stat + grow);

            // Quality is added here as a flat amount; the inputs from the StatValue example give
            // 100 + 40 + 20 + 5 = 165.
            var total_Stat =
                base_stat +
                ((level - 1) * equip_grow) + star_grow + quality_grow;

            return total_Stat;
        }

        return 0f;
    }

    public float MSStatValue(string id, int level, int starLV, int qualityLV, ENUM.StatType type = ENUM.StatType.none)
    {
        var equip_data = DataManager.Instance.GetEquipData(id);
        var rarity_data = DataManager.Instance.GetEquipRarityData(starLV);
        var quality_data = DataManager.Instance.GetEquipQualityData(qualityLV);

        var common_type = (ENUM.StatType)equip_data.value_type;

        if (common_type == type || type == ENUM.StatType.none)
        {
            var stat = common_type.ToString();
            var grow = "_grow";

            var base_stat = equip_data.default_value;
            var equip_grow = Utility.GetValue<float>(equip_data, stat + grow);
            var star_grow = Utility.GetValue<float>(rarity_data, stat + grow);
            var quality_grow = Utility.GetValue<float>(quality_data, stat + grow);

            var total_Stat =
                base_stat +
                ((level - 1) * equip_grow) + star_grow + quality_grow;

            return total_Stat;
        }

        return 0f;
    }

}
