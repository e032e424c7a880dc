/*
 * Stores a room type that can be set in the Unity inspector and exposes it through a read-write
 * property.
 */
using UnityEngine;

public class RoomFlag : MonoBehaviour
{
    [SerializeField]
    private RoomTypeEnum roomType;

    public RoomTypeEnum RoomType
    {
        get
        {
            return roomType;
        }

        set
        {
            roomType = value;
        }
    }
}
