/*
 * AIManager.GenerateSupport reads support_unit_data.unit_id and passes it to
 * CharacterStatManager.ConvertToData.
 */
namespace APIClass{
  public class Player_Enter_Stage{
    public Support_Unit_Data support_unit_data;

    public class Support_Unit_Data{
      public string unit_id;
    }
  }
}
