/*
 * Loads the MainMenu scene as soon as the AnyKey input action fires while this component is
 * enabled.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

public class Returntomenu : MonoBehaviour
{
    private InputActions _inputActions;

    void Awake()
    {
        _inputActions = new InputActions();
        // Created in Awake so that OnEnable, which runs after it, can enable the action.
        _inputActions.Player.AnyKey.performed += _ => OnAnyKey();    
    }

    private void OnEnable()
    {
        _inputActions.Player.AnyKey.Enable();
    }

    private void OnDisable()
    {
        _inputActions.Player.AnyKey.Disable();
    }
    
    void OnAnyKey()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
