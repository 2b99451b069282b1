/*
 * Maps string keys to Unit_Data; equip_info reads a JSON array of int arrays.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Player_Unit{
    public Dictionary<string, Unit_Data> unit_data;

    /// <summary>
    /// AIManager.GenerateEnemy builds one by hand with only lv set.
    /// </summary>
    public class Unit_Data{
      public int lv;
      public int star_lv;
      public int quality_lv;
      public int power;
      public int favorite_lv;
      public int favorite_exp;
      public int[] skill_info;
      public int[][] equip_info;
    }
  }
}
