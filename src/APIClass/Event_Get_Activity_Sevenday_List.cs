/*
 * A reply body with one long field, activity_receiving_end_at, read from JSON.
 */
namespace APIClass{
  public class Event_Get_Activity_Sevenday_List{
    public long activity_receiving_end_at;
  }
}
