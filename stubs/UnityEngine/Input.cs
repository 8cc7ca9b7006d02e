// Stand-in for UnityEngine's legacy Input and for the Input System package: keys and mouse buttons
// held in a frame are set by the Engine host; actions read their bound keys.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, BackQuote, LeftShift, RightShift, LeftControl,
        UpArrow, DownArrow, RightArrow, LeftArrow,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Mouse0, Mouse1, Mouse2
    }

    public static class Input
    {
        /// <summary>
        /// KeyCode values here run in declaration order from None = 0, unlike Unity's fixed values
        /// such as Backspace = 8 and Space = 32, so stored or compared numbers differ from Unity's.
        /// </summary>
        public static bool GetKey(KeyCode key) => Engine.held.Contains(key);

        public static bool GetKeyDown(KeyCode key) => Engine.held.Contains(key) && !Engine.heldLast.Contains(key);

        public static bool anyKeyDown => Engine.held.Any(k => !Engine.heldLast.Contains(k));

        public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);

        public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);

        public static Vector3 mousePosition => Engine.mousePosition;

        public static Vector2 mouseScrollDelta => Engine.scrollDelta;

        /// <summary>
        /// Returns the raw value in this stub, with no sensitivity or gravity smoothing, unlike
        /// Unity, which eases GetAxis toward the pressed direction.
        /// </summary>
        public static float GetAxis(string axisName) => GetAxisRaw(axisName);

        public static float GetAxisRaw(string axisName)
        {
            // An axis name that is not set up gives 0 here, unlike Unity, which throws an
            // ArgumentException.
            if (axisName == null || !Engine.axes.TryGetValue(axisName, out var keys)) return 0f;
            return (GetKey(keys.positive) ? 1f : 0f) - (GetKey(keys.negative) ? 1f : 0f);
        }
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputActionType { Value, Button, PassThrough }

    [Serializable]
    public class InputAction
    {
        internal readonly List<(string part, KeyCode key)> bindings = new List<(string, KeyCode)>();

        /// <summary>
        /// The name and type are ignored in this stub, unlike the Input System, which keeps them on
        /// the action.
        /// </summary>
        public InputAction(string name = null, InputActionType type = InputActionType.Value, string binding = null)
        {
            if (binding != null) AddBinding(binding);
        }

        public bool enabled { get; private set; }

        public void Enable() => enabled = true;

        public void Disable() => enabled = false;

        public void AddBinding(string path) => bindings.Add((null, KeyFromPath(path)));

        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax(this);

        /// <summary>
        /// Only float succeeds in this stub, because the value is always a boxed float, so
        /// ReadValue&lt;Vector2&gt;() throws InvalidCastException even for a composite binding.
        /// </summary>
        public TValue ReadValue<TValue>() where TValue : struct => (TValue)(object)Value(Engine.held);

        public bool WasPressedThisFrame() => Value(Engine.held) != 0f && Value(Engine.heldLast) == 0f;

        float Value(HashSet<KeyCode> keys)
        {
            if (!enabled) return 0f;
            float value = 0f;
            foreach (var (part, key) in bindings)
            {
                if (!keys.Contains(key)) continue;
                if (part == "Negative") value -= 1f;
                else if (part == "Positive") value += 1f;
                else value = Math.Max(value, 1f);
            }
            return Mathf.Clamp(value, -1f, 1f);
        }

        /// <summary>"&lt;Keyboard&gt;/space" gives Space; paths of other devices bind no key.</summary>
        internal static KeyCode KeyFromPath(string path)
        {
            if (!path.StartsWith("<Keyboard>/")) return KeyCode.None;
            string key = path.Substring("<Keyboard>/".Length);
            if (key == "enter") return KeyCode.Return;
            return Enum.TryParse(key, true, out KeyCode code) ? code : KeyCode.None;
        }

        public struct CompositeSyntax
        {
            readonly InputAction action;

            internal CompositeSyntax(InputAction action) { this.action = action; }

            public CompositeSyntax With(string name, string binding)
            {
                action.bindings.Add((name, KeyFromPath(binding)));
                return this;
            }
        }
    }

    public class InputDevice
    {
        public string name { get; internal set; }
    }

    public class Keyboard : InputDevice { }

    public class Mouse : InputDevice { }

    public class Gamepad : InputDevice
    {
        public static IReadOnlyList<Gamepad> all => Engine.gamepads;
    }

    public static class InputSystem
    {
        public static IReadOnlyList<InputDevice> devices =>
            new InputDevice[] { new Keyboard { name = "Keyboard" }, new Mouse { name = "Mouse" } }.Concat(Engine.gamepads).ToList();
    }
}
