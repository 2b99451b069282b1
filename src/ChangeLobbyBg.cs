/*
 * Cycles the lobby background through the backgrounds textures, and closes the door animation when
 * the option button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using ElneRo;

public class ChangeLobbyBg : MonoBehaviour
{
    public GameObject option_btn;
    public Texture[] backgrounds;
    public RawImage bg_rawImage;
    public Animation door_animation;
    private int bg_index;

    // Use this for initialization
    void Start ()
    {
        EventListener.Get(option_btn).onClick += CloseDoor;	
	}

    public void ChangeBg()
    {
        // The index moves forward and wraps to 0 after the last texture. With three textures it
        // runs 1, 2, 0, 1, so the first call skips index 0, because the field starts at 0.
        bg_index = bg_index + 1 >= backgrounds.Length ? 0 : bg_index + 1;
        bg_rawImage.texture = backgrounds[bg_index];
    }

    void CloseDoor(GameObject btn)
    {
        door_animation.enabled = true;
        door_animation.Play("CloseDoor", PlayMode.StopAll);
    }

}	
