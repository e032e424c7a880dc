// Stand-in for Unity's UnityEngine.UI controls and UnityEngine.Events (UnityEvent, UnityAction): state and events, no layout or drawing.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
    /// <summary>
    /// Imitates Unity's events and UI controls as state only. Value setters clamp, skip unchanged
    /// values and then raise their UnityEvent, whose listeners run one by one through Engine.Guard.
    /// Layout, masking and drawing classes only hold fields.
    /// </summary>
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();
        public void RemoveAllListeners() => calls.Clear();
        /// <summary>
        /// Always 0 here, whereas Unity counts the listeners set in the Inspector.
        /// </summary>
        public int GetPersistentEventCount() => 0;

        // Each listener runs guarded: an exception is logged and the next listener still runs.
        protected void Raise(params object[] args)
        {
            foreach (var d in calls.ToArray()) Engine.Guard(() => d.DynamicInvoke(args));
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { if (call != null) calls.Add(call); }
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() => Raise();
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { if (call != null) calls.Add(call); }
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg0) => Raise(arg0);
    }
}

namespace UnityEngine.UI
{
    using UnityEngine.Events;

    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
        public Material material;
        public RectTransform rectTransform => (RectTransform)transform;
    }

    public abstract class MaskableGraphic : Graphic { }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class Font : Object { }

    public class Text : MaskableGraphic
    {
        public string text = "";
        public int fontSize = 14;
        public Font font;
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public bool supportRichText = true;
        public override string ToString() => text;
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite;
        public Type type;
        public FillMethod fillMethod;
        public bool preserveAspect;
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        /// <summary>
        /// Empty here, whereas Unity resizes the rect to the sprite's size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class RawImage : MaskableGraphic { }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public Graphic targetGraphic;
        public Image image { get => targetGraphic as Image ?? GetComponent<Image>(); set => targetGraphic = value; }

        // A click reaches the control only when it and every CanvasGroup above it let it through.
        public bool IsInteractable()
        {
            if (!interactable || !enabled || !isActiveAndEnabled) return false;
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                {
                    if (!g.interactable || !g.blocksRaycasts) return false;
                    if (g.ignoreParentGroups) return true;
                }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick = new ButtonClickedEvent();
        public void Click() { if (IsInteractable()) onClick.Invoke(); }
    }

    public class Toggle : Selectable
    {
        [Serializable] public class ToggleEvent : UnityEvent<bool> { }
        public ToggleEvent onValueChanged = new ToggleEvent();
        public ToggleGroup group;
        bool on = true;
        public bool isOn
        {
            get => on;
            set { if (on == value) return; on = value; onValueChanged.Invoke(value); }
        }
        public void SetIsOnWithoutNotify(bool value) => on = value;
    }

    public class ToggleGroup : UIBehaviour { public bool allowSwitchOff; }

    public class Slider : Selectable
    {
        [Serializable] public class SliderEvent : UnityEvent<float> { }
        public SliderEvent onValueChanged = new SliderEvent();
        public bool wholeNumbers;
        float min, max = 1f, val;
        public float minValue { get => min; set { min = value; this.value = val; } }
        public float maxValue { get => max; set { max = value; this.value = val; } }
        public float value { get => val; set => Set(value, true); }
        public float normalizedValue { get => max == min ? 0 : (val - min) / (max - min); set => this.value = min + value * (max - min); }
        public void SetValueWithoutNotify(float v) => Set(v, false);
        void Set(float v, bool notify)
        {
            v = Mathf.Clamp(v, min, max);
            if (wholeNumbers) v = Mathf.Round(v);
            if (v == val) return;
            val = v;
            if (notify) onValueChanged.Invoke(v);
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable] public class ScrollEvent : UnityEvent<float> { }
        public ScrollEvent onValueChanged = new ScrollEvent();
        public float size = 0.2f;
        float val;
        public float value { get => val; set { var v = Mathf.Clamp01(value); if (v == val) return; val = v; onValueChanged.Invoke(v); } }
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public float verticalNormalizedPosition = 1f, horizontalNormalizedPosition;
    }

    public class Dropdown : Selectable
    {
        [Serializable] public class OptionData
        {
            public string text;
            public Sprite image;
            public OptionData() { }
            public OptionData(string text) { this.text = text; }
        }
        [Serializable] public class DropdownEvent : UnityEvent<int> { }
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();
        public Text captionText;
        int val;
        public int value
        {
            get => val;
            set
            {
                if (options.Count > 0) value = Mathf.Clamp(value, 0, options.Count - 1);
                if (val == value) return;
                val = value;
                RefreshShownValue();
                onValueChanged.Invoke(value);
            }
        }
        public void AddOptions(List<string> items) => options.AddRange(items.Select(s => new OptionData(s)));
        public void AddOptions(List<OptionData> items) => options.AddRange(items);
        public void ClearOptions() => options.Clear();
        public void RefreshShownValue() { if (captionText != null && val >= 0 && val < options.Count) captionText.text = options[val].text; }
    }

    public class InputField : Selectable
    {
        [Serializable] public class OnChangeEvent : UnityEvent<string> { }
        [Serializable] public class SubmitEvent : UnityEvent<string> { }
        public enum ContentType { Standard, Autocorrected, IntegerNumber, DecimalNumber, Alphanumeric, Name, EmailAddress, Password, Pin, Custom }
        public OnChangeEvent onValueChanged = new OnChangeEvent();
        public SubmitEvent onEndEdit = new SubmitEvent();
        public ContentType contentType;
        public int characterLimit;
        public Text textComponent;
        public Graphic placeholder;
        string val = "";
        public string text
        {
            get => val;
            // The text is stored as given: characterLimit and contentType are not applied, whereas
            // Unity's InputField truncates and validates text that is set.
            set { var v = value ?? ""; if (v == val) return; val = v; onValueChanged.Invoke(v); }
        }
        /// <summary>
        /// isFocused is always false and ActivateInputField does nothing, whereas Unity focuses the
        /// field for typing.
        /// </summary>
        public bool isFocused => false;
        public void ActivateInputField() { }
    }

    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize, ConstantPhysicalSize }
        public ScaleMode uiScaleMode;
        public Vector2 referenceResolution = new Vector2(800, 600);
        public float matchWidthOrHeight;
    }

    public class GraphicRaycaster : BaseRaycaster
    {
        public bool ignoreReversedGraphics = true;
        public override Camera eventCamera
        {
            get
            {
                var canvas = GetComponent<Canvas>();
                return canvas == null || canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera ?? Camera.main;
            }
        }
    }

    public class LayoutGroup : UIBehaviour { public RectOffset padding = new RectOffset(); public float spacing; }
    public class HorizontalLayoutGroup : LayoutGroup { }
    public class VerticalLayoutGroup : LayoutGroup { }
    public class GridLayoutGroup : LayoutGroup { public Vector2 cellSize = new Vector2(100, 100); }
    public class ContentSizeFitter : UIBehaviour { }
    public class LayoutElement : UIBehaviour { public float minWidth = -1, minHeight = -1, preferredWidth = -1, preferredHeight = -1; }
    public class Mask : UIBehaviour { public bool showMaskGraphic = true; }
    public class Outline : UIBehaviour { public Color effectColor = Color.black; }
    public class Shadow : UIBehaviour { public Color effectColor = Color.black; }
}

namespace UnityEngine
{
    using UnityEngine.UI;

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    [Serializable]
    public class RectOffset { public int left, right, top, bottom; }

    public class Canvas : Behaviour
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public bool overrideSorting;
        public RenderMode renderMode;
        public Camera worldCamera;
        public float scaleFactor = 1f;
    }

    public class CanvasGroup : Behaviour
    {
        float a = 1f;
        public float alpha { get => a; set => a = Mathf.Clamp01(value); }
        public bool interactable = true, blocksRaycasts = true, ignoreParentGroups;
    }
}
