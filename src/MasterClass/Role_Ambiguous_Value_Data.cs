namespace MasterClass
{
	public class Role_Ambiguous_Value_Data
	{
	}
}
