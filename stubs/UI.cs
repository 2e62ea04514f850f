// Stand-in for Unity's UI and events: Text, Image, Button, InputField, Toggle; UnityEvent and UnityAction.
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    /// <summary>
    /// Unity's UnityEvent also has RemoveListener; this stub has only AddListener and Invoke.
    /// </summary>
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
    }

    public class UnityEvent<T0>
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0); }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        [SerializeField] Material sharedMaterial = new Material();
        public Material material { get { return sharedMaterial; } set { sharedMaterial = value; } }
    }

    public class Text : Graphic { public string text = ""; }
    public class Image : Graphic { }
    /// <summary>
    /// This stub Toggle has no isOn or onValueChanged, which Unity's Toggle has.
    /// </summary>
    public class Toggle : Behaviour { }

    public class Button : Behaviour
    {
        public UnityEvent onClick { get; } = new UnityEvent();
    }

    public class InputField : Behaviour
    {
        public string text = "";
        public bool isFocused;
        public UnityEvent<string> onEndEdit { get; } = new UnityEvent<string>();
    }
}
