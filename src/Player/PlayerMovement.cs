/*
 * Moves the player from the input Movement action and tracks which way it faces. Update reads
 * input and feeds the animator, and SetPlayerDirection changes facing only for exact cardinal
 * input. FixedUpdate moves the rigidbody with the last input read and plays footsteps at a limited
 * rate. Crystal and Wand read the facing through GetVectorFromLookingDirection, and Wand reads the
 * running state through IsRunning.
 */
using UnityEngine;

namespace Player
{
    [RequireComponent(typeof(Rigidbody2D))]
    [RequireComponent(typeof(Animator))]
    [RequireComponent(typeof(AudioSource))]
    public class PlayerMovement : MonoBehaviour
    {
        [SerializeField] private float footStepDelay = 0.2f;
        [SerializeField] private float speed = 5f;
        [SerializeField] private AudioClip[] footstepSounds;
        private Rigidbody2D _rigidbody;
        private Vector2 _currentMovement;
        private InputActions _inputActions;

        private static readonly int Vertical = Animator.StringToHash("Vertical");
        private static readonly int Horizontal = Animator.StringToHash("Horizontal");
        private static readonly int Speed = Animator.StringToHash("Speed");
        /// <summary>
        /// This field is serialized, so the starting facing comes from the inspector. It keeps its
        /// last value when input stops.
        /// </summary>
        [SerializeField] private Direction lookingDirection;
        private Animator _animator;
        private static readonly int MovementDirection = Animator.StringToHash("direction");
        [SerializeField] private AudioSource audioSource;
        private float _nextWalkSoundTime;

        /// <summary>
        /// Awake runs before OnEnable, so the input object already exists when OnEnable enables
        /// Movement.
        /// </summary>
        private void Awake()
        {
            _inputActions = new InputActions();
            _rigidbody = GetComponent<Rigidbody2D>();
            _animator = GetComponent<Animator>();
        }

        private void Update()
        {
            _currentMovement = _inputActions.Player.Movement.ReadValue<Vector2>();
            SetPlayerDirection();
            _animator.SetFloat(Vertical, _currentMovement.y);
            _animator.SetFloat(Horizontal, _currentMovement.x);
            _animator.SetFloat(Speed, _currentMovement.sqrMagnitude);
        }

        /// <summary>
        /// Vector2.Equals compares exactly, so only pure one-axis input of length one changes
        /// facing. A diagonal such as (0.71, 0.71), or zero input, keeps the previous direction.
        /// </summary>
        private void SetPlayerDirection()
        {
            if (_currentMovement.Equals(Vector2.right))
            {
                _animator.SetFloat(MovementDirection, (float) Direction.Right);
                lookingDirection = Direction.Right;
            }
            else if (_currentMovement.Equals(Vector2.left))
            {
                _animator.SetFloat(MovementDirection, (float) Direction.Left);
                lookingDirection = Direction.Left;
            }
            else if (_currentMovement.Equals(Vector2.up))
            {
                _animator.SetFloat(MovementDirection, (float) Direction.Up);
                lookingDirection = Direction.Up;
            }
            else if (_currentMovement.Equals(Vector2.down))
            {
                _animator.SetFloat(MovementDirection, (float) Direction.Down);
                lookingDirection = Direction.Down;
            }
        }


        public bool IsRunning()
        {
            // Returns true whenever the last input read is non-zero, including diagonals.
            return _currentMovement != Vector2.zero;
        }

        public Vector2 GetVectorFromLookingDirection()
        {
            // Unknown enum values give zero, which makes aims and offsets based on direction
            // collapse to nothing.
            return lookingDirection switch
            {
                Direction.Up => Vector2.up,
                Direction.Down => Vector2.down,
                Direction.Left => Vector2.left,
                Direction.Right => Vector2.right,
                _ => Vector2.zero
            };
        }

        public Direction GetPlayerDirection()
        {
            return lookingDirection;
        }

        private void FixedUpdate()
        {
            // Displacement is input times speed times the fixed step. With speed 5 and a 0.02 s
            // step, full input moves 0.1 units per physics step.
            _rigidbody.MovePosition(_rigidbody.position + _currentMovement * (speed * Time.fixedDeltaTime));

            if (_currentMovement != Vector2.zero && footstepSounds.Length > 0)
            {
                // A footstep plays at most once per footStepDelay seconds with a random clip. The
                // int Random.Range excludes Length, so the index stays in range.
                if (Time.time > _nextWalkSoundTime)
                {
                    _nextWalkSoundTime = Time.time + footStepDelay;
                    audioSource.PlayOneShot(footstepSounds[Random.Range(0, footstepSounds.Length)]);
                }
            }
        }

        private void OnEnable()
        {
            _inputActions.Player.Movement.Enable();
        }

        private void OnDisable()
        {
            _inputActions.Player.Movement.Disable();
        }
    }
}
