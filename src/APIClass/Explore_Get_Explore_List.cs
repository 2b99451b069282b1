/*
 * A reply body whose unit_id_list is a plain array of strings.
 */
namespace APIClass{
  public class Explore_Get_Explore_List{
    public string[] unit_id_list;
  }
}
