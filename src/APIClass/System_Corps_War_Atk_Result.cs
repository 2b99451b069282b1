/*
 * A reply body with the single bool is_data, read by name.
 */
namespace APIClass{
  public class System_Corps_War_Atk_Result{
    public bool is_data;
  }
}
