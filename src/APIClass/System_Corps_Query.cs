/*
 * Maps string keys to CorpsList_Data rows read from JSON by field name.
 */
using System.Collections.Generic;

namespace APIClass{
  public class System_Corps_Query{
    public Dictionary<string, CorpsList_Data> corps_query_data;

    public class CorpsList_Data{
      public string corps_name;
      public string corps_icon;
      public int corps_level;
      public string corps_info;
      public int corps_type;
      public int application_type;
      public int level_limit;
      public int persons;
      public int max_persons;
      /// <summary>
      /// A nested Nickname object; a plain string at this key cannot be read into it.
      /// </summary>
      public Nickname corpsmaster_nickname;
    }
  }
}
