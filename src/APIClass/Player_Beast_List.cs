/*
 * Maps each string key to a Beast_Data; saturation_end_timestamp is a long, the other numbers
 * ints.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Player_Beast_List{
    public Dictionary<string, Beast_Data> beast_data;

    public class Beast_Data{
      public int quality_lv;
      public bool is_unlock;
      public bool can_unlock;
      public int lv;
      public long saturation_end_timestamp;
    }
  }
}
