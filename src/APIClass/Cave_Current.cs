/*
 * Holds today_floor and an Enemy_List per string key; on a new object an absent key leaves its
 * field null.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Cave_Current{
    public int today_floor;
    public Dictionary<string, Enemy_List> enemy_list;

    public class Enemy_List{
      public double expired_at;
      public int last_fight_count;
    }
  }
}
