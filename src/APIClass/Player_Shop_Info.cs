/*
 * A reply body with one long field, shop_mystic_expired_at, read from JSON.
 */
namespace APIClass{
  public class Player_Shop_Info{
    public long shop_mystic_expired_at;
  }
}
