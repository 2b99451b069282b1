/*
 * Nested reply: daily_reward_data is an object holding the single bool today_sign_in.
 */
namespace APIClass{
  public class Event_Get_Sign_In_Form{
    public Daily_Reward_Data daily_reward_data;

    public class Daily_Reward_Data{
      public bool today_sign_in;
    }
  }
}
