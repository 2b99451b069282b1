/*
 * A reply body with the single int atk_hp, read by name.
 */
namespace APIClass{
  public class System_Attack_Building{
    public int atk_hp;
  }
}
