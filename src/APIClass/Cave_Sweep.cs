/*
 * Maps each string key of receive_list to a Receive_List, whose reward_list array holds rows of
 * reward_id, quantity and reward_type.
 */
using System.Collections.Generic;

namespace APIClass{
  public class Cave_Sweep{
    public Dictionary<string, Receive_List> receive_list;

    public class Receive_List{
      public Reward_List[] reward_list;
    }

    public class Reward_List{
      public string reward_id;
      public int quantity;
      public int reward_type;
    }
  }
}
