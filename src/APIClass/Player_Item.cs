/*
 * A reply body mapping each string key of item_data to an int.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Player_Item{
    public Dictionary<string, int> item_data;
  }
}
