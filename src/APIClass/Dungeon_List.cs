/*
 * Holds today_last_fight_count and a Stage_List per string key; each Stage_List carries its own
 * stage_id beside that key.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Dungeon_List{
    public int today_last_fight_count;
    public Dictionary<string, Stage_List> stage_list;

    public class Stage_List{
      public string stage_id;
      public int state;
      public int got_star;
      public string enemy_group;
      public string boss_tag_img;
    }
  }
}
