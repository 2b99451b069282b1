/*
 * A reply body with one bool, is_data, as in the attack result.
 */
namespace APIClass{
  public class System_Corps_War_Def_Result{
    public bool is_data;
  }
}
