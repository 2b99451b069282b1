/*
 * A reply body mapping each string key of trans_data to a string.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Trans_Data{
    public Dictionary<string, string> trans_data;
  }
}
