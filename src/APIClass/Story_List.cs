/*
 * A reply body whose check_point is a plain array of strings.
 */
namespace APIClass{
  public class Story_List{
    public string[] check_point;
  }
}
