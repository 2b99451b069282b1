/*
 * Stage drop row; each Drop_List entry gives an item id, a count and a type.
 */
namespace MasterClass
{
	public class Stage_Drop_Data
	{
		public Drop_List[] drop_list;
	}
}
