// Stand-in for the Unity UI package (UnityEngine.UI, UnityEngine.EventSystems): widgets kept as state, pointer
// handler interfaces, and the UI mesh path (a graphic's quad passed through its BaseMeshEffects).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;

        public static UIVertex simpleVert = new UIVertex { color = new Color32(255, 255, 255, 255) };
    }
}

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler
    {
    }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }

    public interface IPointerClickHandler : IEventSystemHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class PointerEventData : BaseEventData
    {
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField]
        private Color m_Color = Color.white;
        private List<UIVertex> m_Vertices = new List<UIVertex>();

        public virtual Color color
        {
            get => m_Color;
            // The vertices are rebuilt even when the colour is unchanged; Unity's setter dirties
            // them only when the value differs.
            set
            {
                m_Color = value;
                SetVerticesDirty();
            }
        }

        public RectTransform rectTransform => (RectTransform)transform;

        // Not Unity API: the triangle stream after the mesh effects.
        public List<UIVertex> vertices
        {
            get
            {
                SetVerticesDirty();
                return m_Vertices;
            }
        }

        /// <summary>
        /// The mesh is rebuilt at once on every call, and for every graphic, Text included, it is a
        /// single quad over the rect. Unity only marks the graphic for a rebuild at the next canvas
        /// update, and its Text builds one quad per glyph.
        /// </summary>
        public virtual void SetVerticesDirty()
        {
            Rect r = rectTransform.rect;
            VertexHelper vh = new VertexHelper();
            Color32 c = color;
            vh.AddVert(new Vector3(r.xMin, r.yMin), c);
            vh.AddVert(new Vector3(r.xMin, r.yMax), c);
            vh.AddVert(new Vector3(r.xMax, r.yMax), c);
            vh.AddVert(new Vector3(r.xMax, r.yMin), c);
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
            foreach (BaseMeshEffect e in GetComponents<BaseMeshEffect>())
            {
                if (e.enabled)
                {
                    e.ModifyMesh(vh);
                }
            }
            m_Vertices = new List<UIVertex>();
            vh.GetUIVertexStream(m_Vertices);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        [SerializeField]
        private string m_Text = "";

        public virtual string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }
    }

    public class Image : MaskableGraphic
    {
        [SerializeField]
        private Sprite m_Sprite;

        public Sprite sprite
        {
            get => m_Sprite;
            set => m_Sprite = value;
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField]
        private bool m_Interactable = true;

        /// <summary>
        /// Only the serialized flag is read; Unity's Selectable also reports false when an
        /// enclosing CanvasGroup disallows interaction.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField]
        private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public ButtonClickedEvent onClick
        {
            get => m_OnClick;
            set => m_OnClick = value;
        }

        /// <summary>
        /// The event data is ignored here and in Toggle, so any pointer button clicks; Unity's
        /// Button and Toggle act only on the left button.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                m_OnClick.Invoke();
            }
        }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField]
        private bool m_IsOn;
        public ToggleEvent onValueChanged = new ToggleEvent();

        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn != value)
                {
                    m_IsOn = value;
                    onValueChanged.Invoke(value);
                }
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }
    }

    public class InputField : Selectable
    {
        [Serializable]
        public class OnChangeEvent : UnityEvent<string>
        {
        }

        [Serializable]
        public class SubmitEvent : UnityEvent<string>
        {
        }

        [SerializeField]
        private string m_Text = "";
        [SerializeField]
        private OnChangeEvent m_OnValueChanged = new OnChangeEvent();
        [SerializeField]
        private SubmitEvent m_OnEndEdit = new SubmitEvent();

        public SubmitEvent onEndEdit
        {
            get => m_OnEndEdit;
            set => m_OnEndEdit = value;
        }

        public string text
        {
            get => m_Text;
            set
            {
                value = value ?? "";
                if (m_Text != value)
                {
                    m_Text = value;
                    m_OnValueChanged.Invoke(value);
                }
            }
        }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField]
        private int m_Value;
        [SerializeField]
        private DropdownEvent m_OnValueChanged = new DropdownEvent();

        public DropdownEvent onValueChanged
        {
            get => m_OnValueChanged;
            set => m_OnValueChanged = value;
        }

        /// <summary>
        /// The value is stored as given; Unity's Dropdown clamps it to the index range of its
        /// options.
        /// </summary>
        public int value
        {
            get => m_Value;
            set
            {
                if (m_Value != value)
                {
                    m_Value = value;
                    m_OnValueChanged.Invoke(value);
                }
            }
        }
    }

    public class VerticalLayoutGroup : UIBehaviour
    {
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> verts = new List<UIVertex>();
        private readonly List<int> indices = new List<int>();

        public int currentVertCount => verts.Count;

        public void Clear()
        {
            verts.Clear();
            indices.Clear();
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i) => vertex = verts[i];
        public void SetUIVertex(UIVertex vertex, int i) => verts[i] = vertex;

        public void AddVert(Vector3 position, Color32 color)
        {
            UIVertex v = UIVertex.simpleVert;
            v.position = position;
            v.color = color;
            verts.Add(v);
        }

        public void AddTriangle(int a, int b, int c)
        {
            indices.Add(a);
            indices.Add(b);
            indices.Add(c);
        }

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices)
            {
                stream.Add(verts[i]);
            }
        }

        public void AddUIVertexTriangleStream(List<UIVertex> stream)
        {
            foreach (UIVertex v in stream)
            {
                indices.Add(verts.Count);
                verts.Add(v);
            }
        }
    }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic => GetComponent<Graphic>();
        public abstract void ModifyMesh(VertexHelper vh);
    }

    public class Shadow : BaseMeshEffect
    {
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField]
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField]
        private bool m_UseGraphicAlpha = true;

        public Color effectColor
        {
            get => m_EffectColor;
            set => m_EffectColor = value;
        }

        public Vector2 effectDistance
        {
            // The distance is stored as given; Unity's Shadow clamps each axis to ±600 and marks
            // the graphic dirty.
            get => m_EffectDistance;
            set => m_EffectDistance = value;
        }

        // Appends an untouched copy of verts[start..end) and turns the originals into the shifted, tinted shadow.
        protected void ApplyShadow(List<UIVertex> verts, Color32 color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                UIVertex vt = verts[i];
                verts.Add(vt);
                vt.position = new Vector3(vt.position.x + x, vt.position.y + y, vt.position.z);
                Color32 c = color;
                if (m_UseGraphicAlpha)
                {
                    c.a = (byte)(c.a * verts[i].color.a / 255);
                }
                vt.color = c;
                verts[i] = vt;
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
            {
                return;
            }
            List<UIVertex> list = new List<UIVertex>();
            vh.GetUIVertexStream(list);
            ApplyShadow(list, effectColor, 0, list.Count, effectDistance.x, effectDistance.y);
            vh.Clear();
            vh.AddUIVertexTriangleStream(list);
        }
    }
}
