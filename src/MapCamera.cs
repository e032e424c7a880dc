/*
 * Drives a 2D map camera from touch, mouse, keyboard and a zoom slider, and passes clicks on to
 * People and RoomItem objects. Update runs touch drag and pinch zoom first, then WASD panning,
 * then click picking, then following, so an active follow's Lerp is applied after the frame's
 * other moves. Touch dragging depends on IsMoveCameraByDrag: following and item choosing switch it
 * off, and EndFollow switches it back on. chooseObj is shared by click picking and ChooseFX. The
 * camera's orthographic size is kept in step with the sun mask through SunMaskSizeZoom.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class MapCamera : MonoSingletonBase<MapCamera>
{
    public bool IsMoveCameraByDrag
    {
        get
        {
            return isMoveCameraByDrag;
        }
        set
        {
            isMoveCameraByDrag = value;
        }
    }

    /// <summary>
    /// Setting this also sets drag to its opposite, so choosing an item freezes touch dragging and
    /// clearing the choice allows it again.
    /// </summary>
    public bool IsChooseItem {
        get
        {
            return isChooseItem;
        }
        set
        {
            isChooseItem = value;
            IsMoveCameraByDrag = !IsChooseItem;
        }
    } 

    public LayerMask trafficLightLayerMask;
    public LayerMask CarLayerMask;
    public LayerMask ChooseClickLayerMask;

    GameObject chooseObj;

    string chooseType;

    public float cameraMoveSpeed = 1f;

    public float minZoom = 15;
    public float maxZoom = 90;
    public float ZoomSpeed = 10;

    public float mouseMoveRatio = 100;

    float sunMaskSizeZoom = 10;
    public float SunMaskSizeZoom
    {
        get
        {
            return sunMaskSizeZoom;
        }
        set
        {
            sunMaskSizeZoom = value;
            // Scale is relative to the sprite's scale at size 10; for example a value of 30 gives
            // three times sunMaskScale, and 5 gives half of it.
            float zoomRadio = SunMaskSizeZoom / 10;
            sunMaskSprite.transform.localScale = sunMaskScale * zoomRadio;
        }
    }

    public Slider mapSizeSlider;

    public SpriteRenderer sunMaskSprite;

    GameObject followObj;

    [SerializeField]
    float followSpeed = 10;

    bool isChooseItem;

    bool isMoveCameraByDrag = true;

    float touchZoomRate = 1;

    bool IsZoom;

    float DoubleTouchCurrDis;
    float DoubleTouchLastDis;

    Vector3 SingleTouchCurrPos;
    Vector3 SingleTouchBeginPos;
    Vector3 CurrCameraPos;

    Vector2 FirstClickPos;

    public float[] moveLimits;

    RaycastHit hit;

    // Use this for initialization
    void Start()
    {
        // Captured before any zoom, so SunMaskSizeZoom scales from the sprite's starting size;
        // this overwrites whatever sunMaskScale was serialized with.
        sunMaskScale = sunMaskSprite.transform.localScale;

        // Matching the slider range to minZoom..maxZoom keeps slider values inside the same range
        // that pinch zoom clamps to.
        mapSizeSlider.minValue = minZoom;
        mapSizeSlider.maxValue = maxZoom;

    }

    // Update is called once per frame
    void Update()
    {
        MoveByTouch();
        UpdateCameraMove();
        GetClickItem();
        FollowSomeOne();

    }
    bool IsPointerOverUIObject()
    {
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
        List<RaycastResult> results = new List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        // Only the topmost raycast result counts. The pointer is over UI when that hit's raycaster
        // module name contains "Canvas", and the callers then skip map input.
        if (results.Count > 0)
        {
            if (results[0].module.ToString().Contains("Canvas"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        else
        {
            return false;
        }
    }
    public void GetClickItem()
    {
        //是否点击
        if (Input.GetMouseButtonDown(0)&&!IsPointerOverUIObject())
        {
            // A click counts only if press and release land on the same People or RoomItem
            // collider. The press stores the hit object in chooseObj, and the release below
            // compares against it.
            Vector2 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // A short 0.1-unit ray from the pointer's world point, limited to
            // ChooseClickLayerMask, picks the collider there; a hit with any other tag leaves
            // chooseObj unchanged.
            RaycastHit2D hit2D = Physics2D.Raycast(mouseWorldPos, new Vector2(0.1f, 0.1f), 0.1f, ChooseClickLayerMask);
            if (hit2D.collider != null)
            {
                if (hit2D.collider.CompareTag("People"))
                {
                    chooseObj = hit2D.collider.gameObject;
                }
                else if (hit2D.collider.CompareTag("RoomItem"))
                {
                    chooseObj = hit2D.collider.gameObject;
                }
            }

        }
        else if (Input.GetMouseButtonUp(0) && !IsPointerOverUIObject())
        {
            Vector2 mouseWorldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            RaycastHit2D hit2D = Physics2D.Raycast(mouseWorldPos, new Vector2(0.2f, 0.2f), 0.1f, ChooseClickLayerMask);
            if (hit2D.collider != null)
            {
                if (hit2D.collider.CompareTag("People"))
                {
                    // A release over a different object does nothing. On a match, the object's own
                    // click handler runs, and chooseObj keeps its value afterwards.
                    if (hit2D.collider.gameObject == chooseObj)
                    {
                        hit2D.collider.GetComponent<People>().OnClickPeople();
                    }
                }
                else if (hit2D.collider.CompareTag("RoomItem"))
                {
                    if (hit2D.collider.gameObject == chooseObj)
                    {
                        hit2D.collider.GetComponent<RoomItem>().OnClickRoomItem();
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获取范围内人物
    /// </summary>
    /// <param name="pointPos"></param>
    /// <param name="radius"></param>
    /// <returns></returns>
    public List<People> GetRangePeopels(Vector3 pointPos, float radius)
    {
        List<People> rangePeoples = new List<People>();

        // No layer mask is passed, so every layer is searched. The result is a new list, empty
        // when nothing is in range, and an object with several colliders can appear more than
        // once.
        Collider2D[] colliders = Physics2D.OverlapCircleAll(pointPos, radius);
        if (colliders.Length > 0)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].gameObject.tag == "People" && colliders[i].gameObject.GetComponent<People>() != null)
                {
                    rangePeoples.Add(colliders[i].gameObject.GetComponent<People>());
                }
            }
        }
        return rangePeoples;
    }
    public List<GameObject> GetRangeItems(Vector3 pointPos, float radius,List<string> checkTags)
    {
        List<GameObject> gameObjects = new List<GameObject>();

        Collider2D[] colliders = Physics2D.OverlapCircleAll(pointPos, radius);
        if (colliders.Length > 0)
        {
            for (int i = 0; i < colliders.Length; i++)
            {
                // Keeps any collider whose tag is in checkTags. A null checkTags throws once a
                // collider is found, and an object with several colliders is added once per
                // collider.
                if (checkTags.Contains( colliders[i].gameObject.tag))
                {
                    gameObjects.Add(colliders[i].gameObject);
                }
            }
        }
        return gameObjects;
    }

    /// <summary>
    /// 结束点击，取消选择
    /// </summary>
    public void EndChoose()
    {
        // Passing null clears chooseObj and chooseType. "NULL" matches neither type branch, so
        // timeFirstChoose keeps its value.
        ChooseFX(null, "NULL");
    }

    /// <summary>
    /// Counts seconds since the last ClickToFollow call; FollowSomeOne advances it every frame.
    /// </summary>
    float followTimer = 0;
    [SerializeField]
    float doubleClickInterval = 1;
    GameObject lastFollowObj;
    public void ClickToFollow(GameObject _followObj)
    {
        print("Followtimer:" + followTimer);
        // Two calls with the same object less than doubleClickInterval apart start following. With
        // the default of 1, clicking A at 0 s and again at 0.6 s follows A; clicking A, B, A
        // compares the second A against B, so nothing happens.
        if (lastFollowObj == _followObj)
        {
            print("两次点击对象相同" + followTimer);

            if (followTimer < doubleClickInterval)
            {
                SetCameraFollow(_followObj);
            }
            // The timer resets on every call, so a third quick click is measured from the second.
            followTimer = 0;
        }
        else
        {

            followTimer = 0;
        }
        lastFollowObj = _followObj;
    }

    /// <summary>
    /// 跟随对象
    /// </summary>
    /// <param name="_followObj"></param>
    public void SetCameraFollow(GameObject _followObj)
    {
        // Drag is switched off by FollowSomeOne on the next frame, not here, and only for targets
        // tagged People or RoomItem.
        followObj = _followObj;
    }
    /// <summary>
    /// 结束跟随
    /// </summary>
    public void EndFollow()
    {
        followObj = null;
        // Drag has to be re-enabled here because FollowSomeOne turns it off every frame while
        // following.
        IsMoveCameraByDrag = true;
    }
    /// <summary>
    /// 跟随对象
    /// </summary>
    void FollowSomeOne()
    {
        // The timer runs even when nothing is followed, so ClickToFollow measures real elapsed
        // time between clicks.
        followTimer += Time.deltaTime;
        if (followObj != null)
        {
            // A target with any other tag stays in followObj but neither moves the camera nor
            // turns off drag. A destroyed target compares equal to null under Unity's object
            // equality, so following stops, but drag stays off until EndFollow.
            if (followObj.tag == "People" || followObj.tag == "RoomItem")
            {
                IsMoveCameraByDrag = false;

                Vector3 followObjPos = followObj.transform.position;

                // Only the depth is changed: the result has the target's x and y at the camera's
                // current z.
                Vector3 newPos = followObjPos + new Vector3(0, 0, -followObjPos.z + transform.position.z);
                // The step is followSpeed × deltaTime, about 0.17 at 10 and 60 fps. Lerp clamps
                // steps above 1, so at low frame rates the camera snaps.
                this.transform.position = Vector3.Lerp(this.transform.position, newPos, followSpeed * Time.deltaTime);
            }
        }
    }

    /// <summary>
    /// 强制移动
    /// </summary>
    /// <param name="forcePos"></param>
    public void ForceItem(Vector3 forcePos)
    {
        // Jumps without easing and keeps the camera's depth; an active follow pulls the camera
        // back toward its target on the next frame.
        this.transform.position = new Vector3(forcePos.x, forcePos.y, transform.position.z);
    }

    public void ChooseFX(GameObject _choosedObj, string _chooseType)
    {
        //设置新对象前判断，是否是第二次选择同一个

        if (chooseObj != null)
        {
            // Only the Car type has behaviour: choosing the same car again within 0.5 s of the
            // previous Car choice sets IsChooseItem, which also stops dragging.
            if (chooseType == "TrafficLight")
            {
            }
            else if (chooseType == "Car")
            {
                if (_choosedObj == chooseObj)
                {
                    // For example, a car chosen at 2.0 s and again at 2.3 s gives 0.3 s, which is
                    // under 0.5, so it counts as a double choice; a second choice at 2.6 s would
                    // not.
                    if (Time.time - timeFirstChoose < 0.5f)
                    {
                        IsChooseItem = true;
                    }
                }
               
            }
        }

        // The new choice is stored only after the comparison above, which needs the previous
        // chooseObj and chooseType.
        chooseObj = _choosedObj;
        chooseType = _chooseType;

        if (chooseType == "TrafficLight")
        {
        }
        else if (chooseType == "Car")
        {
            // Every Car choice restarts the window, so the gap is measured between consecutive Car
            // choices.
            timeFirstChoose = Time.time; 
        }
    }
    private float timeFirstChoose;

    void PressMove()
    {
       
    }
    void UpdateCameraMove()
    {
        // Each held key pans at cameraMoveSpeed world units per second on its axis, independent of
        // frame rate. Opposite keys cancel, and two perpendicular keys move the camera diagonally
        // about 1.41 times as fast.
        if (Input.GetKey(KeyCode.W)&&CheckMoveLimit())
        {
            transform.position += new Vector3(0, cameraMoveSpeed, 0) * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.S) && CheckMoveLimit())
        {
            transform.position -= new Vector3(0, cameraMoveSpeed, 0) * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.A) && CheckMoveLimit())
        {
            transform.position -= new Vector3(cameraMoveSpeed, 0, 0) * Time.deltaTime;
        }
        if (Input.GetKey(KeyCode.D) && CheckMoveLimit())
        {
            transform.position += new Vector3(cameraMoveSpeed, 0, 0) * Time.deltaTime;
        }
    }

    bool CheckMoveLimit()
    {
        return true;
    }
    void MoveByTouch()
    {
        // Touches over UI are ignored entirely, including pinch zoom.
        if (Input.touchCount > 0 && !IsPointerOverUIObject())
        {
            if (IsMoveCameraByDrag)
            {
                if (Input.touchCount == 1)
                {
                    // The drag is anchored at touch start. The finger's world point and the camera
                    // position are stored together, and later moves are measured from them.
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        Touch m_Touch = Input.GetTouch(0);

                        SingleTouchBeginPos = Camera.main.ScreenToWorldPoint(m_Touch.position);

                        CurrCameraPos = transform.position;
                    }

                }
                if (Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Moved)
                    {
                        Touch m_Touch = Input.GetTouch(0);
                        SingleTouchCurrPos = Camera.main.ScreenToWorldPoint(m_Touch.position);

                        // The target is the starting camera position minus mouseMoveRatio times
                        // the finger's world offset. With a ratio of 100, an offset of (0.02, 0)
                        // puts the target 2 units left of the start. Each frame covers 5% of the
                        // remaining gap, about 0.1 units on the first frame, so the easing rate
                        // depends on frame rate.
                        transform.position = Vector3.Lerp(transform.position, CurrCameraPos - mouseMoveRatio * (SingleTouchCurrPos - SingleTouchBeginPos), 0.05f);


                    }
                }

            }


            // Pinch runs even while dragging is disabled, because it sits outside the
            // IsMoveCameraByDrag check.
            if (Input.touchCount > 1)
            {
                // A new pinch measures from where its fingers land.
                if (Input.GetTouch(0).phase == TouchPhase.Began || Input.GetTouch(1).phase == TouchPhase.Began)
                {
                    DoubleTouchLastDis = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                }
                if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved)
                {
                    Touch m_Touch0 = Input.GetTouch(0);
                    Touch m_Touch1 = Input.GetTouch(1);

                    DoubleTouchCurrDis = Vector2.Distance(m_Touch0.position, m_Touch1.position);
                    // Only the sign is used. Each moving frame steps the size by touchZoomRate,
                    // and spreading the fingers shrinks the size, which zooms in.
                    float distance = DoubleTouchCurrDis - DoubleTouchLastDis;
                    float cameraSize = Camera.main.orthographicSize;
                    cameraSize += distance > 0 ? -touchZoomRate : touchZoomRate;
                    // With touchZoomRate 1 and size 40, spreading gives 39 and pinching gives 41.
                    // The result is held within minZoom..maxZoom, 15..90 by default.
                    cameraSize = Mathf.Clamp(cameraSize, minZoom, maxZoom);
                    // When a slider exists, the new size goes only into its value; the camera size
                    // and sun mask are set directly only in the branch without a slider.
                    if (mapSizeSlider != null)
                    {
                        mapSizeSlider.value = cameraSize;
                    }
                    else
                    {
                        Camera.main.orthographicSize = cameraSize;

                        SunMaskSizeZoom = cameraSize;
                    }
                    // Storing this distance makes the next moving frame compare against it, so
                    // each step reacts to the latest finger movement.
                    DoubleTouchLastDis = DoubleTouchCurrDis;
                }

            }
        }
    }
    public void OnSliderValueChange()
    {
        // Applies the slider value to both the camera's orthographic size and the sun mask so the
        // two stay matched; mapSizeSlider must be assigned when this runs.
        Camera.main.orthographicSize = mapSizeSlider.value;

        SunMaskSizeZoom = mapSizeSlider.value;
    }

    public GraphicRaycaster graphicRaycaster;
    public Vector3 sunMaskScale;
}
