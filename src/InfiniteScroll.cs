/*
 * Runs a looping three-slot carousel over viewCount data pages. The three active children of
 * scrollView_grid sit at gridList positions item_width, 0 and -item_width, and gridIndex 1 is
 * centred. Drags, the left and right buttons and an optional 5-second auto-scroll call OnMove,
 * which only sets a target; Update then slides the grid toward it. On arrival, viewIndex wraps,
 * and CheckLastItem moves the end child to the other end and snaps the grid back to centre.
 * UpdateItem then renames the children to their data indices and invokes myEvent for each, so the
 * caller can refill them. Optional dots mark the current page.
 */
using System;
using System.Collections.Generic;
using ElneRo;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// A serializable UnityEvent&lt;int&gt;, so it can be shown and wired in the Unity inspector.
/// </summary>
[Serializable]
public class MyEvent : UnityEvent<int>
{ }

public class InfiniteScroll : MonoBehaviour
{
	/// <summary>
	/// Data index of the centred page, which wraps within 0 to the page count minus 1.
	/// </summary>
	public int viewIndex;
	public enum moveDir
	{
		NULL,
		LEFT,
		RIGHT
	}
	public GameObject pointSlot_obj;
	public GameObject left_btn;
	public GameObject right_btn;
	public GameObject scrollView_grid;
	public GameObject viewPoint_grid;
	public ScrollRect scrollview;
	public float item_width;
	public float item_height;
	public bool haveViewPoint;
	public bool haveLRButton;
	/// <summary>
	/// Gates both Update's movement and the buttons. SetViewControl sets it only when haveViewPoint
	/// is on; otherwise the inspector value stays.
	/// </summary>
	public bool isCanScrol = false;
	public float autoScrolTime;
	private bool isTouch;
	private Vector3 startScrollPos;
	private Vector3 endScrollPos;
	private float moveStep = 50f;
	/// <summary>
	/// Counts the children active at Start; this class uses it as the number of slots.
	/// </summary>
	private int scrollviewItemCount = 0;
	private int viewPointItemCount = 0;
	private int viewCount = 0;
	private bool isLerp = false;
	private readonly string ITEM_OBJ_TAG = "POINT_OBJ";
	/// <summary>
	/// Index into gridList, where 1 is centred, 0 shows the left child and 2 shows the right child.
	/// </summary>
	private int gridIndex = 1;
	private moveDir _movetype = moveDir.NULL;
	/// <summary>
	/// Nothing in this class reassigns it, so auto-scroll always moves right.
	/// </summary>
	private moveDir autoScrolDir = moveDir.RIGHT;

	private List<GameObject> m_ItemObjList = new List<GameObject>();
	private List<Vector3> gridList = new List<Vector3>();

	public UnityAction<int> updateAction;
	public MyEvent myEvent = new MyEvent();

	private void Start()
	{
		// i runs 1, 0, -1, giving x positions item_width, 0 and -item_width.
		for (int i = 1; i > -2; i--)
		{
			gridList.Add(new Vector3(item_width * i, item_height, 0));
		}

		//計算scrollview數量
		for (int i = 0; i < scrollView_grid.transform.childCount; i++)
		{
			if (scrollView_grid.transform.GetChild(i).gameObject.activeSelf)
			{
				scrollviewItemCount++;
			}
		}

		EventListener.Get(scrollview.gameObject).onDragBegin += OnDragBeginFunction;
		EventListener.Get(scrollview.gameObject).onDragEnd += OnDragEndFunction;
		if (haveLRButton)
		{
			EventListener.Get(left_btn).onClick += OnClickFunction;
			EventListener.Get(right_btn).onClick += OnClickFunction;
		}
	}

	public void Reset()
	{
		// Stops auto-scroll and puts the placeholder sprite on every child's Banner_Image.
		this.CancelInvoke("AutoScrolBanner");

		for (int i = 0; i < scrollView_grid.transform.childCount; i++)
		{
			Utility.GetComponent<Image>(scrollView_grid.transform.GetChild(i).gameObject, "Banner_Image").sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite("common_bg_textframe");
		}
	}

	public void SetInfo(UnityAction<int> _updateAction, params object[] _data)
	{
		// _data[0] is the starting page and _data[1] the page count; CreateItems and
		// SetViewControl unbox _data[1] directly, so it must be a boxed int.
		viewIndex = Utility.LoadInt(_data[0]);
		// The callback of an earlier call is replaced, so only the latest one fills the pages.
		if (updateAction != null)
		{
			myEvent.RemoveListener(updateAction);
		}
		updateAction = _updateAction;
		myEvent.AddListener(updateAction);
		viewCount = Utility.LoadInt(_data[1]);
		UpdateItem();

		if (haveViewPoint)
		{
			CreateItems((int)_data[1]);
			// With one page or none, the dots, buttons and scrolling are all turned off.
			SetViewControl((int)_data[1] > 1 ? true : false);
			ChackViewPoint();
		}
	}

	public void AutoScroll()
	{
		// The first step comes after 5 seconds and then every 5 seconds, until Reset cancels it.
		this.InvokeRepeating("AutoScrolBanner", 5, 5);
	}

	private void Update()
	{
		if (isCanScrol)
		{
			if (isLerp)
			{
				// moveStep is a distance per frame: 50 units each frame.
				scrollView_grid.GetComponent<RectTransform>().localPosition = Vector3.MoveTowards(scrollView_grid.GetComponent<RectTransform>().localPosition, gridList[gridIndex], moveStep);
				// The position is snapped exactly once it is within 0.1, so the stop test does not
				// depend on float rounding.
				if (Vector3.Distance(scrollView_grid.GetComponent<RectTransform>().localPosition, gridList[gridIndex]) < 0.1f)
				{
					scrollView_grid.GetComponent<RectTransform>().localPosition = gridList[gridIndex];
					isLerp = false;
					scrollview.StopMovement();

					//有沒有viewPointslot操作狀態不同
					if (haveViewPoint)
					{
						ChackViewPoint();
					}
					else
					{
						if (_movetype == moveDir.LEFT)
						{
							viewIndex = (viewIndex - 1 < 0) ? viewCount - 1 : viewIndex - 1;
						}
						else if (_movetype == moveDir.RIGHT)
						{
							viewIndex = (viewIndex + 1 >= viewCount) ? 0 : viewIndex + 1;
						}
					}

					// Runs after viewIndex is updated, so UpdateItem names the children with the
					// new page.
					CheckLastItem();
					_movetype = moveDir.NULL;
				}
			}
		}
	}

	private void AutoScrolBanner()
	{
		// Skipped while a drag is in progress, since isTouch is set between drag begin and drag
		// end.
		if(!isTouch)
        {
			if (autoScrolDir == moveDir.LEFT)
			{
				OnMove(moveDir.LEFT);
			}
			else if (autoScrolDir == moveDir.RIGHT)
			{
				OnMove(moveDir.RIGHT);
			}
		}
	}

	//viepoint和LRbtn是否啟用
	private void SetViewControl(bool isEnabled)
	{
		viewPoint_grid.SetActive(isEnabled);
		if (haveLRButton)
		{
			left_btn.SetActive(isEnabled);
			right_btn.SetActive(isEnabled);
		}
		isCanScrol = isEnabled;
		GetComponent<ScrollRect>().enabled = isEnabled;
	}

	private void CreateItems(int count)
	{
		// The old dots go back to the pool before the new ones are spawned.
		MonoBehaviourSingleton<PoolManager>.Instance.DespawnList(ITEM_OBJ_TAG, m_ItemObjList);
		for (int i = 0; i < count; i++)
		{
			GameObject go = MonoBehaviourSingleton<PoolManager>.Instance.SpawnInList(ITEM_OBJ_TAG, pointSlot_obj, m_ItemObjList);
			go.SetActive(true);
		}
		viewPointItemCount = count;
	}

	private int GetViewPointCount()
	{
		return viewPointItemCount;
	}

	private int GetBannerCount()
	{
		return scrollviewItemCount;
	}

	private void ChackViewPoint()
	{
		if (_movetype == moveDir.LEFT)
		{
			// For example, with 4 dots, moving left from 0 goes to 3.
			viewIndex = (viewIndex - 1 < 0) ? GetViewPointCount() - 1 : viewIndex - 1; ;
		}
		else if (_movetype == moveDir.RIGHT)
		{
			viewIndex = (viewIndex + 1 >= GetViewPointCount()) ? 0 : viewIndex + 1;
		}

		for (int i = 0; i < GetViewPointCount(); i++)
		{
			string resource = (i == viewIndex) ? "gacha_icon_point01" : "gacha_icon_point02";
			// The dot for page i is child i + 1 of viewPoint_grid, and child 0 is left untouched.
			viewPoint_grid.transform.GetChild(i + 1).GetComponent<Image>().sprite = MonoBehaviourSingleton<SpriteManager>.Instance.LoadSprite(resource);
		}
	}

	//改變index
	private void UpdateItem()
	{
		int leftIndex;
		int rightIndex;

		// For example, with viewCount 5 and viewIndex 0, left is 4 and right is 1.
		leftIndex = (viewIndex - 1 < 0) ? viewCount - 1 : viewIndex - 1;
		rightIndex = (viewIndex + 1 > viewCount - 1) ? 0 : viewIndex + 1;

		scrollView_grid.transform.GetChild(1).name = viewIndex.ToString();
		// The centre page is always refreshed, and the neighbours only when there is more than one
		// page.
		myEvent.Invoke(viewIndex);

		if (viewCount > 1)
		{
			scrollView_grid.transform.GetChild(0).name = leftIndex.ToString();
			scrollView_grid.transform.GetChild(2).name = rightIndex.ToString();

			myEvent.Invoke(leftIndex);
			myEvent.Invoke(rightIndex);
		}
	}

	//改變畫面定位
	private void UpdateScrollView(int targetIndex, int newIndex)
	{
		// The reordered child now sits where the grid had slid to, so recentring at once leaves
		// the view the same.
		gridIndex = 1;
		scrollView_grid.GetComponent<RectTransform>().localPosition = new Vector3(0, item_height, 0);
		scrollView_grid.transform.GetChild(targetIndex).transform.SetSiblingIndex(newIndex);

		UpdateItem();
	}

	private void CheckLastItem()
	{
		if (gridIndex == 0)
		{
			// From gridIndex 0 the last child becomes first; from the last slot the first child
			// becomes last, so the shown child ends up in the middle.
			UpdateScrollView(GetBannerCount() - 1, 0);
		}
		else if (gridIndex == GetBannerCount() - 1)
		{
			UpdateScrollView(0, GetBannerCount() - 1);
		}
	}

	private void OnMove(moveDir dir)
	{
		isLerp = true;
		_movetype = dir;

		if (dir == moveDir.LEFT)
		{
			// Only the target changes here; Update does the movement. CheckLastItem returns
			// gridIndex to 1 after each arrival.
			gridIndex = (gridIndex - 1 >= 0) ? gridIndex - 1 : GetBannerCount() - 1;
		}
		else if (dir == moveDir.RIGHT)
		{
			gridIndex = (gridIndex + 1 < GetBannerCount()) ? gridIndex + 1 : 0;
		}
	}

	private void OnClickFunction(GameObject btn)
	{
		if (btn == left_btn)
		{
			// Clicks are ignored while a move is running or while scrolling is off.
			if (!isLerp && isCanScrol)
			{
				OnMove(moveDir.LEFT);

			}
		}
		else if (btn == right_btn)
		{
			if (!isLerp && isCanScrol)
			{
				OnMove(moveDir.RIGHT);

			}
		}
	}

	private void OnDragBeginFunction(GameObject go)
	{
		startScrollPos = Input.mousePosition;
		isTouch = true;
	}

	private void OnDragEndFunction(GameObject go)
	{
		this.isTouch = false;
		if (!isLerp)
		{
			endScrollPos = Input.mousePosition;
			RectTransform rectTransform = scrollView_grid.GetComponent<RectTransform>();
			// x is truncated to whole units.
			scrollView_grid.GetComponent<RectTransform>().localPosition = new Vector3((int)rectTransform.localPosition.x, rectTransform.localPosition.y, 0);

			// A leftward drag (start x larger) moves RIGHT, and a drag with no horizontal change
			// does not move.
			if (startScrollPos.x - endScrollPos.x > 0)
			{
				OnMove(moveDir.RIGHT);
			}
			else if (startScrollPos.x - endScrollPos.x < 0)
			{
				OnMove(moveDir.LEFT);
			}
		}
	}
}
