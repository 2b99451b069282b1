/*
 * Holds userinfo_data, one JSON object with a nested Nickname, the int array unit_list and several
 * leader_unit fields.
 */
namespace APIClass{
  public class Player_User_Info{
    public Userinfo_Data userinfo_data;

    public class Userinfo_Data{
      public Nickname nickname;
      public string signature;
      public int unit_total_power;
      public int level;
      public string guild_name;
      public string main_stage;
      /// <summary>
      /// A string, while the three leader_unit_ levels after it are ints.
      /// </summary>
      public string leader_unit;
      public int leader_unit_lv;
      public int leader_unit_star_lv;
      public int leader_unit_quality_lv;
      public int[] unit_list;
      public int rename_cost;
      public string used_team_id;
    }
  }
}
