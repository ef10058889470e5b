// A plain stand-in for the game engine, not the engine: the UI, event-system and scene-management
// members that the game's scripts call. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI
{
    public class UnityEvent
    {
        readonly List<Action> listeners = new List<Action>();
        public void AddListener(Action call) { listeners.Add(call); }
        public void Invoke() { foreach (Action a in listeners.ToArray()) a(); }
    }

    public class UnityEvent<T>
    {
        readonly List<Action<T>> listeners = new List<Action<T>>();
        public void AddListener(Action<T> call) { listeners.Add(call); }
        public void Invoke(T value) { foreach (Action<T> a in listeners.ToArray()) a(value); }
    }

    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public Transform rectTransform { get { return transform; } }
    }

    public class Text : Graphic
    {
        public string text = string.Empty;
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
    }

    public class Slider : Selectable
    {
        float current;
        public UnityEvent<float> onValueChanged = new UnityEvent<float>();

        /// <summary>Setting a new value raises onValueChanged with it.</summary>
        public float value
        {
            get { return current; }
            set
            {
                // Nothing clamps the value here, unlike Unity's Slider, which keeps value within
                // minValue and maxValue.
                if (current == value) return;
                current = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    public class InputField : Selectable
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : Behaviour
    {
        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) { currentSelectedGameObject = selected; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
        public string name { get; internal set; }
    }

    /// <summary>A load takes effect at the next frame. The host gives the scenes in build order.</summary>
    public static class SceneManager
    {
        public static void LoadScene(int buildIndex) { Engine.pendingScene = buildIndex; }

        public static void LoadScene(string name)
        {
            // An unknown name sets -1 here, unlike Unity, which logs an error and loads nothing.
            Engine.pendingScene = Engine.scenes.FindIndex(s => s.Key == name);
        }

        public static Scene GetActiveScene()
        {
            int i = Engine.activeScene;
            return new Scene { buildIndex = i, name = i < 0 ? string.Empty : Engine.scenes[i].Key };
        }
    }
}
