/*
 * A reply body mapping each string key of quartz_data to an int.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Player_Query_Quartz{
    public Dictionary<string, int> quartz_data;
  }
}
