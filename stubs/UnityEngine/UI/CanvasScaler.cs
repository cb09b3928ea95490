// Stand-in for UnityEngine.UI.CanvasScaler: present on canvases; nothing is laid out here.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour { }
}
