// Stand-in for UnityEngine.UI.Extensions.ScrollSnap (Unity UI Extensions): pages are the active items of the list, one a page.
namespace UnityEngine.UI.Extensions
{
	public class ScrollSnap : MonoBehaviour
	{
		public delegate void PageSnapChange(int page);

		public event PageSnapChange onPageChange;

		// The number of pages, at least one.
		public int MaxPage
		{
			get
			{
				ScrollRect[] scroll = GetComponents<ScrollRect>();
				Transform list = scroll.Length > 0 && scroll[0].content != null ? scroll[0].content : transform;
				int items = 0;
				for (int i = 0; i < list.childCount; i++)
					if (list.GetChild(i).gameObject.activeSelf) items++;
				return System.Math.Max(items, 1);
			}
		}

		// Goes to `page` and raises onPageChange; a page out of range is ignored. No scrolling is shown.
		public void ChangePage(int page)
		{
			if (page < 0 || page >= MaxPage) return;
			onPageChange?.Invoke(page);
		}
	}
}
