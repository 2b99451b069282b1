/*
 * Maps string keys to int arrays in party_data, with use_party as an int.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Player_Party{
    public Dictionary<string, int[]> party_data;
    public int use_party;
  }
}
