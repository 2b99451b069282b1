/*
 * Holds remaining_count and a City_Info per string key, each only an int lv.
 */
using System.Collections.Generic;

namespace APIClass{
  public class System_Corps_War_Def_City_Info{
    public int remaining_count;
    public Dictionary<string, City_Info> city_info;

    public class City_Info{
      public int lv;
    }
  }
}
