/*
 * A reply body whose treasure_data is a plain array of strings.
 */
namespace APIClass{
  public class Player_Stage_Treasure_Info{
    public string[] treasure_data;
  }
}
