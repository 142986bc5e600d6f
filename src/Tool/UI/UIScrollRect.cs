/*
 * A ScrollRect whose dragging can be switched off and whose drag state can be read or ended from
 * outside. While the block flag is set, begin and drag events are dropped, so the content stops
 * following the pointer. End events always pass through and clear the drag flag.
 */
using UnityEngine;

namespace Tool.UI
{
    /// <summary>
    /// 限制拖拽版sliderrect
    /// </summary>

    public class UIScrollRect : UnityEngine.UI.ScrollRect
    {
        // 拖拽控制标识
        private bool is_drag;
        //禁止拖拽标识
        private bool is_block_drag;

        // 拖拽控制标识访问器
        public bool IsDrag
        {
            get
            {
                return is_drag;
            }
        }

        //强制结束拖拽
        public void ForceEndDrag()
        {
            // A fresh PointerEventData on the current EventSystem is enough to run the end-drag
            // path, which clears IsDrag before the base ScrollRect handles the event.
            UnityEngine.EventSystems.PointerEventData tt_data = new UnityEngine.EventSystems.PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            this.OnEndDrag(tt_data);
        }

        //阻止拖拽
        public void BlockDrag(bool _is_block_drag)
        {
            is_block_drag = _is_block_drag;
        }

        public override void OnBeginDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (is_block_drag) return;

            is_drag = true;
            base.OnBeginDrag(eventData);
        }

        public override void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            is_drag = false;
            base.OnEndDrag(eventData);
        }

        public override void OnDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            if (is_block_drag) return;
            base.OnDrag(eventData);
        }
    }
}
