/*
 * Maps string keys to Event_Stage_Data, each with end_at and a stage dictionary.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Player_Event_Stage{
    public Dictionary<string, Event_Stage_Data> stage_data;
    public string lobby_event_stage_icon_name;

    public class Event_Stage_Data{
      public long end_at;
      public Dictionary<string, Stage_State> stage;
    }

    /// <summary>
    /// Only is_finished; distinct from Player_Stage.Stage_State.
    /// </summary>
    public class Stage_State{
      public bool is_finished;
    }
  }
}
