using System.Collections.Generic;

// In a namespace of its own name: GameLobby_Top imports APIClass.System_Corps_War_City_List.
namespace APIClass.System_Corps_War_City_List{
  public class System_Corps_War_City_List{
    public int stage;
    public int corps_war_apply_status;
    public bool is_read_war_report;
    public Dictionary<string, Corps_City_List> corps_city_list;

    public class Corps_City_List{
      public int button_status;
    }
  }
}
