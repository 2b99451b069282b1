/*
 * A plain JSON reply; activity_end_at is a long, so values beyond int range fit.
 */
namespace APIClass{
  public class Event_Firstv2_Transaction{
    public bool view_status;
    public string icon;
    public string icon_text;
    public long activity_end_at;
  }
}
