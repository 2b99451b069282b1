/*
 * Holds receive_list, an array of reward rows with id, type, quantity and lv.
 */
namespace APIClass{
  public class Mission_Achievement_Claim_All{
    public Receive_List[] receive_list;

    public class Receive_List{
      public string reward_id;
      public int reward_type;
      public int quantity;
      public int reward_lv;
    }
  }
}
