/*
 * Name object nested in several replies: the text str and the is_default flag.
 */
namespace APIClass{
  public class Nickname{
    public string str;
    public bool is_default;
  }
}
