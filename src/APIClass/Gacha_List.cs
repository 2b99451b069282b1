/*
 * Holds gacha_list, an array of series rows; each series nests a Gachas array and a Reward_List
 * array, all read from JSON by field name.
 */
namespace APIClass{
  public class Gacha_List{
    public Gacha_List_Data[] gacha_list;

    public class Gacha_List_Data{
      public string gacha_series_id;
      public int machine_type;
      public string title;
      public string title_color_1;
      public string title_color_2;
      /// <summary>
      /// Each Gachas entry carries its own gacha_id beside frequency, state and cost.
      /// </summary>
      public Gachas[] gachas;
      public int daily_free_last_count;
      public int daily_free_count;
      public int daily_limit_count;
      public int daily_limit_last_count;
      public int consumption;
      public string reception_item_id;
      public bool could_use_reception_item;
      public long end_time;
      public string inner_bn;
      public string additional_text;
      public Reward_List[] reward_list;
    }

    public class Gachas{
      public int frequency;
      public int state;
      public int cost;
      public string gacha_id;
    }

    /// <summary>
    /// Its keys are id, type, quantity, lv and sequence, unlike the reward_id and reward_type rows
    /// of other replies, so those classes cannot read it.
    /// </summary>
    public class Reward_List{
      public string id;
      public int type;
      public int quantity;
      public int lv;
      public int sequence;
    }
  }
}
