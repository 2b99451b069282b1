/*
 * Nested buy_quartz_order object with server_number and gameorder, both strings.
 */
namespace APIClass{
  public class Player_Buy_Quartz_Order{
    public Buy_Quartz_Order buy_quartz_order;

    public class Buy_Quartz_Order{
      public string server_number;
      public string gameorder;
    }
  }
}
