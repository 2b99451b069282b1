/*
 * Holds the draw_list rows, each with reward_id, reward_type, reward_qty and reward_lv, and the
 * is_wards flag.
 */
namespace APIClass{
  public class Gacha_Draw{
    public Draw_List[] draw_list;
    public bool is_wards;

    public class Draw_List{
      public string reward_id;
      public int reward_type;
      public int reward_qty;
      public int reward_lv;
    }
  }
}
