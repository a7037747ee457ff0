// Stands in for Unity's UI and event packages (UnityEngine.UI, UnityEngine.Events): only the
// members that src/ calls. A plain stand-in that lets the scripts run, not a rebuild of Unity.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
                call();
        }

        // An instantiated object gets its own event, with the listeners its original had.
        internal UnityEvent Copy() => new UnityEvent { listeners = new List<UnityAction>(listeners) };
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();

        public Image image => GetComponent<Image>();
    }

    public class RectOffset
    {
        public int top;
    }

    public class GridLayoutGroup : MonoBehaviour
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        public Constraint constraint;
        public int constraintCount;
        public RectOffset padding = new RectOffset();
        public Vector2 cellSize;
    }

    public class Scrollbar : MonoBehaviour { }

    public class ScrollRect : MonoBehaviour { }
}
