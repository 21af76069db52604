// Stand-in for the Unity engine: the event system keeps the selected object and sends it OnSelect.
namespace UnityEngine.EventSystems
{
    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public class BaseEventData
    {
        internal BaseEventData()
        {
        }
    }

    public class EventSystem : Behaviour
    {
        [System.NonSerialized] internal GameObject selected;

        /// <summary>The event system of the active scene.</summary>
        public static EventSystem current
        {
            get
            {
                foreach (GameObject go in Engine.sceneObjects)
                {
                    EventSystem system = go.destroyed || !go.activeInHierarchy ? null : go.GetComponent<EventSystem>();
                    if (system != null && system.enabled)
                        return system;
                }
                return null;
            }
        }

        public void SetSelectedGameObject(GameObject selected)
        {
            // Unlike Unity, this stub sends no OnDeselect to the object losing selection; only the
            // newly selected object gets OnSelect.
            if (this.selected == selected)
                return;
            this.selected = selected;
            if (selected == null)
                return;
            foreach (Component c in selected.components.ToArray())
                if (c is ISelectHandler handler)
                    handler.OnSelect(new BaseEventData());
        }
    }
}
