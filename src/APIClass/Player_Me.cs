/*
 * Holds user_data, the player's numbers read from one JSON object; nickname is a nested Nickname
 * object.
 */
namespace APIClass{
  public class Player_Me{
    public User_Data user_data;

    public class User_Data{
      public int level;
      public int exp;
      public int next_exp;
      public int vip_level;
      public int ap;
      public int ap_max;
      /// <summary>
      /// ap_surplus_timestamp is an int while ap_full_timestamp is a long; a JSON value outside int
      /// range makes the read throw.
      /// </summary>
      public int ap_surplus_timestamp;
      public int ap_restore_sec;
      public long ap_full_timestamp;
      public int gold;
      public int honor_gold;
      public int honor_silver;
      public int guild_gold;
      public int equip_frag_gold;
      public int exp_point;
      public int quartz;
      public int friend_point;
      public int skill_point;
      public string guild_name;
      public int leader_unit;
      public Nickname nickname;
      public int nickname_free;
    }
  }
}
