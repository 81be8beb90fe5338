// Stands in for Unity: UnityEngine.UI.Selectable and UnityEngine.EventSystems.EventSystem (selection only; nothing is drawn).
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        public enum Transition { None, ColorTint }

        public Transition transition = Transition.ColorTint;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        static EventSystem m_Current;

        public GameObject firstSelectedGameObject;
        public GameObject currentSelectedGameObject { get; private set; }

        // The one set last, else the first enabled event system of the scene (Unity registers them as
        // they are enabled).
        public static EventSystem current
        {
            get
            {
                if (m_Current == null || !m_Current.isActiveAndEnabled)
                {
                    m_Current = null;
                    foreach (EventSystem e in FindObjectsOfType<EventSystem>())
                        if (e.enabled) { m_Current = e; break; }
                }
                return m_Current;
            }
            set { m_Current = value; }
        }

        internal static void ResetState() { m_Current = null; }

        public void SetSelectedGameObject(GameObject selected)
        {
            currentSelectedGameObject = selected;
        }
    }
}
