using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions. The engine generates this class from the input actions asset; here it
/// is written by hand. Each instance has its own actions.
/// </summary>
public class InputActions
{
    public PlayerMap Player { get; } = new PlayerMap();

    public class PlayerMap
    {
        public InputAction Movement { get; } = new InputAction("Movement", InputActionType.Value);
        public InputAction Esc { get; } = new InputAction("Esc", InputActionType.Button, "<Keyboard>/escape");
        public InputAction AnyKey { get; } = new InputAction("AnyKey", InputActionType.Button, "<Keyboard>/anyKey");
        public InputAction Use { get; } = new InputAction("Use", InputActionType.Button, "<Keyboard>/space");

        public PlayerMap()
        {
            Movement.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w").With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a").With("Right", "<Keyboard>/d")
                .With("Up", "<Keyboard>/upArrow").With("Down", "<Keyboard>/downArrow")
                .With("Left", "<Keyboard>/leftArrow").With("Right", "<Keyboard>/rightArrow");
        }
    }
}
