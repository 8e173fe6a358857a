/*
 * Drives the platforming character. Each Update reads input, then runs ground, gravity and wall
 * checks whose flags gate normal jumps, coyote-time jumps and wall jumps. FixedUpdate eases the
 * camera and caps fall speed. Static start positions survive reloads, so death or R respawns at
 * the last camera trigger, which also forwards Level positions to the wisp and enemy. After an end
 * trigger, Fire3 near the wisp plays the closing dialogue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Player : MonoBehaviour
{

    [Header("Physics")]
    public float speed;
    public float gravityScale;
    public float acceleration;
    public float airAcceleration;
    public float jumpForce;
    public float springMultiplier;
    public float jumpTolerance;
    public float wallJumpTolerance;
    public float wallJumpStun;

    [Header("Ground Check")]
    public Color groundCheckColor;
    public Vector2 groundCheckPivot;
    public Vector2 groundCheckSize;
    public LayerMask whatIsGround;
    public LayerMask whatIsSpring;
    public ParticleSystem fallParticle;
    public ParticleSystem jumpParticle;
    public ParticleSystem wallParticle;


    [Header("Wall Check")]
    public Color lowerWallCheckColor;
    public Vector2 lowerWallCheckPivot;
    public Vector2 lowerWallCheckSize;
    public Color upperWallCheckColor;
    public Vector2 upperWallCheckPivot;
    public Vector2 upperWallCheckSize;
    public LayerMask whatIsWall;

    [Header("Interact Box")]
    public Color interactCheckColor;
    public Vector3 interactCheckPivot;
    public Vector3 interactCheckSize;
    public LayerMask whatIsWisp;
    public GameObject interactCollider;
    public GameObject outline;

    [Header("Camera")]
    public float cameraSpeed;


    private Rigidbody2D _rb;
    private bool _isGrounded;
    private bool _isSpringed;
    private bool _handWalled;
    private bool _footWalled;
    private bool _canJump;
    private bool _canWallJump;
    private bool _stompTrigger;
    private bool _grabTrigger;
    private float _gravity;
    private float _jumpToleranceCooldown;
    private float _wallJumpToleranceCooldown;
    private float _wallJumpStunCooldown;
    private float _direction;
    /// <summary>
    /// 1 when facing left, 0 when facing right; the Y rotation is 180 times this.
    /// </summary>
    private int _isFacingLeft;
    private int _wallJumpDirection;
    /// <summary>
    /// +1 facing right, -1 facing left; mirrors the wall check offsets and sets the wall jump
    /// direction.
    /// </summary>
    private int _facingRotation;
    private Animator _anim;
    private Vector2 _fbDirection;

    private Vector2 cameraTarget;
    private GameObject _mainCamera;
    private Dialogue _mainDialogue;
    private Vector2 _input;

    private Wisp wisp;
    private Enemy enemy;

    public bool interagible;

    /// <summary>
    /// Respawn state kept across scene loads; zero means unset, so Start falls back to the placed
    /// player and camera positions.
    /// </summary>
    public static Vector3 startPosition;
    public static Vector3 cameraStartPosition;

    private Dialogue dialogueSystem;

    private bool canActive;

    private Text toleranceText;

    private void Start()
    {
        if (startPosition == Vector3.zero)
        {
            startPosition = transform.position;
        }

        dialogueSystem = FindObjectOfType<Dialogue>();

        transform.position = startPosition;
        _rb = GetComponent<Rigidbody2D>();
        _anim = GetComponent<Animator>();
        _mainCamera = Camera.main.gameObject;
        _mainDialogue = FindObjectOfType<Dialogue>();
        wisp = FindObjectOfType<Wisp>();
        // The enemy is only looked up in the Body scene; elsewhere it stays null and camera
        // triggers skip it.
        if(SceneManager.GetActiveScene().name == "Body")
        {
            enemy = FindObjectOfType<Enemy>();
        }
        if (cameraStartPosition == Vector3.zero)
        {
            cameraStartPosition = _mainCamera.transform.position;
        }
        _mainCamera.transform.position = cameraStartPosition;
    }

    private void Update()
    {
        // Animations and Movement read ground and wall flags from the previous frame, since the
        // checks run after them.
        Animations();

        Movement();
        GroundCheck();
        GravityManager();
        WallCheck();

        if (!_mainDialogue.inDialogue && !interagible)
        {
            if (Input.GetButtonDown("Jump") && _canJump)
            {
                Jump();
            }
            // Within coyote time both jumps can fire on one press; WallJump runs second and its
            // velocity wins.
            if (Input.GetButtonDown("Jump") && _canWallJump && !_isGrounded)
            {
                WallJump();
            }
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        if (interagible)
        {
            canActive = Physics2D.OverlapBox(transform.position + interactCheckPivot,
            interactCheckSize, 0, whatIsWisp);
        }
        if (interactCollider != null)
        {
            interactCollider.active = interagible;
        }
        if (outline != null)
        {
            outline.active = canActive;
        }
        // Fire3 near the wisp after the end trigger plays the final dialogue and then loads the
        // End scene.
        if (canActive && Input.GetButtonDown("Fire3") && !_mainDialogue.inDialogue)
        {
            StartCoroutine(TheEnd());
        }
    }

    private void FixedUpdate()
    {
        CameraMovement();

        // Máximo de velocidade negativo

        if (_rb.velocity.y <= Physics2D.gravity.y * _rb.gravityScale)
        {
            // The cap follows the current gravityScale, e.g. gravity -9.81 at scale 2 limits
            // falling to -19.62, so fast-fall scales raise it.
            _rb.velocity = new Vector2(_rb.velocity.x, Physics2D.gravity.y * _rb.gravityScale);
        }
    }

    private void Movement()
    {

        if (!_mainDialogue.inDialogue && !interagible)
        {
            _input = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        }
        else
        {
            _input = new Vector2(0, 0);
        }

        // Left gives 1 + 1 - 3 = -1, right gives 0 + 1 - 0 = 1.
        _facingRotation = _isFacingLeft + 1 - _isFacingLeft * 3;

        if (_isGrounded)
        {
            // Eases horizontal speed toward speed times input, e.g. from 0 toward 5 with
            // acceleration 10 at 0.016 seconds gives 0.8 this frame.
            _direction = Mathf.Lerp(_rb.velocity.x, speed * _input.x, acceleration * Time.deltaTime);

            if (_rb.velocity.y < 0.01f)
            {
                // Full mass only when grounded and not rising; otherwise a near-zero mass lets the
                // player barely move other bodies it hits.
                _rb.mass = 1;
            }
            else
            {
                _rb.mass = 0.0001f;
            }
        }
        else
        {
            _rb.mass = 0.0001f;
            // During the wall-jump stun air control is skipped, so the wall push is not steered
            // away.
            if (_wallJumpStunCooldown <= 0)
            {
                _direction = Mathf.Lerp(_rb.velocity.x, speed * _input.x, airAcceleration * Time.deltaTime);
            }
        }

        if (_wallJumpStunCooldown <= 0)
        {
            _rb.velocity = new Vector2(_direction, _rb.velocity.y);
        }

        // Facing only changes when input and horizontal velocity point the same way, so drifting
        // backwards keeps the current facing.
        if(_input.x > 0 && _rb.velocity.x > 0 && _wallJumpStunCooldown <= 0)
        {
            _isFacingLeft = 0;
        }
        else if (_input.x < 0 && _rb.velocity.x < 0 && _wallJumpStunCooldown <= 0)
        {
            _isFacingLeft = 1;
        }

        transform.eulerAngles = new Vector3(0, 180 * _isFacingLeft, 0);
    }

    private void GroundCheck()
    {
        // The same box tests ground and spring layers; a spring only raises jump height, since
        // jumping still needs the ground check.
        _isGrounded = Physics2D.OverlapBox(transform.position + new Vector3(groundCheckPivot.x, groundCheckPivot.y, 0), groundCheckSize, 0, whatIsGround);
        _isSpringed = Physics2D.OverlapBox(transform.position + new Vector3(groundCheckPivot.x, groundCheckPivot.y, 0), groundCheckSize, 0, whatIsSpring);

        if (_isGrounded)
        {
            _canJump = true;
            _jumpToleranceCooldown = 0;
            _wallJumpStunCooldown = 0;

            // The stomp trigger is armed by any airborne frame and fires once on the first settled
            // landing.
            if (_stompTrigger && _rb.velocity.y < 0.1f)
            {
                _anim.SetTrigger("Crush");
                fallParticle.Play();
                _stompTrigger = false;
            }
        }
        else
        {
            _stompTrigger = true;

            // Coyote time: with jumpTolerance 0.1, a jump is still allowed for 0.1 seconds after
            // walking off an edge.
            _jumpToleranceCooldown += Time.deltaTime;
            if (_jumpToleranceCooldown >= jumpTolerance)
            {
                _canJump = false;
            }
            if (_rb.velocity.y > 0.1f)
            {
                // Rising fills the timer, so coyote time never applies while moving upward and
                // _canJump clears on the next airborne frame.
                _jumpToleranceCooldown = jumpTolerance;
            }

        }
    }

    private void WallCheck()
    {

        // Counts down every frame and may go negative; checks treat zero or below as expired, and
        // landing resets it to zero.
        _wallJumpStunCooldown -= Time.deltaTime;



        // Offsets are mirrored by facing, so the boxes always sit in front of the player.
        _footWalled = Physics2D.OverlapBox(transform.position + new Vector3(lowerWallCheckPivot.x * _facingRotation,
           lowerWallCheckPivot.y, 0), lowerWallCheckSize, 0, whatIsWall);

        _handWalled = Physics2D.OverlapBox(transform.position + new Vector3(upperWallCheckPivot.x * _facingRotation,
            upperWallCheckPivot.y, 0), upperWallCheckSize, 0, whatIsWall);

        // Sliding needs both boxes on a wall, the stick held toward it at full axis, and the
        // player airborne and falling.
        bool wallTouched = _footWalled && _handWalled && Input.GetAxisRaw("Horizontal") == _facingRotation && !_isGrounded && _rb.velocity.y < 0;

        wallParticle.enableEmission = wallTouched;
        _anim.SetBool("Sliding", wallTouched);

        // The foot box alone enables a wall jump pointed away from the wall, with
        // wallJumpTolerance as grace after leaving it.
        if (_footWalled)
        {
            _canWallJump = true;
            _wallJumpToleranceCooldown = 0;
            _wallJumpDirection = _facingRotation * -1;
        }
        else
        {
            _wallJumpToleranceCooldown += Time.deltaTime;
            if (_wallJumpToleranceCooldown >= wallJumpTolerance)
            {
                _canWallJump = false;
            }
        }
    }

    private void Jump()
    {
        if (!_isSpringed)
        {
            // The smoothed axis is used, so a jump carries sideways momentum in the held
            // direction.
            _rb.velocity = new Vector2(jumpForce * Input.GetAxis("Horizontal"), jumpForce);
        }
        else
        {
            _rb.velocity = new Vector2(jumpForce * Input.GetAxis("Horizontal"), jumpForce * springMultiplier);
        }
        _canJump = false;
        jumpParticle.Play();
        _anim.SetTrigger("Stretch");
    }

    private void WallJump()
    {
        _rb.velocity = new Vector2(jumpForce * 0.5f * _wallJumpDirection, jumpForce);
        _canWallJump = false;
        // Integer mapping of direction to facing: -1 gives (-2 * -4) / 8 = 1, left; 1 gives (0 *
        // 4) / 8 = 0, right.
        _isFacingLeft = Mathf.Abs(((_wallJumpDirection - 1) * (_wallJumpDirection * 4)) / 8);
        // Blocks air control and facing changes until the stun runs out or the player lands.
        _wallJumpStunCooldown = wallJumpStun;
        _anim.SetTrigger("Stretch");
    }

    private void GravityManager()
    {
        if (_rb.velocity.y < 0)
        {
            // Falling while pressed into a wall with both boxes touching slides at a tenth of base
            // gravity.
            if (!_isGrounded && _footWalled && _handWalled && Input.GetAxisRaw("Horizontal") == _facingRotation)
            {
                _rb.gravityScale = 0.1f * gravityScale;
                if (_grabTrigger)
                {
                    _grabTrigger = false;
                }
            }
            else
            {
                _grabTrigger = true;

                // Holding down, unless also holding toward the facing side, doubles fall gravity
                // again for a fast fall.
                if (Input.GetAxis("Vertical") < -0.3f && Input.GetAxis("Horizontal") != _facingRotation)
                {
                    _rb.gravityScale = 4 * gravityScale;
                }
                else
                {
                    _rb.gravityScale = 2 * gravityScale;
                }

            }
        }
        else
        {
            if (_rb.velocity.y > 0 && !Input.GetButton("Jump"))
            {
                // Releasing Jump while rising quadruples gravity, cutting the jump short for a
                // variable height.
                _rb.gravityScale = 4 * gravityScale;
            }
            else
            {
                _rb.gravityScale = 1 * gravityScale;
            }
        }
    }

    private void Animations()
    {
        _anim.SetBool("inGround", _isGrounded);
        _anim.SetFloat("Y Force", _rb.velocity.y);
        // Scaled by input, so it reads zero while coasting without input.
        _anim.SetFloat("X Force", Mathf.Abs(Input.GetAxisRaw("Horizontal") * (_rb.velocity.x/speed)));
        _anim.SetFloat("Run Multiplier", Mathf.Abs(_rb.velocity.x/speed));
        _anim.SetBool("Pushing", (_isGrounded && _footWalled && Input.GetAxisRaw("Horizontal") != 0) ||
            (_isGrounded && _handWalled && Input.GetAxisRaw("Horizontal") != 0));
        _anim.SetBool("Tired", interagible);
    }

    private void CameraMovement()
    {
        _mainCamera.transform.position = Vector3.Lerp(
            _mainCamera.transform.position, 
            new Vector3(cameraTarget.x, 
            cameraTarget.y, 
            _mainCamera.transform.position.z), 
            cameraSpeed * Time.deltaTime);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag != null && collision.tag == "CameraTrigger")
        {
            // Moves the camera target and saves it with the level's positions as respawn state for
            // later reloads.
            cameraTarget = new Vector2(collision.transform.position.x, collision.transform.position.y);
            cameraStartPosition = new Vector3(collision.transform.position.x, collision.transform.position.y, _mainCamera.transform.position.z);
            Level nextLevel = collision.gameObject.GetComponent<Level>();
            startPosition = nextLevel.playerPosition;
            wisp.ChangeStartPosition(nextLevel.wispPosition);
            if (enemy != null)
            {
                enemy.ChangeStartPosition(nextLevel.enemyPosition);
            }
        }
        else if (collision.tag != null && collision.tag == "EndTrigger")
        {
            interagible = true;
        }
        else if (collision.tag != null && collision.tag == "Enemy")
        {
            // Touching the enemy reloads the scene at the saved start positions.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }

    void OnDrawGizmosSelected()
    {
        Gizmos.color = groundCheckColor;
        Gizmos.DrawCube(transform.position + new Vector3(groundCheckPivot.x, groundCheckPivot.y, 0), new Vector3(groundCheckSize.x, groundCheckSize.y, 0.1f));
        Gizmos.color = lowerWallCheckColor;
        Gizmos.DrawCube(transform.position + new Vector3(lowerWallCheckPivot.x, lowerWallCheckPivot.y, 0), new Vector3(lowerWallCheckSize.x, lowerWallCheckSize.y, 0.1f));
        Gizmos.color = upperWallCheckColor;
        Gizmos.DrawCube(transform.position + new Vector3(upperWallCheckPivot.x, upperWallCheckPivot.y, 0), new Vector3(upperWallCheckSize.x, upperWallCheckSize.y, 0.1f));
        Gizmos.color = interactCheckColor;
        Gizmos.DrawCube(transform.position + new Vector3(interactCheckPivot.x, interactCheckPivot.y, 0), new Vector3(interactCheckSize.x, interactCheckSize.y, 0.1f));
    }

    /// <summary>
    /// ChangeScene calls this with zero to clear the start before loading another scene.
    /// </summary>
    public void ChangeStartPosition(Vector3 position)
    {
        startPosition = position;
    }
    public void ChangeCameraStartPosition(Vector3 position)
    {
        cameraStartPosition = position;
    }

    private IEnumerator TheEnd()
    {
        // Waits for the whole closing dialogue before switching scenes.
        yield return StartCoroutine(dialogueSystem.ShowDialogue(12));
        SceneManager.LoadScene("End");
    }
}
