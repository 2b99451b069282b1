/*
 * A reply body with one bool, is_activity, false on a new object without that key.
 */
namespace APIClass{
  public class Event_Get_Iap_List{
    public bool is_activity;
  }
}
