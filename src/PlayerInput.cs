using UnityEngine.InputSystem;

/// <summary>
/// The game's input actions, as Unity's Input System generates them from the Gameplay map:
/// Move = W A S D, Use = V, Attack = Space, Dash = Left Shift, DebugTime = T.
/// </summary>
public class PlayerInput
{
    public GameplayActions Gameplay { get; } = new GameplayActions();

    public void Enable()
    {
        Gameplay.Enable();
    }

    public class GameplayActions
    {
        public InputAction Move { get; } = new InputAction("Move");
        public InputAction DebugTime { get; } = new InputAction("DebugTime", "<Keyboard>/t");
        public InputAction Attack { get; } = new InputAction("Attack", "<Keyboard>/space");
        public InputAction Dash { get; } = new InputAction("Dash", "<Keyboard>/leftShift");
        public InputAction Use { get; } = new InputAction("Use", "<Keyboard>/v");

        public GameplayActions()
        {
            Move.AddCompositeBinding("2DVector")
                .With("Up", "<Keyboard>/w")
                .With("Down", "<Keyboard>/s")
                .With("Left", "<Keyboard>/a")
                .With("Right", "<Keyboard>/d");
        }

        public void Enable()
        {
            Move.Enable();
            DebugTime.Enable();
            Attack.Enable();
            Dash.Enable();
            Use.Enable();
        }

        public void SetCallbacks(IGameplayActions instance)
        {
            Hook(Move, instance.OnMove);
            Hook(DebugTime, instance.OnDebugTime);
            Hook(Attack, instance.OnAttack);
            Hook(Dash, instance.OnDash);
            Hook(Use, instance.OnUse);
        }

        private static void Hook(InputAction action, System.Action<InputAction.CallbackContext> callback)
        {
            action.started += callback;
            action.performed += callback;
            action.canceled += callback;
        }
    }

    public interface IGameplayActions
    {
        void OnMove(InputAction.CallbackContext context);
        void OnDebugTime(InputAction.CallbackContext context);
        void OnAttack(InputAction.CallbackContext context);
        void OnDash(InputAction.CallbackContext context);
        void OnUse(InputAction.CallbackContext context);
    }
}
