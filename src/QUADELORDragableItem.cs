/*
 * Forwards press and drag events received by an item to the assigned QUADELORDragable, so dragging
 * an item scrolls the list; unassigned, events are ignored.
 */
using UnityEngine;

// handle drag event of mutil grid
[AddComponentMenu("SIX/UI/DragableItem")]
public class QUADELORDragableItem : MonoBehaviour
{
    public QUADELORDragable  m_uiDragable;

    void OnPress(bool IsPressed)
    {
        if (null != m_uiDragable)
        {
            m_uiDragable.OnPress(IsPressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (null != m_uiDragable)
        {
            m_uiDragable.OnDrag(delta);
        }
    }
}
