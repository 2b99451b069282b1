/*
 * stage_loot is a jagged array: a JSON array of arrays of Stage_Loot rows.
 */
namespace APIClass{
  public class Player_Stage_Sweep{
    public Stage_Loot[][] stage_loot;
    public bool shop_mystic_is_active;

    public class Stage_Loot{
      public string reward_id;
      public int quantity;
      public int reward_type;
    }
  }
}
