/*
 * Holds support_friend_point and a Support_Data per string key, each with a nested Nickname.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Player_Stage_Support{
    public int support_friend_point;
    public Dictionary<string, Support_Data> support_data;

    public class Support_Data{
      public Nickname nickname;
      public bool is_friend;
      public int lv;
      /// <summary>
      /// A string here, as in Player_User_Info, but an int in Player_Me.User_Data.
      /// </summary>
      public string leader_unit;
      public int unit_star_lv;
      public int unit_quality_lv;
      public int unit_power;
      public bool is_today_used;
    }
  }
}
