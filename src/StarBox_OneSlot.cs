using UnityEngine;
using UnityEngine.UI;
using ElneRo;

/// <summary>
/// Star treasure chest of an area; the slot object is named after its star_box_data key.
/// </summary>
public class StarBox_OneSlot : MonoBehaviour
{
	public Image boxImage;
	private const string BOX_CLOSED_IMG_NAME = "story_icon_starbox_off";
	private const string BOX_OPENED_IMG_NAME = "story_icon_starbox_on";

	/// <summary>
	/// Shows the chest closed until it has been opened (claimed).
	/// </summary>
	public void RefreshStarBoxUI()
	{
		ENUM.BoxOpenType boxOpenType = DataManager.Instance.GetBoxOpenType(gameObject.name);
		boxImage.sprite = SpriteManager.Instance.LoadSprite(boxOpenType == ENUM.BoxOpenType.Opened ? BOX_OPENED_IMG_NAME : BOX_CLOSED_IMG_NAME);
	}
}
