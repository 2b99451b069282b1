/*
 * Each click on this object re-enables its Animation component and replays the ButtonShake clip,
 * stopping any other clip first.
 */
using UnityEngine;
using ElneRo;
using UnityEngine.UI;

public class ButtonShake : MonoBehaviour
{
    // Use this for initialization
    void Start ()
    {
        EventListener.Get(this.gameObject).onClick += Shake;
    }

    void Shake (GameObject btn)
    {
        btn.GetComponent<Animation>().enabled = true;
        btn.GetComponent<Animation>().Play("ButtonShake",PlayMode.StopAll);
    }
}
