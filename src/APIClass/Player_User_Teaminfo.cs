/*
 * Holds teaminfo_data, an array of rows with unit_id and three int levels.
 */
namespace APIClass{
  public class Player_User_Teaminfo{
    public Teaminfo_Data[] teaminfo_data;

    public class Teaminfo_Data{
      public string unit_id;
      public int lv;
      public int star_lv;
      public int quality_lv;
    }
  }
}
