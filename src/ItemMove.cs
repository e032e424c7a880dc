/*
 * Shows one item icon that slides to a target with DOTween and then returns itself to GameManage
 * for recycling. Setting ItemName loads the matching sprite through ItemManage. Start either plays
 * a one-second grow-and-destroy effect when IsJustPickFlag is set, or shows the sprite for
 * ItemName.
 */
using DG.Tweening;
using UnityEngine;

public class ItemMove : MonoBehaviour
{
    public SpriteRenderer itemIcon;

    private Vector3 fromPos;

    [SerializeField]
    private Vector3 toPos;

    private string itemName;

    private float timer = 0;

    private float speed = 1f;

    private bool isJustPickFlag;


    public Vector3 FromPos { get { return fromPos; } set { fromPos = value; } }
    public Vector3 ToPos { get { return toPos; } set { toPos = value; } }
    public float Speed { get { return speed; } set { speed = value; } }

    public string ItemName { get { return itemName; } set
        {
            // Only a changed name triggers a sprite lookup; an unknown name leaves the current
            // sprite in place.
            if (value != ItemName)
            {
                itemName = value;

                var sprite = MonoSingletonBase<ItemManage>.Instance.TryGetItemSprite(value);
                if (sprite != null)
                {
                    itemIcon.sprite = sprite;
                }
            }
        }
    }
    public bool IsJustPickFlag { get { return isJustPickFlag; } set { isJustPickFlag = value; } }


    /// <summary>
    /// Unity calls Start once per object, before its first Update, so the flag only matters if it
    /// is set before then.
    /// </summary>
    void Start()
    {
        if (IsJustPickFlag)
        {
            // Scales to five times the current size over one second, which matches the one-second
            // Destroy delay below.
            transform.DOScale(transform.localScale * 5, 1);
            Destroy(this.gameObject, 1f);
        }
        else
        {
            var sprite = MonoSingletonBase<ItemManage>.Instance.TryGetItemSprite(ItemName);
            itemIcon.sprite = sprite;
        } 
    }

    public void BeginMove(Vector3 toPos, float _time)
    {
        // Linear ease keeps a constant speed over _time seconds; on completion MoveOver hands the
        // object back through GameManage.RecycleItemMove.
        Tweener tweener = transform.DOMove(toPos, _time);
        tweener.SetEase(Ease.Linear);
        tweener.OnComplete(MoveOver);
    }

    void MoveOver()
    {
        MonoSingletonBase<GameManage>.Instance.RecycleItemMove(this);
    }

    public void SetMovePos(string itemName, Vector3 toPos, float speed, bool isJustPickFlag)
    {

        IsJustPickFlag = isJustPickFlag;
    }
}
