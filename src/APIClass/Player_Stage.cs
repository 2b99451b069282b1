/*
 * Holds deep_id and stage_data, string keys to Stage_Type_Data, whose stage maps string keys to
 * each Stage_State.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Player_Stage{
    public string deep_id;
    public Dictionary<string, Stage_Type_Data> stage_data;

    public class Stage_Type_Data{
      public Dictionary<string, Stage_State> stage;
    }

    public class Stage_State{
      public bool is_finished;
      public int sweep_count;
      public int charge_sweep_count;
      public int star;
    }
  }
}
