// Stand-in for UnityEngine.EventSystems.EventSystem and RaycastResult. There is no renderer and
// no physics, so no raycaster exists and a raycast hits nothing; pointer events reach objects
// through Engine.PointerDown/Up/Click/Enter/Exit, which name their target.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();

        // The last enabled event system.
        public static EventSystem current
        {
            get
            {
                systems.RemoveAll(s => s == null);
                return systems.Count > 0 ? systems[systems.Count - 1] : null;
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            systems.Add(this);
        }

        protected override void OnDisable()
        {
            systems.Remove(this);
            base.OnDisable();
        }

        // Fills results front to back with what lies under eventData.position: nothing here.
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
        }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }
}
