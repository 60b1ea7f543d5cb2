// Stand-in for Unity's Input System: PlayerInput enables its actions while it is enabled; the host presses,
// releases and sets values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public class PlayerInput : MonoBehaviour
    {
        public InputActionAsset actions;

        void OnEnable()
        {
            foreach (InputAction action in actions.all) action.Enable();
        }

        void OnDisable()
        {
            foreach (InputAction action in actions.all) action.Disable();
        }
    }

    public class InputActionAsset : ScriptableObject
    {
        readonly Dictionary<string, InputAction> byName;

        public InputActionAsset(params string[] names) { byName = names.ToDictionary(n => n, n => new InputAction()); }

        internal IEnumerable<InputAction> all => byName.Values;
        public InputAction this[string name] => byName[name];
    }

    public class InputAction
    {
        internal Vector2 value;

        public bool enabled { get; private set; }
        public event Action<CallbackContext> performed;
        public event Action<CallbackContext> canceled;

        public void Enable() => enabled = true;
        public void Disable() => enabled = false;
        public T ReadValue<T>() where T : struct => enabled ? (T)(object)value : default;

        internal void Raise(bool pressed) => (pressed ? performed : canceled)?.Invoke(new CallbackContext());

        public struct CallbackContext { }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>Loads at the end of the frame, through the host's builder of that name.</summary>
        public static void LoadScene(string sceneName) => Host.pendingScene = sceneName;
    }
}
