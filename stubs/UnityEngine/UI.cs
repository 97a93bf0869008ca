// Stand-in for Unity's UI (UnityEngine.UI, EventSystems.UIBehaviour, CanvasGroup): components that keep their
// values and fire their events as Unity does; no layout, input routing or rendering. The host taps and holds.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    // Base class of the UI components. It declares no messages, so subclasses in src keep theirs.
    public abstract class UIBehaviour : MonoBehaviour
    {
    }
}

namespace UnityEngine
{
    public sealed class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;

        public bool interactable = true;

        public float alpha
        {
            get => m_Alpha;
            set => m_Alpha = Mathf.Clamp01(value);
        }
    }
}

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public Color color = Color.white;

        public RectTransform rectTransform => transform as RectTransform;
    }

    public class Image : Graphic
    {
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite;

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }
    }

    public class Text : Graphic
    {
        [SerializeField] private string m_Text = "";

        public string text
        {
            get => m_Text;
            set => m_Text = value ?? "";
        }
    }

    public class Selectable : UIBehaviour
    {
        [SerializeField] private bool m_Interactable = true;
        [SerializeField] private Image m_Image;
        private bool held;

        public bool interactable
        {
            get => m_Interactable;
            set => m_Interactable = value;
        }

        // Unity's targetGraphic as an Image; unset, the Image on the same object (what the editor assigns).
        public Image image
        {
            get => m_Image != null ? m_Image : GetComponent<Image>();
            set => m_Image = value;
        }

        // False also under a parent CanvasGroup (enabled) that is not interactable.
        public bool IsInteractable()
        {
            if (!m_Interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                CanvasGroup group = t.GetComponent<CanvasGroup>();
                if (group != null && group.enabled && !group.interactable)
                {
                    return false;
                }
            }
            return true;
        }

        // Host: the pointer goes down on (true) or up from (false) this selectable.
        public void SetHeld(bool value)
        {
            held = value;
        }

        protected bool IsPressed()
        {
            return held && isActiveAndEnabled && IsInteractable();
        }

        // Unity clears the pointer state when a selectable is disabled.
        protected void OnDisable()
        {
            held = false;
        }
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent
        {
        }

        private ButtonClickedEvent m_OnClick;

        public ButtonClickedEvent onClick
        {
            get => m_OnClick ??= new ButtonClickedEvent();
            set => m_OnClick = value;
        }

        // Host: a tap. As Unity's Press, onClick fires only when the button is active and interactable.
        public bool Click()
        {
            if (!isActiveAndEnabled || !IsInteractable())
            {
                return false;
            }
            onClick.Invoke();
            return true;
        }
    }

    public class Toggle : Selectable
    {
        public class ToggleEvent : UnityEvent<bool>
        {
        }

        [SerializeField] private bool m_IsOn;
        private ToggleEvent m_OnValueChanged;

        public ToggleGroup group;

        public ToggleEvent onValueChanged
        {
            get => m_OnValueChanged ??= new ToggleEvent();
            set => m_OnValueChanged = value;
        }

        // Fires onValueChanged when the value changes; in a group, turning one on turns the others off and the
        // last one on stays on unless the group allows switching off (Unity's Toggle.Set).
        public bool isOn
        {
            get => m_IsOn;
            set
            {
                if (m_IsOn == value)
                {
                    return;
                }
                m_IsOn = value;
                if (group != null && isActiveAndEnabled && (m_IsOn || (!group.AnyTogglesOn() && !group.allowSwitchOff)))
                {
                    m_IsOn = true;
                    group.NotifyToggleOn(this);
                }
                onValueChanged.Invoke(m_IsOn);
            }
        }
    }

    public class ToggleGroup : UIBehaviour
    {
        public bool allowSwitchOff;

        // Members are the active toggles whose group is this one (Unity registers enabled toggles).
        private List<Toggle> Members()
        {
            List<Toggle> members = new List<Toggle>();
            foreach (Toggle toggle in FindObjectsOfType<Toggle>())
            {
                if (toggle.group == this && toggle.isActiveAndEnabled)
                {
                    members.Add(toggle);
                }
            }
            return members;
        }

        internal bool AnyTogglesOn()
        {
            return Members().Exists(t => t.isOn);
        }

        internal void NotifyToggleOn(Toggle on)
        {
            foreach (Toggle toggle in Members())
            {
                if (toggle != on)
                {
                    toggle.isOn = false;
                }
            }
        }
    }

    public class Slider : Selectable
    {
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value;
        private SliderEvent m_OnValueChanged;

        public SliderEvent onValueChanged
        {
            get => m_OnValueChanged ??= new SliderEvent();
            set => m_OnValueChanged = value;
        }

        public float minValue
        {
            get => m_MinValue;
            set
            {
                m_MinValue = value;
                Set(m_Value);
            }
        }

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                Set(m_Value);
            }
        }

        // Clamped to [minValue, maxValue]; onValueChanged fires when the value changes.
        public float value
        {
            get => m_Value;
            set => Set(value);
        }

        private void Set(float input)
        {
            float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
            if (m_Value == newValue)
            {
                return;
            }
            m_Value = newValue;
            onValueChanged.Invoke(newValue);
        }
    }

    public class Dropdown : Selectable
    {
        public class DropdownEvent : UnityEvent<int>
        {
        }

        [SerializeField] private int m_Value;
        private DropdownEvent m_OnValueChanged;

        public DropdownEvent onValueChanged
        {
            get => m_OnValueChanged ??= new DropdownEvent();
            set => m_OnValueChanged = value;
        }

        // onValueChanged fires when the value changes. No options list: the host picks an index.
        public int value
        {
            get => m_Value;
            set
            {
                if (m_Value == value)
                {
                    return;
                }
                m_Value = value;
                onValueChanged.Invoke(m_Value);
            }
        }
    }

    public class Scrollbar : Selectable
    {
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content;
        public Scrollbar verticalScrollbar;

        // Nothing scrolls by inertia here, so there is no movement to stop.
        public void StopMovement()
        {
        }
    }
}
