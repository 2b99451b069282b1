/*
 * Holds receive_list, reward rows read by reward_id, reward_type, quantity and reward_lv.
 */
namespace APIClass{
  public class System_Corps_Building_Fund{
    public Receive_List[] receive_list;

    public class Receive_List{
      public string reward_id;
      public int reward_type;
      public int quantity;
      public int reward_lv;
    }
  }
}
