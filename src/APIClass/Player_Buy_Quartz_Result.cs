/*
 * A reply body with the single bool is_first_topup, read from JSON.
 */
namespace APIClass{
  public class Player_Buy_Quartz_Result{
    public bool is_first_topup;
  }
}
