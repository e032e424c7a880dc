/*
 * Shows the assigned People's name in a UI text, refreshing on Start and on each People
 * assignment.
 */
using UnityEngine;
using UnityEngine.UI;

public class Bed : MonoBehaviour
{
    public People People {
        get { return people; }
        // Only assignments through this setter refresh the label; changing the serialized field
        // directly does not.
        set {
            people = value;
            SetShow();
        }
    }
    public Text peopleNameText;
    [SerializeField]private  People people;


    void Start()
    {
        SetShow();
    }

    void SetShow()
    {
        if (People!=null)
        {
            peopleNameText.text = People.PeopleClass.PersonName;
        }
        else
        {
            peopleNameText.text = "无";
        }
    }
}
