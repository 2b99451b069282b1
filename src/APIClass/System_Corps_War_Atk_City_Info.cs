/*
 * A reply body with the single int remaining_count, read by name.
 */
namespace APIClass{
  public class System_Corps_War_Atk_City_Info{
    public int remaining_count;
  }
}
