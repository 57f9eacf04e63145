// Stand-in for Unity's event system (UnityEngine.UI.dll): see README.md.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static readonly List<EventSystem> enabledSystems = new List<EventSystem>();
        GameObject selected;

        // The first enabled EventSystem.
        public static EventSystem current => enabledSystems.Count > 0 ? enabledSystems[0] : null;

        public GameObject currentSelectedGameObject => selected;

        // The input module on the same object, while it is active.
        public BaseInputModule currentInputModule
        {
            get
            {
                BaseInputModule m = GetComponent<BaseInputModule>();
                return m != null && m.isActiveAndEnabled ? m : null;
            }
        }

        public void SetSelectedGameObject(GameObject selected) { this.selected = selected; }

        void OnEnable() { enabledSystems.Add(this); }
        void OnDisable() { enabledSystems.Remove(this); }
    }

    public abstract class BaseInputModule : MonoBehaviour { }

    public class StandaloneInputModule : BaseInputModule { }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    // What a host hands to a click handler.
    public class PointerEventData { }
}
