/*
 * Controls one deer fighter. It dresses the character from its strength, agility and endurance
 * levels, reads that player's own keys for moving and dashing, and runs the combat states as
 * coroutines. Dashes spend stamina that regenerates into the GM stamina bar. A bite pins the
 * opponent to this player's grab point, where the victim must alternate left and right presses to
 * escape, and then both players are pushed apart by Repel. A fall respawns the player at the spawn
 * point farther from the opponent, counts a death and ends the round through GM and Manager.
 * AntlerDetection and MapBehaviour read the flags canMove, dashing, repelling, bitten and biting
 * before they start these routines.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerScript : MonoBehaviour
{
    public GM _GM;

    public enum playerNum{Player_One, Player_Two}
    [Space(20)] public playerNum PlayerNum;

    /// <summary>
    /// Raised once for each fall that runs to completion.
    /// </summary>
    public int numOfDeaths;

    #region Customization Variables
    /// <summary>
    /// Each level from 0 to 3 picks one of four sprite variants and scales stats in Setup. A level
    /// outside that range matches no switch case, so sprites and the antler collider stay as they
    /// were.
    /// </summary>
    [Space(20)][Range(0, 3)] public int strength;
    [Range(0, 3)] public int agility;
    [Range(0, 3)] public int endurance;

    public Color _color;
    #endregion

    #region Sprite Renderer Variables
    [Space(20)] public SpriteRenderer body;
    public SpriteRenderer head;

    [Space(5)] public SpriteRenderer antlerLeft;
    public SpriteRenderer antlerRight;

    [Space(5)] public SpriteRenderer[] bottomLegs;
    public SpriteRenderer[] midLegs;
    public SpriteRenderer[] topLegs;

    [Space(5)] public SpriteRenderer wingLeft;
    public SpriteRenderer wingRight;
    #endregion

    #region Sprites
    [Space(10)]
    public Sprite body0;
    public Sprite body1;
    public Sprite body2;
    public Sprite body3;

    [Space(5)]
    public Sprite head0;
    public Sprite head1;
    public Sprite head2;
    public Sprite head3;

    [Space(5)]
    public Sprite antler0;
    public Sprite antler1;
    public Sprite antler2;
    public Sprite antler3;

    [Space(5)]
    public Sprite bottomLeg0;
    public Sprite bottomLeg1;
    public Sprite bottomLeg2;
    public Sprite bottomLeg3;

    [Space(5)]
    public Sprite midLeg0;
    public Sprite midLeg1;
    public Sprite midLeg2;
    public Sprite midLeg3;

    [Space(5)]
    public Sprite topLeg0;
    public Sprite topLeg1;
    public Sprite topLeg2;
    public Sprite topLeg3;
    #endregion

    [Space(5)] public CapsuleCollider2D antlerCollider;

    #region Other Variables
    /// <summary>
    /// This frame's clamped movement input, written in Update and used by FixedUpdate.
    /// </summary>
    [Space(20)] public Vector2 input;
    /// <summary>
    /// Recomputed in Setup as 6 + endurance; a dash costs one whole point.
    /// </summary>
    public float max_stamina = 6;
    public float stamina = 6;
    public float speed;
    public float dash;

    public bool canMove      = true;
    public bool dashing      = false;
    public bool repelling    = false;
    public bool isGrounded   = true;
    public bool bitten       = false;

    public bool biting       = false;
    public Transform grabPoint;

    /// <summary>
    /// Set in Start; AntlerDetection also writes its velocity to stop a dash.
    /// </summary>
    [HideInInspector] public Rigidbody2D rb;
    Animator anim;
    /// <summary>
    /// Handle to the running regen coroutine, so a dash or a bite can stop it before a new one
    /// starts.
    /// </summary>
    Coroutine _regen;

    /// <summary>
    /// Blocks Fell from running twice at once.
    /// </summary>
    bool falling = false;

    public Manager manager;
    #endregion
    /// <summary>
    /// rb and anim are cached before Setup. Setup uses neither, so it can run again after the
    /// levels change.
    /// </summary>
    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<Animator>();

        Setup();
    }

    #region Setup
    public void Setup()
    {

        // strength picks the antler sprite for both antlers; the same level resizes the antler
        // collider further down.
        switch (strength)
        {
            case 0:
                antlerLeft.sprite = antler0;
                antlerRight.sprite = antler0;
                break;
            case 1:
                antlerLeft.sprite = antler1;
                antlerRight.sprite = antler1;
                break;
            case 2:
                antlerLeft.sprite = antler2;
                antlerRight.sprite = antler2;
                break;
            case 3:
                antlerLeft.sprite = antler3;
                antlerRight.sprite = antler3;
                break;
        }
        // endurance picks a matching body and head sprite.
        switch (endurance)
        {
            case 0:
                body.sprite = body0;
                head.sprite = head0;
                break;
            case 1:
                body.sprite = body1;
                head.sprite = head1;
                break;
            case 2:
                body.sprite = body2;
                head.sprite = head2;
                break;
            case 3:
                body.sprite = body3;
                head.sprite = head3;
                break;
        }
        // agility picks one sprite per leg segment and applies it to every renderer in that
        // segment's array.
        switch (agility)
        {
            case 0:
                foreach(SpriteRenderer _sp in bottomLegs)
                    _sp.sprite = bottomLeg0;
                
                foreach (SpriteRenderer _sp in midLegs)
                    _sp.sprite = midLeg0;

                foreach (SpriteRenderer _sp in topLegs)
                    _sp.sprite = topLeg0;
                break;
            case 1:
                foreach (SpriteRenderer _sp in bottomLegs)
                    _sp.sprite = bottomLeg1;
                
                foreach (SpriteRenderer _sp in midLegs)
                    _sp.sprite = midLeg1;

                foreach (SpriteRenderer _sp in topLegs)
                    _sp.sprite = topLeg1;
                break;
            case 2:
                foreach (SpriteRenderer _sp in bottomLegs)
                    _sp.sprite = bottomLeg2;
                
                foreach (SpriteRenderer _sp in midLegs)
                    _sp.sprite = midLeg2;

                foreach (SpriteRenderer _sp in topLegs)
                    _sp.sprite = topLeg2;
                break;
            case 3:
                foreach (SpriteRenderer _sp in bottomLegs)
                    _sp.sprite = bottomLeg3;
                
                foreach (SpriteRenderer _sp in midLegs)
                    _sp.sprite = midLeg3;

                foreach (SpriteRenderer _sp in topLegs)
                    _sp.sprite = topLeg3;
                break;

        }
        head.color = _color;
        body.color = _color;
        antlerLeft.color = _color;
        antlerRight.color = _color;

        wingLeft.color = _color;
        wingRight.color = _color;

        foreach (SpriteRenderer _sp in bottomLegs)
            _sp.color = _color;

        foreach (SpriteRenderer _sp in midLegs)
            _sp.color = _color;

        foreach (SpriteRenderer _sp in topLegs)
            _sp.color = _color;


        // For example, agility 3 gives a speed of 2.99 units per second, and endurance 2 gives
        // max_stamina 8. stamina is not raised here, so it stays at its current value until regen
        // or a fall fills it.
        speed = 2f + agility * 0.33f;
        max_stamina = 6 + endurance;

        // Higher strength moves the antler hitbox farther out along local y and enlarges it, so
        // bites and repels reach farther.
        switch (strength)
        {
            case 0:
                antlerCollider.offset = new Vector2(0, 0.28f);
                antlerCollider.size = new Vector2(0.3f, 0.2f);
                break;
            case 1:
                antlerCollider.offset = new Vector2(0, 0.30f);
                antlerCollider.size = new Vector2(0.35f, 0.25f);
                break;
            case 2:
                antlerCollider.offset = new Vector2(0, 0.31f);
                antlerCollider.size = new Vector2(0.42f, 0.28f);
                break;
            case 3:
                antlerCollider.offset = new Vector2(0, 0.37f);
                antlerCollider.size = new Vector2(0.5f, 0.4f);
                break;
        }
    }
    #endregion

    void Update()
    {
        #region Movement
        // PlayerNum == 0 is Player_One, the first enum value, which reads the _1 axes.
        input = PlayerNum == 0 ? new Vector2(Input.GetAxis("Horizontal_1"), Input.GetAxis("Vertical_1")) : new Vector2(Input.GetAxis("Horizontal_2"), Input.GetAxis("Vertical_2"));
        // Clamping stops diagonals from being faster: input (1,1) becomes about (0.71,0.71).
        input = Vector2.ClampMagnitude(input, 1);
        #endregion

        #region Dash
        // FloorToInt means a whole stamina point is needed, so 0.9 after partial regen cannot
        // dash. isThePlayerMoving also requires a held direction key, and bitten players cannot
        // dash.
        if (Input.GetKeyDown(PlayerNum == 0 ? KeyCode.LeftShift : KeyCode.Space) && !dashing && isThePlayerMoving() && bitten == false && Mathf.FloorToInt(stamina) >= 1)
        {
            StartCoroutine(Dash(input));
        }
        #endregion
    }

    private void FixedUpdate()
    {
        Move(input);
    }

    Vector2Int inputToDir(Vector2 _input)
    {
        // Reduces each axis to its sign, so the facing snaps to one of eight directions. For
        // example, (0.3,-0.9) gives (1,-1).
        int _x = _input.x == 0 ? 0 : _input.x > 0 ? 1 : -1;
        int _y = _input.y == 0 ? 0 : _input.y > 0 ? 1 : -1;

        return new Vector2Int(_x, _y);
    }

    void Move(Vector2 _input)
    {
        // Both dashing and repelling clear canMove, so their impulses are not overwritten by
        // MovePosition.
        if (canMove == false || bitten == true)
            return;

        Vector2 moveVelocity = new Vector2(_input.x * speed, _input.y * speed);
        // Called from FixedUpdate, where Time.deltaTime is the fixed physics step.
        rb.MovePosition(((Vector2)transform.position + moveVelocity * Time.deltaTime));

        // Measured from Vector2.left, so facing left is 0 degrees and facing up, (0,1), gives -90.
        float angle = Vector2.SignedAngle(Vector2.left, inputToDir(input));

        anim.SetBool("Moving", isThePlayerMoving());

        if (isThePlayerMoving() == true)
        {
            // A t of deltaTime*10 turns part of the remaining way each step, easing into the new
            // facing.
            transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(transform.rotation.x, transform.rotation.y, angle), Time.deltaTime * 10);
        }
    }

    /// <summary>
    /// Checks this player's raw keys, WASD or the arrows, separately from the axis input.
    /// </summary>
    bool isThePlayerMoving()
    {
        if (PlayerNum == playerNum.Player_One)
            return Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.D);
        else
            return Input.GetKey(KeyCode.UpArrow) || Input.GetKey(KeyCode.LeftArrow) || Input.GetKey(KeyCode.DownArrow) || Input.GetKey(KeyCode.RightArrow);
    }

    IEnumerator Dash(Vector2 _input)
    {
        // Any regen in progress is restarted, so it waits its full one-second delay again after
        // every dash.
        stamina--;
        if(_regen != null)
            StopCoroutine(_regen);

        _regen = StartCoroutine(staminaRegen());

        dashing = true;
        // dashing blocks a second dash and lets AntlerDetection stop this dash on a head hit
        // instead of repelling.
        canMove = false;

        rb.velocity = Vector2.zero;

        // Uses the input field rather than _input; they hold the same vector when the dash is
        // started from Update.
        float angle = Vector2.SignedAngle(Vector2.left, inputToDir(input));
        transform.rotation = Quaternion.Euler(transform.rotation.x, transform.rotation.y, angle);

        // The impulse scales with the clamped input, so a partial tilt dashes less far.
        Vector2 impulseForce = new Vector2(_input.x * dash, _input.y * dash);
        rb.AddForce(impulseForce, ForceMode2D.Impulse);

        anim.SetTrigger("Dash");
        yield return new WaitForSeconds(0.3f);
        // After 0.3 s the leftover impulse velocity is cancelled before control returns.
        rb.velocity = Vector2.zero;
        dashing = false;
        canMove = true;
    }

    /// <summary>
    /// Updates the bar at once, then after 1 s adds 0.1 every 0.2 s (0.5 per second) until full.
    /// For example, going from 4 of 6 takes 1 s plus 20 steps, about 5 s.
    /// </summary>
    IEnumerator staminaRegen()
    {
        (PlayerNum == playerNum.Player_One ? _GM.P1_Health : _GM.P2_Health).value = stamina / max_stamina;

        yield return new WaitForSeconds(1);
        while(stamina < max_stamina)
        {

            stamina += 0.1f;
            (PlayerNum == playerNum.Player_One ? _GM.P1_Health : _GM.P2_Health).value = stamina / max_stamina;
            yield return new WaitForSeconds(0.2f);
        }
        // The last step can pass max_stamina, so the value is clamped after the loop.
        stamina = Mathf.Clamp(stamina, 0, max_stamina);
    }

    /// <summary>
    /// Pushes the player along its local right axis by GM.impulseForce, stops it after 0.15 s, and
    /// keeps control locked for another 0.15 s. While repelling is set, AntlerDetection will not
    /// start another repel or a bite.
    /// </summary>
    public IEnumerator Repel()
    {
        Debug.Log("Repel!");
        repelling = true;
        canMove = false;

        rb.velocity = Vector2.zero;
        Vector2 impulseForce = new Vector2(transform.right.x * _GM.impulseForce, transform.right.y * _GM.impulseForce);

        Debug.DrawLine(transform.position, transform.right, Color.yellow);

        rb.AddForce(impulseForce, ForceMode2D.Impulse);

        anim.SetTrigger("Repel");
        yield return new WaitForSeconds(0.15f);
        rb.velocity = Vector2.zero;

        yield return new WaitForSeconds(0.15f);
        repelling = false;
        canMove = true;
         
    }

    /// <summary>
    /// Called by AntlerDetection when these antlers touch the opponent's body. The victim's Bitten
    /// runs up to its first yield inside StartCoroutine, so its physics is already off when it is
    /// parented to grabPoint. With zero local rotation it then moves and turns with the biter.
    /// </summary>
    public void Biting()
    {
        Debug.Log(PlayerNum + " is biting!");
        biting = true;

        if(PlayerNum == playerNum.Player_One)
            _GM.player2.StartCoroutine(_GM.player2.Bitten());
        else
            _GM.player1.StartCoroutine(_GM.player1.Bitten());

        if (PlayerNum == playerNum.Player_One)
            _GM.player2.transform.SetParent(grabPoint);
        else
            _GM.player1.transform.SetParent(grabPoint);

        if (PlayerNum == playerNum.Player_One)
        {
            _GM.player2.transform.position      = grabPoint.position;
            _GM.player2.transform.localRotation = Quaternion.Euler(0 , 0, 0);
        }
        else
        {
            _GM.player1.transform.position      = grabPoint.position;
            _GM.player1.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }

        // Only the biter is stopped here; the victim's rigidbody was switched off by Bitten.
        rb.velocity = Vector2.zero;
    }

    public IEnumerator Bitten()
    {
        Debug.Log(PlayerNum + " was bitten!");
        bitten = true;

        rb.velocity = Vector2.zero;
        // Simulation and colliders are switched off on the whole hierarchy, so the parent
        // transform can carry the victim without physics pushing back.
        rb.simulated = false;

        foreach (Rigidbody2D _rb in GetComponentsInChildren<Rigidbody2D>())
        {
            _rb.simulated = false;
        }

        // Moving is forced on here, because Move, which normally sets it, returns early while
        // bitten.
        anim.SetBool("Moving", true);

        foreach (Collider2D _c in GetComponentsInChildren<Collider2D>())
	    {
            _c.enabled = false;
	    }

        // Regen stops while held, so stamina keeps its value at the moment of the bite and sets
        // the escape cost below.
        if(_regen != null)
            StopCoroutine(_regen);

        (PlayerNum == playerNum.Player_One ? _GM.P1_Shakedown : _GM.P2_Shakedown).gameObject.SetActive(true);

        // Lower stamina means more presses. At full stamina the cost is 4; at 2 of 6 it is 4 +
        // round(6) = 10.
        int numOfPresses = 4 + Mathf.RoundToInt((max_stamina - stamina) * 1.5f);
        Debug.Log(numOfPresses);

        KeyCode _left = PlayerNum == playerNum.Player_One ? KeyCode.A : KeyCode.LeftArrow;
        KeyCode _right = PlayerNum == playerNum.Player_One ? KeyCode.D : KeyCode.RightArrow;

        // With _switch false the right key is expected first. Each accepted press flips it, so
        // only alternating presses count and repeating one key does nothing.
        bool _switch = false;

        // The loop also ends when bitten is cleared from outside, as MapBehaviour does on a throw,
        // and the cleanup below still runs.
        while (bitten && numOfPresses > 0)
        {
            if (_switch)
            {
                if (Input.GetKeyDown(_left))
                {
                    numOfPresses--;
                    _switch = !_switch;
                }
                    
            }
            else
            {
                if (Input.GetKeyDown(_right))
                {
                    numOfPresses--;
                    _switch = !_switch;
                }
            }
            yield return null;
        }
        (PlayerNum == playerNum.Player_One ? _GM.P1_Shakedown : _GM.P2_Shakedown).gameObject.SetActive(false);
        foreach (Collider2D _c in GetComponentsInChildren<Collider2D>())
        {
            _c.enabled = true;
        }
        rb.simulated = true;
        foreach (Rigidbody2D _rb in GetComponentsInChildren<Rigidbody2D>())
        {
            _rb.simulated = true;
        }

        transform.SetParent(null);
        bitten = false;

        // Regen restarts from the stamina left at the bite.
        _regen = StartCoroutine(staminaRegen());

        (PlayerNum == playerNum.Player_One ? _GM.player2 : _GM.player1).biting = false;
        // Both players are pushed apart, each Repel running on its own object.
        _GM.player1.StartCoroutine(_GM.player1.Repel());
        _GM.player2.StartCoroutine(_GM.player2.Repel());
    }

    /// <summary>
    /// Guarded by falling so that a fall started twice, from the coyote timer and a throw, only
    /// counts once.
    /// </summary>
    public IEnumerator Fell()
    {
        if (falling)
            yield break;

        // canMove is cleared first so Move stops during the fall animation.
        canMove = false;
        falling = true;

        Debug.Log(PlayerNum + " fell!");
        anim.SetTrigger("Fell");
        yield return new WaitForSeconds(1f);

        // Respawns at the spawn point farther from the opponent. If P1_Spawn is farther it is
        // used; otherwise, including a tie, P2_Spawn is used.
        if (Vector2.Distance(_GM.P1_Spawn.transform.position, PlayerNum == playerNum.Player_One ? _GM.player2.transform.position : _GM.player1.transform.position) >
            Vector2.Distance(_GM.P2_Spawn.transform.position, PlayerNum == playerNum.Player_One ? _GM.player2.transform.position : _GM.player1.transform.position))
        {
            transform.position = _GM.P1_Spawn.position;
        }
        else
        {
            transform.position = _GM.P2_Spawn.position;
        }
            
        // Colliders and rigidbodies are switched on again, so the player has physics after respawn
        // however the fall began.
        foreach (Collider2D _c in GetComponentsInChildren<Collider2D>())
        {
            _c.enabled = true;
        }
        rb.simulated = true;
        foreach (Rigidbody2D _rb in GetComponentsInChildren<Rigidbody2D>())
        {
            _rb.simulated = true;
        }

        falling = false;
        canMove = true;
        // Stamina refills to max_stamina and the bar shows it as full.
        stamina = max_stamina;

        (PlayerNum == playerNum.Player_One ? _GM.P1_Health : _GM.P2_Health).value = stamina / max_stamina;
        numOfDeaths++;
        // Every completed fall ends the round: GM advances its count and Manager shows the upgrade
        // screen or loads the menu.
        _GM.NextRound();
        manager.EndRound();
        // Ends every coroutine on this player, including this one, any regen and a running Bitten
        // loop.
        StopAllCoroutines();
        
    }
}
