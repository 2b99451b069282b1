/*
 * Four plain fields read from JSON: received_status is an int, the rest strings.
 */
namespace APIClass{
  public class Event_First_Transaction{
    public int received_status;
    public string bubble_text;
    public string icon;
    public string icon_text;
  }
}
