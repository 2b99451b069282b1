/*
 * Reply with uid and session strings and the system_guard flag.
 */
namespace APIClass{
  public class Login{
    public string uid;
    public string session;
    public bool system_guard;
  }
}
