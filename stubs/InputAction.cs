// Stand-in for Unity's Input System, which can't be had here. The host makes each callback context
// from a phase and a value.
namespace UnityEngine.InputSystem;

public enum InputActionPhase
{
    Started,
    Performed,
    Canceled
}

/// <summary>
/// An input action; the scripts take only its callback context.
/// </summary>
public class InputAction
{
    /// <summary>
    /// What an action's callback receives: its phase and its value.
    /// </summary>
    public struct CallbackContext
    {
        private readonly object _value;

        public CallbackContext(InputActionPhase phase, object value = null)
        {
            this.phase = phase;
            _value = value;
        }

        public InputActionPhase phase { get; }

        public bool started => phase == InputActionPhase.Started;

        public bool performed => phase == InputActionPhase.Performed;

        public bool canceled => phase == InputActionPhase.Canceled;

        public TValue ReadValue<TValue>() where TValue : struct
        {
            return _value is TValue value ? value : default;
        }
    }
}
