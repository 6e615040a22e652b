/*
 * Holds a parent item and a DragType; the virtual ShowOnScene records the item and ignores pos,
 * which overrides may use.
 */
using UnityEngine;

public class DragToSceneInterface : MonoBehaviour
{

    public ItemInterface _parentItem;

    public virtual void ShowOnScene(Vector3 pos, ItemInterface parentItem)
    {
        _parentItem = parentItem;
    }

    public enum DragType
    {
        OnGround,
        OnEnemy,
        Normal,
        lily
    }

    public DragType dragType;
}
