/*
 * Shows one area treasure chest and keeps its sprite, gold icon and waiting particle in step with
 * the box's open state read from DataManager. SetInfo stores the area type and box key, names the
 * GameObject after the key and refreshes. A click opens the treasure-box confirm popup with the
 * key, the type, the current sprite name and this component. The first refresh that finds a box
 * openable records its key in player prefs and plays a squash-and-open tween. A later refresh that
 * finds the key already there shows the opened state at once.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRo;
using DG.Tweening;

public class AreaBox_OneSlot : MonoBehaviourExtend, IReset {
	public Image boxImage;
	public GameObject goldImageObj;
	private string areaBoxKey;
	private ENUM.AreaType areaType;
	private const string BOX_OPENED_IMG_NAME = "battle_button_treasurechest2";
	private const string BOX_CLOSED_IMG_NAME = "battle_button_treasurechest1";
	private ENUM.BoxOpenType boxOpenType;
	private Sequence boxSequence;
	public ParticleSystem coin_particle;
	public GameObject waitForReceiveParticleObj;
	/// <summary>
	/// Used as the duration in seconds of the squash step in AreaBoxAnimation. BoxScaleSpeed2 is
	/// the duration of the return to full size.
	/// </summary>
	public float BoxScaleSpeed1;
	public float BoxScaleSpeed2;

	void Awake () {
		EventListener.Get (base.gameObject).onClick = (go) => {
			AudioManager.Instance.PlayEffect ("sys_ui_con02");
			// Passes the current sprite name, so the popup sees the chest closed or opened as it
			// stands when clicked.
			PanelManager.Instance.SetPopPanelInfo (ENUM.PopPanelType.TreasureBoxConfirm, areaBoxKey, areaType, boxImage.sprite.name, base.gameObject.GetComponent<AreaBox_OneSlot> (), null);
			PanelManager.Instance.ShowPopPanel (ENUM.PopPanelType.TreasureBoxConfirm);
		};
	}

	public void SetInfo (ENUM.AreaType _areaType, string _areaBoxKey) {
		areaType = _areaType;
		gameObject.name = _areaBoxKey;
		areaBoxKey = _areaBoxKey;
		RefreshAreaBoxUI ();
	}

	public void RefreshAreaBoxUI () {
		boxOpenType = DataManager.Instance.GetBoxOpenType (areaBoxKey);
		switch (boxOpenType) {
		case ENUM.BoxOpenType.CanNotOpen:
			boxImage.sprite = SpriteManager.Instance.LoadSprite (BOX_CLOSED_IMG_NAME);
			goldImageObj.SetActive (false);
			waitForReceiveParticleObj.SetActive (false);
			break;
		case ENUM.BoxOpenType.CanOpen:
			if (GameManager.Instance.PlayerPerfsContainKey (CONST.Player_Perfs_Key_Area_Box_Show_Ids + CONST.Player_Uid, areaBoxKey)) {
				boxImage.sprite = SpriteManager.Instance.LoadSprite (BOX_OPENED_IMG_NAME);
				goldImageObj.SetActive (true);
				waitForReceiveParticleObj.SetActive (true);
			} else {
				// The key is stored under the same per-player pref key the check above reads, so
				// this branch and its animation are meant for the first openable refresh.
				GameManager.Instance.SetPlayerPerfsValue (CONST.Player_Perfs_Key_Area_Box_Show_Ids + CONST.Player_Uid, areaBoxKey);
				AreaBoxAnimation ();
			}
			break;
		case ENUM.BoxOpenType.Opened:
			boxImage.sprite = SpriteManager.Instance.LoadSprite (BOX_OPENED_IMG_NAME);
			goldImageObj.SetActive (false);
			waitForReceiveParticleObj.SetActive (false);
			break;
		}
	}

	private void AreaBoxAnimation () {
		boxSequence = DOTween.Sequence ();
		// This callback runs first, so the chest starts closed and without gold even if it was
		// showing opened before.
		boxSequence.PrependCallback (() => {
			AnimationInit ();
		})
		.Append (boxImage.transform.DOScale (new Vector3 (1.2f, 0.7f, 1f), BoxScaleSpeed1))
		.Append (boxImage.transform.DOScale (new Vector3 (1f, 1f, 1f), BoxScaleSpeed2))
		.AppendCallback (() => {
			boxImage.sprite = SpriteManager.Instance.LoadSprite (BOX_OPENED_IMG_NAME);
			goldImageObj.SetActive (true);
			waitForReceiveParticleObj.SetActive (true);
			coin_particle.Play();
		});
	}

	private void AnimationInit () {
		boxImage.sprite = SpriteManager.Instance.LoadSprite (BOX_CLOSED_IMG_NAME);
		goldImageObj.SetActive (false);
	}

	public void Reset () {
		boxImage.sprite = null;
		// Kill(true) finishes the sequence at once without its callbacks (a sequence's callbacks run
		// only as it plays). boxSequence stays null until an animation has played.
		boxSequence.Kill (true);
	}
}
