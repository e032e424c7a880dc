/*
 * Answers tile queries against the Tilemap on the same GameObject.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

public class TileMapManage : MonoSingletonBase<TileMapManage>
{
    /// <summary>
    /// 判断地块是否相邻
    /// </summary>
    /// <param name="position"></param>
    /// <param name="tilemap"></param>
    /// <returns></returns>
    public bool IsNeighbour(Vector3Int position, ITilemap tilemap)
    {
        TileBase tileBase = tilemap.GetTile(position);
        if (tileBase == null) return false;
        // True only when the given tilemap has a tile at this cell and it is the same TileBase
        // asset that this object's Tilemap holds there.
        return tileBase == GetComponent<Tilemap>().GetTile(position);
    }

    /// <summary>
    /// 判断鼠标是否在地图地块内
    /// </summary>
    public bool IsInTileMap(Vector3 postion)
    {
        // Converts the world position to a cell; any tile at that cell counts as inside.
        Vector3Int gridPosition = GetComponent<Tilemap>().WorldToCell(postion);
        TileBase tileBase = GetComponent<Tilemap>().GetTile(gridPosition);
        if (tileBase != null)
        { 
            return true;
        }
        return false;
    }
}
