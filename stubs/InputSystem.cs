// Stand-in for the Unity Input System: actions bound to keyboard keys, and a keyboard whose keys the
// host presses and releases.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.InputSystem
{
    public enum InputActionType
    {
        Value,
        Button
    }

    public class InputAction
    {
        internal static readonly List<InputAction> enabled = new();
        private readonly List<(string part, string key)> _bindings = new();

        /// <summary>A binding path such as "&lt;Keyboard&gt;/space"; "&lt;Keyboard&gt;/anyKey" fires on every key.</summary>
        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            if (binding != null)
            {
                _bindings.Add((null, Key(binding)));
            }
        }

        public event Action<CallbackContext> performed;

        public void Enable()
        {
            if (!enabled.Contains(this))
            {
                enabled.Add(this);
            }
        }

        public void Disable() => enabled.Remove(this);

        public CompositeSyntax AddCompositeBinding(string composite) => new(this);

        /// <summary>The "2DVector" composite of its Up, Down, Left and Right keys, normalised on diagonals.</summary>
        public TValue ReadValue<TValue>() where TValue : struct
        {
            float Held(string part) => _bindings.Any(b => b.part == part && Keyboard.held.Contains(b.key)) ? 1 : 0;
            var value = new Vector2(Held("Right") - Held("Left"), Held("Up") - Held("Down"));
            // Only Vector2 works here; any other TValue throws on the cast, whereas Unity reads
            // that type from the control.
            return (TValue) (object) (enabled.Contains(this) ? value.normalized : Vector2.zero);
        }

        internal void KeyDown(string key)
        {
            if (!_bindings.Any(b => b.part == null && (b.key == key || b.key == "anyKey")))
            {
                return;
            }

            foreach (var handler in performed?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                Engine.Guard(() => ((Action<CallbackContext>) handler)(default));
            }
        }

        private static string Key(string path) => path[(path.IndexOf('/') + 1)..];

        public struct CallbackContext
        {
        }

        public readonly struct CompositeSyntax
        {
            private readonly InputAction _action;

            internal CompositeSyntax(InputAction action) => _action = action;

            public CompositeSyntax With(string part, string binding)
            {
                _action._bindings.Add((part, Key(binding)));
                return this;
            }
        }
    }

    public static class Keyboard
    {
        internal static readonly HashSet<string> held = new();

        /// <summary>Key names are the controls' names: "w", "upArrow", "space", "escape".</summary>
        public static void Press(string key)
        {
            if (held.Add(key))
            {
                InputAction.enabled.ToList().ForEach(a => a.KeyDown(key));
            }
        }

        public static void Release(string key) => held.Remove(key);

        internal static void Reset()
        {
            held.Clear();
            InputAction.enabled.Clear();
        }
    }
}
