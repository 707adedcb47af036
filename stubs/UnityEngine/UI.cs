// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): the UI
// components hold their state; the player's clicks and pointer presses come from the host and
// reach Buttons, EventTriggers and pointer handlers as Unity's EventSystem hands them on; the
// screen is shown as text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>A listener set in the prefab: target, method and an optional argument.</summary>
    [Serializable]
    public class PersistentCall
    {
        public Object target;
        public string methodName;
        public string argument;
        public bool hasArgument;

        internal static bool Has(object o, string method)
        {
            return o.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Any(m => m.Name == method);
        }

        internal void Invoke(object eventArg, bool hasEventArg)
        {
            if (target == null) return;
            var methods = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == methodName).ToArray();
            MethodInfo method = hasArgument ? methods.FirstOrDefault(m => m.GetParameters().Length == 1)
                : methods.FirstOrDefault(m => m.GetParameters().Length == 0)
                  ?? (hasEventArg ? methods.FirstOrDefault(m => m.GetParameters().Length == 1) : null);
            if (method == null) { Debug.LogError("Invalid method " + methodName + " on " + target.GetType().Name); return; }
            object[] args = null;
            var ps = method.GetParameters();
            if (ps.Length == 1)
            {
                Type pt = ps[0].ParameterType;
                if (!hasArgument) args = new[] { eventArg };
                else if (pt == typeof(string)) args = new object[] { argument };
                else if (pt == typeof(bool)) args = new object[] { bool.Parse(argument) };
                else if (pt.IsEnum) args = new[] { Enum.Parse(pt, argument) };
                else args = new[] { Convert.ChangeType(argument, pt, CultureInfo.InvariantCulture) };
            }
            method.Invoke(target, args);
        }
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();
        [NonSerialized] protected List<Delegate> listeners = new List<Delegate>();

        internal void AddPersistent(PersistentCall call) { m_PersistentCalls.Add(call); }

        protected void InvokeAll(object arg, bool hasArg)
        {
            // An exception thrown inside a called method is logged and the later calls still run;
            // in Unity an exception from a listener leaves Invoke, and the calls after it don't
            // run.
            foreach (var call in m_PersistentCalls.ToArray())
            {
                try { call.Invoke(arg, hasArg); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
            foreach (var d in listeners.ToArray())
            {
                try { if (hasArg) d.DynamicInvoke(arg); else d.DynamicInvoke(); }
                catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            }
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { InvokeAll(null, false); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0) { InvokeAll(arg0, true); }
    }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public abstract class AbstractEventData { }
    public class BaseEventData : AbstractEventData
    {
        /// <summary>
        /// The event system is ignored here; in Unity it is kept and used for the data's input
        /// module and selected object.
        /// </summary>
        public BaseEventData(EventSystem eventSystem) { }
    }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
        public Vector2 position { get; set; }
        public Vector2 pressPosition { get; set; }
    }
    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        void OnEnable() { current = this; }
        void OnDisable() { if (current == this) current = null; }

        /// <summary>Nothing is drawn here, so no pointer is over a drawn object.</summary>
        public bool IsPointerOverGameObject() { return false; }
        /// <summary>
        /// The results list is always left empty; Unity fills it with the objects under the pointer
        /// position.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults) { raycastResults.Clear(); }
    }

    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerDown = 2, PointerUp = 3, PointerClick = 4 }

    public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        [Serializable] public class TriggerEvent : UnityEvent<BaseEventData> { }
        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID = EventTriggerType.PointerClick;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        /// <summary>
        /// Only down, up and click reach this trigger, so PointerEnter and PointerExit entries
        /// never run here, whereas Unity's EventTrigger also handles them.
        /// </summary>
        void Execute(EventTriggerType id, BaseEventData data)
        {
            foreach (var e in triggers.ToArray()) if (e.eventID == id && e.callback != null) e.callback.Invoke(data);
        }
        public void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
        public void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
        public void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;
        public virtual Color color { get { return m_Color; } set { m_Color = value; } }
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
        public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
        public void SetNativeSize()
        {
            if (m_Sprite != null && transform is RectTransform rt) rt.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] bool m_Interactable = true;
        public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (interactable && isActiveAndEnabled) m_OnClick.Invoke();
        }
    }

    public class Slider : Selectable
    {
        [SerializeField] float m_Value;
        /// <summary>
        /// The value is always held in 0 to 1 and no change event is raised; Unity clamps to the
        /// slider's minimum and maximum (0 and 1 by default) and invokes onValueChanged.
        /// </summary>
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }

    public class Scrollbar : Selectable
    {
        [SerializeField] float m_Value;
        /// <summary>
        /// No change event is raised here; Unity's Scrollbar invokes onValueChanged when the value
        /// changes.
        /// </summary>
        public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
    }

    public class ScrollRect : UIBehaviour
    {
    }

    public class Mask : UIBehaviour { }
}

namespace UnityEngine
{
    /// <summary>The root of a UI; the screen text lists the windows under each canvas.</summary>
    public sealed class Canvas : Behaviour { }
}

namespace UnityEngine.StandIn
{
    /// <summary>The player's input and the screen, for the host.</summary>
    public static class UserInput
    {
        /// <summary>A tap on the object at this path: pointer down, up and click.</summary>
        public static void Click(string path)
        {
            Engine.QueueInput(() =>
            {
                var go = Target(path);
                if (go == null) return;
                var data = new PointerEventData(EventSystem.current);
                Execute<IPointerDownHandler>(go, h => h.OnPointerDown(data));
                Execute<IPointerUpHandler>(go, h => h.OnPointerUp(data));
                if (!Execute<IPointerClickHandler>(go, h => h.OnPointerClick(data)))
                    Debug.LogWarning("click: nothing to click at " + path);
            });
        }

        public static void PointerDown(string path)
        {
            Engine.QueueInput(() =>
            {
                var go = Target(path);
                if (go != null) Execute<IPointerDownHandler>(go, h => h.OnPointerDown(new PointerEventData(EventSystem.current)));
            });
        }

        public static void PointerUp(string path)
        {
            Engine.QueueInput(() =>
            {
                var go = Target(path);
                if (go != null) Execute<IPointerUpHandler>(go, h => h.OnPointerUp(new PointerEventData(EventSystem.current)));
            });
        }

        static GameObject Target(string path)
        {
            var go = Engine.FindByPath(path);
            if (go == null) Debug.LogWarning("no active object at " + path);
            return go;
        }

        /// <summary>Hands the event to the nearest object, from the target up, that handles it.</summary>
        static bool Execute<T>(GameObject go, Action<T> handler) where T : class
        {
            for (Transform t = go.transform; t != null; t = t.m_Parent)
            {
                var targets = t.m_GameObject.components.OfType<T>().Where(c => ((Behaviour)(object)c).isActiveAndEnabled).ToArray();
                if (targets.Length == 0) continue;
                foreach (var h in targets)
                {
                    try { handler(h); } catch (Exception e) { Debug.LogException(e); }
                }
                return true;
            }
            return false;
        }

        /// <summary>The screen as text: each window under a canvas, with its active texts, buttons, images and sliders.</summary>
        public static string ScreenText()
        {
            var sb = new StringBuilder();
            var canvases = Engine.AllGameObjects().Where(g => g.activeInHierarchy && g.GetComponent<Canvas>() != null).ToList();
            foreach (var canvas in canvases)
                foreach (Transform win in canvas.transform)
                {
                    if (!win.m_GameObject.activeInHierarchy || win.GetComponent<Canvas>() != null) continue;
                    sb.Append('[').Append(Engine.ShownName(win)).Append(']').Append('\n');
                    Describe(win, "", sb);
                }
            return sb.ToString();
        }

        static void Describe(Transform t, string path, StringBuilder sb)
        {
            foreach (Transform ch in t)
            {
                if (!ch.m_GameObject.activeInHierarchy) continue;
                string p = (path.Length == 0 ? "" : path + "/") + Engine.ShownName(ch);
                var parts = new List<string>();
                var button = ch.GetComponent<Button>();
                if (button != null) parts.Add(button.interactable && button.enabled ? "[button]" : "[button off]");
                if (ch.GetComponent<EventTrigger>() != null) parts.Add("[press]");
                var image = ch.GetComponent<Image>();
                if (image != null && image.color.a <= 0) image = null;
                if (image != null && image.sprite != null) parts.Add("[image " + image.sprite.name + "]");
                if (image != null && image.fillAmount < 1f) parts.Add("[fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) + "]");
                var slider = ch.GetComponent<Slider>();
                if (slider != null) parts.Add("[slider " + slider.value.ToString("0.00", CultureInfo.InvariantCulture) + "]");
                var scroll = ch.GetComponent<Scrollbar>();
                if (scroll != null) parts.Add("[scroll " + scroll.value.ToString("0.00", CultureInfo.InvariantCulture) + "]");
                var text = ch.GetComponent<Text>();
                if (text != null && text.text.Length > 0 && text.color.a > 0) parts.Add("\"" + text.text.Replace("\n", "\\n") + "\"");
                if (parts.Count > 0) sb.Append("  ").Append(p).Append(' ').Append(string.Join(" ", parts)).Append('\n');
                Describe(ch, p, sb);
            }
        }
    }
}
