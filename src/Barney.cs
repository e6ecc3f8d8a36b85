/*
 * Drives a 2D platformer character. Each frame, Update reads keyboard axes and on-screen buttons
 * into input, applies the jump, short-jump and damage-bounce rules to velocity, and smooths
 * horizontal speed. It then adds gravity and hands the frame's displacement to Controller2D.Move
 * before running the hang, climb, hit, slope, mill and damage handlers. Trigger callbacks set the
 * public static flags (slopes, mills, wheel, water, jumper, spell, enemy hits) that Update reads,
 * and coroutines time the end of hits, curses, damage blinking and jumper re-enabling. Because the
 * flags are static they outlive a scene load, which is why Awake resets most of them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Controller2D))]
public class Barney : MonoBehaviour
{
    /// <summary>
    /// Raw axis values in -1..1, with x forced to exactly ±1 by the direction buttons. While Update
    /// skips reading (hitting, damaged, climbing, on top of a bar, surfing), the previous value
    /// stays in effect unless a handler zeroes it.
    /// </summary>
    private Vector2 input;

    //Mathf for jump height and speed
    private float maxJumpHeight;
    private float minJumpHeight;
    private float timeToJumpApex;
    /// <summary>
    /// Reset to 2.5 every frame unless a slope, mill or wheel flag is set. The slope handler may
    /// set it negative, which reverses the direction that input produces.
    /// </summary>
    public static float moveSpeed;
    /// <summary>
    /// Derived in Start. It is zeroed while hanging and swapped for a weaker value in water, so
    /// each handler that ends those states recomputes it from the same formula.
    /// </summary>
    private float gravity;
    public static float maxJumpVelocity;
    public static float minJumpVelocity;

    /// <summary>
    /// While true, input reading, jumps and short jumps are skipped, and the sliding animation is
    /// forced on.
    /// </summary>
    public static bool surfing;

    /// <summary>
    /// Units per second. It is scaled by Time.deltaTime only when passed to Move. Because it is
    /// static, other scripts share the same vector.
    /// </summary>
    public static Vector3 velocity;
    /// <summary>
    /// Running state that Mathf.SmoothDamp needs between calls, so it must persist across frames.
    /// </summary>
    private float velocityXSmoothing;
    /// <summary>
    /// Seconds SmoothDamp takes to reach the target speed: 0.2 in the air, and 0.01 on the ground
    /// for near-instant response.
    /// </summary>
    private float accelerationTimeAirborne = .2f;
    private float accelerationTimeGrounded = .01f;

    //Private references
    private Controller2D controller;
    private Animator anim;
    private SpriteRenderer spriteRenderer;

    public static bool canJumpHigh;
    public static bool hitting;
    public static bool canHit;
    public static bool damaged;
    public static bool canBeDamaged;
    /// <summary>
    /// Counts grounded frames while damaged, which drives the bounce-then-recover sequence in
    /// Update.
    /// </summary>
    private int damageBounceCount;
    public static bool onSlopeRight;
    public static bool onSlopeLeft;
    public static bool onMillLeft;
    public static bool onMillRight;
    public static bool onWheel;
    public static bool inWater;
    public static bool cursed;
    public static bool hanging;
    public static bool climbing;
    public static bool onTopOfBar;
    public static bool hang;

    public AudioClip damagedClip;

    public AudioClip hitClip;
    public GameObject projectile;

    /// <summary>
    /// Runs before Start, so the jump parameters are set before Start derives gravity and the jump
    /// velocities from them.
    /// </summary>
    void Awake()
    {
        HitButton.hitting = false;
        cursed = false;
        inWater = false;
        onWheel = false;
        canJumpHigh = false;
        damageBounceCount = 0;
        onTopOfBar = false;
        climbing = false;
        hang = false;
        hanging = false;
        onSlopeRight = false;
        onSlopeLeft = false;
        damaged = false;
        canBeDamaged = true;
        canHit = true;
        hitting = false;

        maxJumpHeight = 1.5f;
        minJumpHeight = 0.7f;
        timeToJumpApex = 0.35f;
        moveSpeed = 2.5f;
        velocity = Fred.velocity;
    }

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        controller = GetComponent<Controller2D>();

        // Derived from jump height and time to apex: -(2*1.5)/0.35² ≈ -24.49. That gives
        // maxJumpVelocity ≈ 24.49*0.35 ≈ 8.57 and minJumpVelocity = √(2*24.49*0.7) ≈ 5.86.
        gravity = -(2 * maxJumpHeight) / Mathf.Pow(timeToJumpApex, 2);
        maxJumpVelocity = Mathf.Abs(gravity) * timeToJumpApex;
        minJumpVelocity = Mathf.Sqrt(2 * Mathf.Abs(gravity) * minJumpHeight);
    }

    void Update()
    {

        if (!hitting && !damaged && !climbing && !onTopOfBar && !surfing)
        {
            input = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
            if (DirectionButton.dirRight)
            {
                input.x = 1;
            }
            else if (DirectionButton.dirLeft)
            {
                input.x = -1;
            }
        }

        // Clears the button's jump request when jumping is not allowed or while climbing, so the
        // jump block below does not fire.
        if (!JumpButton.canJump  || climbing)
        {
            JumpButton.scaleJump = false;
        }

        // Stops vertical speed on ceiling or ground contact so gravity does not keep accumulating
        // while blocked.
        if (controller.collisions.above || controller.collisions.below)
        {
            velocity.y = 0;
        }

        // Only a default. The slope and mill handlers run later this frame and override it, so
        // their values take effect in the next frame's movement.
        if (!onSlopeLeft && !onSlopeRight && !onMillLeft && !onMillRight && !onWheel)
        {
            moveSpeed = 2.5f;
        }

        // The jumper boost is kept only until the character starts falling.
        if (canJumpHigh && velocity.y < 0)
        {
            canJumpHigh = false;
        }


        // Damage bounce. Grounded frames 1 to 3 launch upward at 1.5*3 = 4.5 units/s, frame 4 does
        // nothing, and frame 5 ends the damaged state and starts blinking. DoBlinks later restores
        // canBeDamaged.
        if (damaged && controller.collisions.below)
        {
            damageBounceCount++;
            if (damageBounceCount < 4)
            {
                velocity.y = maxJumpHeight * 3.0f;
            }
            else if (damageBounceCount > 4)
            {
                StartCoroutine(DoBlinks(1, 0.01f));
                damageBounceCount = 0;
                canHit = true;
                damaged = false;
            }
        }

        //Jump
        if (Input.GetKeyDown(KeyCode.Space) || JumpButton.scaleJump)
        {
            // A jump clears the bar, slope and on-top flags and sets hang, so a jump that reaches
            // a grab point can latch on in HangSettings.
            if (!damaged && !climbing && !surfing)
            {
                Bar.changeTag = false;
                onTopOfBar = false;
                hang = true;
                onSlopeRight = false;
                onSlopeLeft = false;

                if (!inWater)
                {
                    if (controller.collisions.below)
                    {
                        anim.SetBool("jumping", true);
                        if (!canJumpHigh)
                        {
                            velocity.y = maxJumpVelocity;
                        }
                        else if (canJumpHigh)
                        {
                            // A jumper boost multiplies the normal 8.57 launch by 2.3, giving
                            // about 19.7 units/s.
                            velocity.y = maxJumpVelocity * 2.3f;
                        }
                    }
                }
                else if (inWater)
                {
                    // In water, a stroke of 8.57/4 ≈ 2.14 units/s is allowed from the ground or
                    // whenever sinking, so repeated presses swim upward.
                    if (controller.collisions.below)
                    {
                        anim.SetBool("jumping", true);
                        velocity.y = maxJumpVelocity / 4f;
                    }
                    else if (!controller.collisions.below && velocity.y < 0)
                    {
                        anim.SetBool("jumping", true);
                        velocity.y = maxJumpVelocity / 4f;
                    }
                }
            }
        }
        //Short Jump
        if (Input.GetKeyUp(KeyCode.Space) && !surfing && !inWater)
        {
            hang = false;
            if (!canJumpHigh)
            {
                if (velocity.y > minJumpVelocity)
                {
                    velocity.y = minJumpVelocity;
                    
                }
            }
            
        }

        // Facing is set by mirroring localScale.x, which HitSettings later reads to pick the shot
        // direction.
        if (input.x == 1)
        {
            transform.localScale = new Vector3(1, 1, 1);
            velocity.x = Mathf.SmoothDamp(velocity.x, input.x * moveSpeed, ref velocityXSmoothing, (controller.collisions.below) ? accelerationTimeGrounded : accelerationTimeAirborne);
        }
       
        if (input.x == -1)
        {
            transform.localScale = new Vector3(-1, 1, 1);
            velocity.x = Mathf.SmoothDamp(velocity.x, input.x * moveSpeed, ref velocityXSmoothing, (controller.collisions.below) ? accelerationTimeGrounded : accelerationTimeAirborne);
        }
       

        float targetVelocityX = input.x * moveSpeed;
        float targetVelocityY = input.y * moveSpeed;

        velocity.x = Mathf.SmoothDamp(velocity.x, targetVelocityX, ref velocityXSmoothing, (controller.collisions.below) ? accelerationTimeGrounded : accelerationTimeAirborne);


        // Gravity is integrated before the move, so the displacement passed to Move already
        // includes this frame's fall.
        velocity.y += gravity * Time.deltaTime;
        controller.Move(velocity * Time.deltaTime);

        Animations();

        // Hang, climb, hit, slope and mill handling is suspended while damaged or cursed.
        // DamageSettings still runs every frame.
        if (!damaged && !cursed)
        {
            HangSettings();
            ClimbSettings();
            HitSettings();
            SlopeSettings();
            MillSettings();
        }

        DamageSettings();
    }

   

    /// <summary>
    /// Applies only while hang is set by a jump press and Controller2D reports a grab point. On the
    /// first such frame the character snaps to hangPos, then gravity and vertical speed are held at
    /// zero. When hang is cleared, gravity is restored unless climbing.
    /// </summary>
    void HangSettings()
    {
        if (hang && controller.canHangBarney && !hitting)
        {
           
            if (!hanging)
            {
                transform.position = controller.hangPos;
                hanging = true;
            }

            input.y = 0;
            gravity = 0;
            velocity.y = 0;

        }
        else if (!hang )
        {
            hanging = false;
            controller.canHangBarney = false;
           

            if (!climbing)
            {
                gravity = -(2 * maxJumpHeight) / Mathf.Pow(timeToJumpApex, 2);
            }
        }

        // Without horizontal input, a hanging character stops instead of drifting.
        if (hanging && input.x == 0)
        {
            velocity.x = 0;
        }
    }

    /// <summary>
    /// From a hang, W or the up button starts a climb. The character then rises straight to
    /// climbPosBarney.y at moveSpeed units per second, with z forced to 0. The exact position check
    /// works because MoveTowards returns the target once it is within one step. Reaching it sets
    /// onTopOfBar, which stops input reading until a jump clears it.
    /// </summary>
    void ClimbSettings()
    {

        if (hanging)
        {
            if (Input.GetKeyDown(KeyCode.W) || DirectionButton.dirUp)
            {
                climbing = true;
                hanging = false;
                hang = false;
                controller.canHangBarney = false;
            }
        }

        if (climbing)
        {

            input.x = 0;
            velocity.x = 0;
            transform.position = Vector3.MoveTowards(transform.position, new Vector3(transform.position.x, controller.climbPosBarney.y, 0), moveSpeed * Time.deltaTime);

            if (transform.position == new Vector3(transform.position.x, controller.climbPosBarney.y, 0))
            {
                onTopOfBar = true;
                climbing = false;

            }

        }
    }

    /// <summary>
    /// Firing needs all of the following: not already hitting, canHit, not climbing, not in the
    /// hang-walk animation, and no object tagged Projectile in the scene, so at most one shot
    /// exists at a time. A grounded shot also stops horizontal movement.
    /// </summary>
    void HitSettings()
    {
        
        if (Input.GetKeyDown(KeyCode.Z) || HitButton.hitting)
        {
            if (!hitting && canHit && !climbing)
            {
                if (!anim.GetCurrentAnimatorStateInfo(0).IsName("BarneyHangWalk") && GameObject.FindGameObjectWithTag("Projectile") == null)
                {

                    if (controller.collisions.below)
                    {
                        input.x = 0;
                        velocity.x = 0;
                    }

                    canHit = false;
                    hitting = true;

                    GetComponent<AudioSource>().PlayOneShot(hitClip);
                    GameObject shootingObject = Instantiate(projectile, transform.position, Quaternion.identity);

                    // A scale.x of 1 means facing right; anything else fires left with the same
                    // 450 force.
                    if (transform.localScale.x == 1)
                    {
                        shootingObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(450.0f, 0.0f));
                    }
                    else
                    {
                        shootingObject.GetComponent<Rigidbody2D>().AddForce(new Vector2(-450.0f, 0.0f));
                    }
                }
            }
        
           
        }

        if (hitting)
        {
            controller.canHangBarney = false;
        }

        // The hit ends when the sprite reaches the frame named BarneyHit_3. canHit returns at
        // once, and ExitHitState clears hitting 0.01 s later.
        if (spriteRenderer.sprite.name == "BarneyHit_3" && canHit == false)
        {
            StartCoroutine("ExitHitState");
            canHit = true;
        }

    }

    /// <summary>
    /// Each damaged frame freezes horizontal motion, restores normal gravity (undoing the zero from
    /// hanging or the water value), and cancels hitting, hanging and the curse.
    /// </summary>
    void DamageSettings()
    {
        if (damaged)
        {
            input.x = 0;
            velocity.x = 0;
            gravity = -(2 * maxJumpHeight) / Mathf.Pow(timeToJumpApex, 2);

            hitting = false;
            controller.canHangBarney = false;
            canHit = false;
            hanging = false;
            hang = false;
            cursed = false;
        }
    }

    /// <summary>
    /// A right slope forces x velocity to 25 every frame. Idle, the character faces downhill and
    /// slides. Pressing right sets moveSpeed to 5; pressing left sets it to -2.5, so the next
    /// frame's target is -1 * -2.5 = +2.5, still moving right but slower. The left slope mirrors
    /// this.
    /// </summary>
    void SlopeSettings()
    {
       if (onSlopeRight)
       {
            velocity.x = 25f;

            if (input.x == 0)
            {
                transform.localScale = new Vector3(1, 1, 1);
                anim.SetBool("sliding", true);
            }
           else if (input.x == -1)
           {
                    moveSpeed = -2.5f;
                    anim.SetBool("sliding", false);
           }
           else if(input.x == 1)
           {
                    moveSpeed = 5f;
                    anim.SetBool("sliding", false);
           }
           
        }
       else if(onSlopeLeft)
       {
                    velocity.x = -25f;
           if (input.x == 0)
           {
                transform.localScale = new Vector3(-1, 1, 1);
                anim.SetBool("sliding", true);
           }
               else if (input.x == -1)
               {
                     moveSpeed = 5f;
                     anim.SetBool("sliding", false);
               }
               else if(input.x == 1)
               {
                    moveSpeed = -2.5f;
                    anim.SetBool("sliding", false);
               }
           }
            else if(!onSlopeLeft && !onSlopeRight && !surfing)
            {
                anim.SetBool("sliding", false);
            }
           
        
    }

    /// <summary>
    /// Mills push x velocity to ±15 and drop moveSpeed to 0.5, so input barely counters the push.
    /// </summary>
    void MillSettings()
    {
        if (onMillLeft)
        {
            velocity.x = -15f;
            moveSpeed = 0.5f;
        }
        else if (onMillRight)
        {
            moveSpeed = 0.5f;
            velocity.x = 15f;
        }
    }

    void Animations()
    {
        // On land, running needs ground contact; in water, any horizontal input counts as running.
        if (!inWater)
        {
            if (input.x != 0 && controller.collisions.below)
            {
                anim.SetBool("running", true);
            }
            else
            {
                anim.SetBool("running", false);
            }
        }
        else
        {
            if (input.x != 0)
            {
                anim.SetBool("running", true);
            }
            else
            {
                anim.SetBool("running", false);
            }
        }


        if (controller.collisions.below)
        {
            anim.SetBool("jumping", false);
        }


        if (inWater && velocity.y < 0)
        {
            anim.SetBool("jumping", false);
        }

        // Falling is set only when airborne, out of water, not in the FredJump state, and
        // descending. When the outer test passes but y is not negative, the parameter is left
        // unchanged.
        if (!anim.GetCurrentAnimatorStateInfo(0).IsName("FredJump") && !controller.collisions.below && !inWater)
        {
            if (velocity.y < 0)
            {
                anim.SetBool("falling", true);
            }
        }
        else
        {
            anim.SetBool("falling", false);

        }

        // The hitting parameter is frozen while damaged, so the damage animation is not
        // interrupted.
        if (!damaged)
        {
            anim.SetBool("hitting", hitting);
        }

        anim.SetBool("damaged", damaged);
        anim.SetBool("hanging", hanging);
        anim.SetBool("climbing", climbing);
        anim.SetBool("cursed", cursed);

        if (input.x == 0 || !hanging)
        {
            anim.SetBool("hangWalking", false);
        }
        else if (hanging)
        {
            anim.SetBool("hangWalking", true);
        }

        if (surfing)
        {
            anim.SetBool("sliding", true);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        //Damage
        if (other.gameObject.tag == "Enemy" && canBeDamaged && !climbing)
        {
            // Hearts always drop by one on an enemy touch. The bounce, sound and invulnerability
            // start only when more than one heart remained before the hit, so losing the last
            // heart skips them.
            if (PlayerManager.heartCount > 1)
            {
                GetComponent<AudioSource>().PlayOneShot(damagedClip);
                damaged = true;
                canBeDamaged = false;
            }

                PlayerManager.heartCount -= 1;
        }

            if (other.gameObject.tag == "SlopeRight")
            {
                onSlopeRight = true;
            }
            if (other.gameObject.tag == "SlopeLeft")
            {
                onSlopeLeft = true;

            }

        if (other.gameObject.tag == "Jumper")
        {
            canJumpHigh = true;
        }

        if (other.gameObject.tag == "MillLeft")
        {
            onMillLeft = true;
        }

        if (other.gameObject.tag == "MillRight")
        {
            onMillRight = true;
        }

        if (other.gameObject.tag == "Wheel")
        {
            onWheel = true;
        }

        if (other.gameObject.tag == "WaterExit")
        {
            // Entering the exit trigger from below its bottom edge launches the character out at
            // full jump speed.
            if (transform.position.y < other.gameObject.GetComponent<BoxCollider2D>().bounds.min.y)
            {
                velocity.y = maxJumpVelocity;
            }
        }

        // Water entry stops vertical motion. inWater itself is set each frame in OnTriggerStay2D.
        if(other.gameObject.tag == "Water")
        {
            velocity.y = 0;
        }

        // Each Spell touch starts its own 4-second ExitCurse, so an earlier coroutine can end a
        // later curse early.
        if (other.gameObject.tag == "Spell")
        {
            cursed = true;
            hanging = false;
            hitting = false;
            StartCoroutine("ExitCurse");
        }

    }

    void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.tag == "SlopeRight")
        {
            onSlopeRight = false;
        }
        if (other.gameObject.tag == "SlopeLeft")
        {
            onSlopeLeft = false;

        }

        // The jumper stays usable; its collider is disabled briefly so it does not re-trigger at
        // once.
        if (other.gameObject.tag == "Jumper")
        {
            StartCoroutine(ResetJumper(other));
        }

        if (other.gameObject.tag == "MillLeft")
        {
            onMillLeft = false;
            // With input held, leaving a mill drops the residual ±15 push immediately.
            if (input.x != 0)
            {
                velocity.x = 0;
            }
        }

        if (other.gameObject.tag == "MillRight")
        {
            onMillRight = false;
            if (input.x != 0)
            {
                velocity.x = 0;
            }
        }

        if (other.gameObject.tag == "Wheel")
        {
            onWheel = false;
        }


        if(other.gameObject.tag == "Water")
        {
            inWater = false;
            gravity = -(2 * maxJumpHeight) / Mathf.Pow(timeToJumpApex, 2);
        }
    }

    /// <summary>
    /// While inside water and not damaged, gravity uses three times the apex time: -(3)/1.05² ≈
    /// -2.72, one ninth of normal gravity.
    /// </summary>
    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Water")
        {
           
            inWater = true;
            if (!damaged)
            {
                gravity = -(2 * maxJumpHeight) / Mathf.Pow(timeToJumpApex * 3, 2);
            }
            else
            {
                gravity = -(2 * maxJumpHeight) / Mathf.Pow(timeToJumpApex, 2);
            }
        }
    }

    IEnumerator ExitHitState()
    {
        yield return new WaitForSeconds(0.01f);
        hitting = false;
    }


    /// <summary>
    /// Toggles the sprite every blinkTime seconds but subtracts each frame's deltaTime from
    /// duration. Afterwards it cycles the collider off and on, so contacts that began during
    /// invulnerability can be detected again.
    /// </summary>
    IEnumerator DoBlinks(float duration, float blinkTime)
    {
        while (duration > 0f)
        {
            duration -= Time.deltaTime;

            spriteRenderer.enabled = !spriteRenderer.enabled;
            yield return new WaitForSeconds(blinkTime);
        }
        //Reset boxCollider
        gameObject.GetComponent<BoxCollider2D>().enabled = false;
        gameObject.GetComponent<BoxCollider2D>().enabled = true;
        canBeDamaged = true;
        spriteRenderer.enabled = true;
    }

    IEnumerator ResetJumper(Collider2D other)
    {
        other.gameObject.GetComponent<BoxCollider2D>().enabled = false;
        yield return new WaitForSeconds(0.2f);
        other.gameObject.GetComponent<BoxCollider2D>().enabled = true;
    }

    IEnumerator ExitCurse()
    {
        yield return new WaitForSeconds(4);
        cursed = false;
    }
}
