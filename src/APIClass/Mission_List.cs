/*
 * Two levels of string keys: refresh_type maps to Refresh_Type, whose mission_data maps to each
 * Mission_State.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Mission_List{
    public Dictionary<string, Refresh_Type> refresh_type;

    public class Refresh_Type{
      public Dictionary<string, Mission_State> mission_data;
    }

    public class Mission_State{
      public int status;
      public int progress;
    }
  }
}
