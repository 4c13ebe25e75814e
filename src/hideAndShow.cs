/*
 * Esc toggles the EscShowItem object and pauses or resumes the game along with it.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class hideAndShow : MonoBehaviour
{

    public GameObject EscShowItem;

    private InputActions _inputActions;

    void Awake()
    {
        _inputActions = new();
        _inputActions.Player.Esc.performed += _ => OnEsc();
    }

    private void OnEnable()
    {
        _inputActions.Player.Esc.Enable();
    }

    private void OnDisable()
    {
        _inputActions.Player.Esc.Disable();
    }
    
    void OnEsc()
    {
        if (EscShowItem.activeSelf)
        {
            EscShowItem.SetActive(false);
            Time.timeScale = 1;
        }
        else
        {
            EscShowItem.SetActive(true);
            // A time scale of zero stops movement and timers driven by Time.deltaTime, such as the
            // enemy spawn countdown.
            Time.timeScale = 0;
        }
    }
}
