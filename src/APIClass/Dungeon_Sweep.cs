/*
 * dungeon_loot and bonus_loot are two arrays of the same Dungeon_Loot row type.
 */
namespace APIClass{
  public class Dungeon_Sweep{
    public Dungeon_Loot[] dungeon_loot;
    public Dungeon_Loot[] bonus_loot;

    public class Dungeon_Loot{
      public int reward_type;
      public int quantity;
      public string reward_id;
    }
  }
}
