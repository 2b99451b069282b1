/*
 * Maps string keys to Guardian_Data; AIManager.GenerateGuardianFakeAI takes one of these as input.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Player_Guardian{
    public Dictionary<string, Guardian_Data> guardian_data;

    public class Guardian_Data{
      public int guardian_lv;
      public int guardian_unlock;
      public int guardian_can_unlock;
    }
  }
}
