/*
 * Each click on this object hides the current entry in units and shows the next one, wrapping from
 * the last entry back to the first.
 */
using UnityEngine;
using ElneRo;

public class ChangeUnit : MonoBehaviour
{
    public GameObject[] units;
    private int unit_index;

    // Use this for initialization
    void Start ()
    {
        EventListener.Get(this.gameObject).onClick += Change_Unit;
    }

    void Change_Unit(GameObject btn)
    {
        // unit_index starts at 0, so the first click hides units[0] and shows units[1].
        units[unit_index].SetActive(false);
        unit_index = unit_index + 1 >= units.Length ? 0 : unit_index + 1;
        units[unit_index].SetActive(true);
    }
}
