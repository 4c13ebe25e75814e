/*
 * Four facing directions with explicit values: Down 1, Left 2, Right 3, Up 4.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace Player {
public enum Direction {
    Up = 4,
    Down = 1,
    Left = 2,
    Right = 3
}
}
