// Stands in for UnityEngine.EventSystems.EventSystem: the current one; nothing is drawn, so a raycast hits nothing.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }

        protected override void OnEnable() { base.OnEnable(); current = this; }

        protected override void OnDisable() { if (current == this) current = null; base.OnDisable(); }

        public void RaycastAll(PointerEventData eventDataCurrentPosition, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
    }
}
