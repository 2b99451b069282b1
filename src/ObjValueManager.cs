/*
 * Fills the title and value Text children of a UI row, found by name through Utility.GetComponent.
 */
using ElneRo;
using UnityEngine;
using UnityEngine.UI;

public class ObjValueManager : MonoBehaviourSingleton<ObjValueManager>
{
    public void SetText(GameObject go, string title, string value)
    {
        Utility.GetComponent<Text>(go, "Title_Text").text = title;
        // Rows without a Value_Text child take the value in the first child of the Title_Text
        // object instead.
        if(Utility.GetComponent<Text>(go, "Value_Text") == null)
        {
            Utility.GetComponent<Text>(go, "Title_Text").transform.GetChild(0).GetComponent<Text>().text = value; 
        }
        else
        {
            Utility.GetComponent<Text>(go, "Value_Text").text = value;
        }
    }

    /// <summary>
    /// This overload expects Title_Text, Value_Text and PlusValue_Text all to exist.
    /// </summary>
    public void SetText(GameObject go, string title, string value, string plusValue)
    {
        Utility.GetComponent<Text>(go, "Title_Text").text = title;
        Utility.GetComponent<Text>(go, "Value_Text").text = value;
        Utility.GetComponent<Text>(go, "PlusValue_Text").text = plusValue;
    }
}
