/*
 * The map's scroll view. horizontalDamping scales each sideways drag step: ScrollRectSnap lowers
 * it to 0.1 when the map is dragged past its ends, so the map gives way slowly there.
 */
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRectUI : ScrollRect
    {
        public float horizontalDamping = 1f;

        public override void OnDrag(PointerEventData eventData)
        {
            if (content == null)
            {
                base.OnDrag(eventData);
                return;
            }
            float before = content.anchoredPosition.x;
            base.OnDrag(eventData);
            Vector2 position = content.anchoredPosition;
            position.x = before + (position.x - before) * horizontalDamping;
            content.anchoredPosition = position;
        }
    }
}
