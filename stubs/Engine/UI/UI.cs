// Stand-in for the engine's UI system (namespaces UnityEngine.UI and UnityEngine.EventSystems): widgets hold
// their values, pointer and drag events reach the IPointer*/I*Drag handlers the host sends them to, buttons
// click, input fields edit, scroll views move their content. Nothing is drawn.
using System;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    public class BaseEventData { }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public GameObject pointerPress;
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class EventSystem : Behaviour
    {
        public int pixelDragThreshold = 10;

        /// <summary>
        /// Looked up among loaded objects on each read and has no setter, while the engine keeps
        /// current as its enabled event system and lets code set it.
        /// </summary>
        public static EventSystem current => FindObjectOfType<EventSystem>();
    }

    public static class ExecuteEvents
    {
        /// <summary>Sends an event to every active handler of type T on the object; false when there was none.</summary>
        public static bool Execute<T>(GameObject target, BaseEventData eventData, Action<T, BaseEventData> functor) where T : IEventSystemHandler
        {
            var handlers = target.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToList();
            foreach (var h in handlers)
            {
                try { functor(h, eventData); }
                catch (Exception e) { Debug.LogException(e); }
            }
            return handlers.Count > 0;
        }
    }
}

namespace UnityEngine
{
    public class Canvas : Behaviour
    {
        public int sortingOrder;
    }
}

namespace UnityEngine.UI
{
    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void Start() { }
    }

    public class VertexHelper
    {
        public void Clear() { }
    }

    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get => m_Color; set => m_Color = value; }
        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetMaterialDirty() { }
        public virtual void SetVerticesDirty() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) => vh.Clear();
    }

    public abstract class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        public Sprite sprite;
        /// <summary>
        /// A plain field, so values outside 0..1 stay as set; the engine's fillAmount clamps to
        /// that range.
        /// </summary>
        public float fillAmount = 1f;
    }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public bool resizeTextForBestFit;
    }

    public class Outline : UIBehaviour
    {
        /// <summary>
        /// Opaque black here, while the engine's Outline starts at black with alpha 0.5.
        /// </summary>
        public Color effectColor = Color.black;
    }

    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        public bool interactable = true;

        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        /// <summary>
        /// No pointer-button check: any click reaches onClick, where the engine's Button answers
        /// only the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (isActiveAndEnabled && interactable) onClick.Invoke();
        }
    }

    public class InputField : Selectable
    {
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }

        public SubmitEvent onEndEdit = new SubmitEvent();
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public Text textComponent;
        [SerializeField] string m_Text = "";

        public string text
        {
            get => m_Text;
            // Invokes onValueChanged on every set, even when the text is unchanged; the engine's
            // InputField returns early when the value equals the current text.
            set
            {
                m_Text = value ?? "";
                if (textComponent != null) textComponent.text = m_Text;
                onValueChanged.Invoke(m_Text);
            }
        }

        /// <summary>A person types into the field and leaves it (the host's typing, not part of the engine's script API).</summary>
        public void Type(string value)
        {
            if (!interactable) return;
            text = value;
            onEndEdit.Invoke(m_Text);
        }
    }

    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content;
        public bool horizontal = true;
        public bool vertical = true;

        public virtual void OnBeginDrag(PointerEventData eventData) { }

        /// <summary>
        /// Adds the raw delta to the content's local position, with no bounds, elasticity, inertia
        /// or screen-to-local conversion, unlike the engine's ScrollRect.
        /// </summary>
        public virtual void OnDrag(PointerEventData eventData)
        {
            if (content == null) return;
            var d = eventData.delta;
            content.localPosition += new Vector3(horizontal ? d.x : 0, vertical ? d.y : 0, 0);
        }

        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    [Serializable]
    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public abstract class LayoutGroup : UIBehaviour
    {
        [SerializeField] protected RectOffset m_Padding = new RectOffset();
        public RectOffset padding { get => m_Padding; set => m_Padding = value; }

        public virtual void CalculateLayoutInputHorizontal() { }
        public abstract void CalculateLayoutInputVertical();

        /// <summary>The engine rebuilds layouts before a frame is drawn.</summary>
        void LateUpdate()
        {
            CalculateLayoutInputHorizontal();
            CalculateLayoutInputVertical();
            SetLayoutHorizontal();
            SetLayoutVertical();
        }
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }

        [SerializeField] Vector2 m_CellSize = new Vector2(100, 100);
        [SerializeField] Vector2 m_Spacing;
        [SerializeField] Constraint m_Constraint;
        [SerializeField] int m_ConstraintCount = 2;

        public Vector2 cellSize { get => m_CellSize; set => m_CellSize = value; }
        public Vector2 spacing { get => m_Spacing; set => m_Spacing = value; }
        public Constraint constraint { get => m_Constraint; set => m_Constraint = value; }
        public int constraintCount { get => m_ConstraintCount; set => m_ConstraintCount = value; }

        public override void CalculateLayoutInputVertical() { }

        /// <summary>Places the children in rows of cells, as the grid does.</summary>
        public override void SetLayoutHorizontal()
        {
            // Only FixedColumnCount wraps, and child sizes are never set. Flexible and
            // FixedRowCount put every active child in one row. With two columns, the fourth child
            // (i = 3) lands at column 1, row 1.
            int columns = constraint == Constraint.FixedColumnCount ? Mathf.Max(1, constraintCount) : int.MaxValue;
            int i = 0;
            foreach (Transform child in transform)
            {
                if (!child.gameObject.activeSelf) continue;
                int col = columns == int.MaxValue ? i : i % columns, row = columns == int.MaxValue ? 0 : i / columns;
                child.localPosition = new Vector3(padding.left + col * (cellSize.x + spacing.x), -(padding.top + row * (cellSize.y + spacing.y)), 0);
                i++;
            }
        }

        public override void SetLayoutVertical() { }
    }
}
