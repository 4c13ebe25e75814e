using Inventory;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Singleton on the player that uses every held item when Use is performed.
    /// </summary>
    public class PlayerActions : MonoBehaviour
    {
        public static PlayerActions Instance;
        private InputActions _inputActions;

        private void Awake()
        {
            // Created before the singleton check, so OnEnable and OnDisable always have actions.
            _inputActions = new InputActions();
            _inputActions.Player.Use.performed += _ => UseItems();

            if (Instance != null)
            {
                Destroy(gameObject);
                return;
            }

            Instance = this;
        }

        public void OnEnable()
        {
            _inputActions.Player.Use.Enable();
        }

        public void OnDisable()
        {
            _inputActions.Player.Use.Disable();
        }

        private void UseItems()
        {
            foreach (var item in GetComponents<IItem>())
            {
                item.Use();
            }
        }
    }
}
