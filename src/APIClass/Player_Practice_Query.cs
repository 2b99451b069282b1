/*
 * A two-level string-keyed dictionary ending in int values, read from one JSON object.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Player_Practice_Query{
    public Dictionary<string, Dictionary<string, int>> practice_data;
  }
}
