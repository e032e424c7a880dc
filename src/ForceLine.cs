/*
 * Sizes this UI element's RectTransform to Width and Height. While FollowObj is set, it moves onto
 * that object about every 0.05 seconds and reapplies the size each time, so later Width or Height
 * changes take effect.
 */
using UnityEngine;

public class ForceLine : MonoBehaviour {

    [SerializeField]
    private float width;

    public float Width
    {
        get
        {
            return width;
        }

        set
        {
            width = value;
        }
    }

    [SerializeField]
    private float height;

    public float Height
    {
        get
        {
            return height;
        }

        set
        {
            height = value;
        }
    }

    private GameObject followObj;

    public GameObject FollowObj
    {
        get
        {
            return followObj;
        }

        set
        {
            followObj = value;
        }
    }

    void Start () {
        GetComponent<RectTransform>().sizeDelta = new Vector2(Width, Height);
    }
	
	float timer = 0;
	// Update is called once per frame
	void Update () {
        timer += Time.deltaTime;
        // The timer keeps growing while FollowObj is null, so the first follow after assignment
        // happens on the next frame.
        if (FollowObj!=null && timer>0.05f)
        {
            timer = 0;
            transform.position = FollowObj.transform.position;
            GetComponent<RectTransform>().sizeDelta = new Vector2(Width, Height);
        }
	}
}
