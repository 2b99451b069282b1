/*
 * Nested spot_list object whose only field is the bool sevenday, read by name.
 */
namespace APIClass{
  public class System_Spot_List{
    public Spot_List spot_list;

    public class Spot_List{
      public bool sevenday;
    }
  }
}
