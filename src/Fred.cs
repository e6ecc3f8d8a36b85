/*
 * Drives Fred each frame: it reads keyboard and on-screen button input, applies gravity and
 * smoothed horizontal speed, and moves through Controller2D. It then runs the hang, mill, climb,
 * hit, slope and damage handlers, which overwrite input, velocity and gravity for special states.
 * Trigger callbacks set the environment flags (slopes, mills, wheel, water, jumper, spell) and
 * apply damage. Coroutines end timed states: the swing, the curse, the jumper lockout and the
 * post-damage blink. Most state is public static, so PlayerManager and SurfBoard read and set it
 * directly, and Awake resets it each time the object is created on a swap.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


//this is a controller file for the character Fred, all interaction with faller objects are templated here
[RequireComponent (typeof (Controller2D))]
public class Fred : MonoBehaviour {

	
	Vector2 input; 

	/// <summary>
	/// Smoothing times for SmoothDamp on horizontal speed: 0.2 s in the air and 0.01 s on the
	/// ground, so steering is much looser while airborne.
	/// </summary>
	float accelerationTimeAirborne = 0.2f;
	float accelerationTimeGrounded = 0.01f;
	/// <summary>
	/// Jump shape inputs; Start derives gravity and both jump speeds from these, so changing one
	/// changes all three derived values.
	/// </summary>
	float maxJumpHeight = 1.5f;
	float minJumpHeight = 0.7f;
	float timeToJumpApex = .35f;

	/// <summary>
	/// Base horizontal speed of 2.5. The slope and mill handlers overwrite it, and Update restores
	/// it each frame when no slope, mill or wheel is touched.
	/// </summary>
	public static float moveSpeed;
	/// <summary>
	/// Current gravity. It is set to zero while hanging or climbing and weakened in water, then
	/// recomputed from the jump constants to restore it.
	/// </summary>
	float gravity;
	public static float maxJumpVelocity;
	public static float minJumpVelocity;
    
    //this is where it keeps track of environments that prevent jumping
    public static bool surfing;
	/// <summary>
	/// Static, so it outlives this instance; Awake seeds it from Barney.velocity.
	/// </summary>
	public static Vector3 velocity;
	float velocityXSmoothing;
	Controller2D controller;
    Animator anim;

    /// <summary>
    /// hang is the request, set on a jump press and cleared when Space is released; hanging is the
    /// actual grab, set by HangSettings only when the controller reports canHang.
    /// </summary>
    public static bool hang;
    public static bool hanging;
    public static bool climbing;
	public static bool hitting;
	public static bool canHit;
    public static bool damaged;
    public static bool canBeDamaged;
    /// <summary>
    /// Counts grounded frames while damaged; drives the bounce sequence in Update.
    /// </summary>
    int damageBounceCount;

    public static bool onSlopeRight;
    public static bool onSlopeLeft;
    public static bool onMillLeft;
    public static bool onMillRight;
    public static bool onWheel;
    public static bool inWater;
    public static bool cursed;
    public static bool canJumpHigh;

    public AudioClip damagedClip;
    public AudioClip hitClip;

    SpriteRenderer spriteRenderer;

    void Awake()
    {
        HitButton.hitting = false;
        cursed = false;
        inWater = false;
        onWheel = false;
        onMillLeft = false;
        onMillRight = false;
        canJumpHigh = false;
        damageBounceCount = 0;
        onSlopeRight = false;
        onSlopeLeft = false;
        damaged = false;
        canBeDamaged = true;
        canHit = true;
        hitting = false;
        climbing = false;
        hanging = false;
        hang = false;
        maxJumpHeight = 1.5f;
        minJumpHeight = 0.7f;
        timeToJumpApex = .35f;
        moveSpeed = 2.5f;
        // The first child holds the attack hit box, kept off until the FredHit animation state is
        // playing.
        transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
        velocity = Barney.velocity;
    }

    void Start () 
	{
        spriteRenderer = GetComponent<SpriteRenderer>();
        anim = GetComponent<Animator>();
        controller = GetComponent<Controller2D>();

		// With height 1.5 and apex time 0.35: gravity = -3 / 0.1225 ≈ -24.49, and maxJumpVelocity
		// ≈ 24.49 × 0.35 ≈ 8.57.
		gravity = -(2 *maxJumpHeight)/Mathf.Pow(timeToJumpApex,2);
		maxJumpVelocity = Mathf.Abs(gravity) * timeToJumpApex;
		// Speed that reaches 0.7 under the same gravity: sqrt(2 × 24.49 × 0.7) ≈ 5.86.
		minJumpVelocity = Mathf.Sqrt(2*Mathf.Abs(gravity)*minJumpHeight);
	}
	
	/// <summary>
	/// Order matters: input and jump changes to velocity happen before the move, while the state
	/// handlers run after it, so their velocity changes take effect in the next frame's move. While
	/// hanging, climbing, hitting, damaged or surfing, input is not reread and keeps its last
	/// value; the handlers zero input.x where needed.
	/// </summary>
	void Update() {

        //provide direction inputs
        if (!hanging && !climbing && !hitting && !damaged && !surfing)
        {
            //find the axis inputs           
            input = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));

            //map the button inputs to the axis
            if (DirectionButton.dirRight)
            {
                // On-screen arrows override the keyboard axis; right wins if both are held.
                input.x = 1f;
            }
            else if (DirectionButton.dirLeft)
            {
                input.x = -1f;
            }
        }
        
		if (JumpButton.canJump == false || climbing)
		{
			// A pending on-screen jump request is dropped while jumping is disallowed or during a
			// climb.
			JumpButton.scaleJump = false;
		}

        if (controller.collisions.above || controller.collisions.below) {
			// Landing or hitting a ceiling clears vertical speed so gravity does not keep
			// accumulating.
			velocity.y = 0;
		}

        //sets character movespeed to base speed to avoid any issues with slowdown from objects
		if (!onSlopeLeft && !onSlopeRight && !onMillLeft && !onMillRight && !onWheel) {
			// The slope and mill handlers change moveSpeed, so it is reset here only when none of
			// those surfaces is touched.
			moveSpeed = 2.5f;
		}

        if (canJumpHigh && velocity.y < 0)
        {
            // Grounded frames reset velocity.y to 0 first, so the flag survives while standing and
            // is dropped only once airborne and falling.
            canJumpHigh = false;
        }
		
		if (damaged && controller.collisions.below) {
            // Landings one to three each bounce the hero up at 4.5 (maxJumpHeight × 3). Count 4
            // matches neither branch, so the next grounded frame reaches 5, which ends the damage
            // state, starts the one-second blink and re-arms hitting.
            damageBounceCount++;
            if (damageBounceCount < 4)
            {
                velocity.y = maxJumpHeight * 3;
            }
            else if (damageBounceCount > 4)
            {
                StartCoroutine(DoBlinks(1f, 0.01f));
                damageBounceCount = 0;
                canHit = true;
                damaged = false;
            }
		}


		//this is for the jump button
        if (Input.GetKeyDown(KeyCode.Space) || JumpButton.scaleJump)
        {
			if (!damaged && !surfing) {
				onSlopeRight = false;
				onSlopeLeft = false;

				if (!climbing && !damaged) 
				{
					// hang stays set until Space is released, letting HangSettings catch a ledge
					// at any point in the jump.
					hang = true;
				}
				
				if (!inWater) {
					if (controller.collisions.below) 
					{
						anim.SetBool ("jumping", true);
						if (!canJumpHigh) {
							// About 8.57 units/s, doubled to about 17.14 after touching a Jumper.
							velocity.y = maxJumpVelocity;
						} else if (canJumpHigh) {
							velocity.y = maxJumpVelocity * 2;
						}
					}
				} else if (inWater) {
					if (controller.collisions.below) 
					{
						anim.SetBool ("jumping", true);
						// In water a press gives a quarter jump (about 2.14), both from the floor
						// and while sinking, so repeated presses swim upward.
						velocity.y = maxJumpVelocity / 4;
					} else if (!controller.collisions.below && velocity.y < 0) {
						anim.SetBool ("jumping", true);
						velocity.y = maxJumpVelocity / 4;
					}
				}
			}
		}

		//this is for jump height control
        if (Input.GetKeyUp(KeyCode.Space)) {

			if (!surfing && !inWater) {
				hang = false;
				// Releasing Space early caps upward speed at about 5.86, giving short hops;
				// boosted Jumper jumps are not cut.
				if (!canJumpHigh && velocity.y > minJumpVelocity) {
					velocity.y = minJumpVelocity;
				}
			}
		}

        //HANDLE ANIMATIONS
        //direction Right
		if (input.x == 1 ) {
			// Flipping localScale.x mirrors the sprite and its hit box child; PlayerManager copies
			// this scale across a swap.
			transform.localScale = new Vector3(1,1,1);
			velocity.x = Mathf.SmoothDamp (velocity.x, input.x *moveSpeed, ref velocityXSmoothing, (controller.collisions.below)?accelerationTimeGrounded:accelerationTimeAirborne);
		}

        //direction left
		if (input.x == -1 ) {
			transform.localScale = new Vector3(-1,1,1);
			velocity.x = Mathf.SmoothDamp (velocity.x, input.x *moveSpeed, ref velocityXSmoothing, (controller.collisions.below)?accelerationTimeGrounded:accelerationTimeAirborne);
		}

        //do direction base velocity change
        float targetVelocityX = input.x * moveSpeed;
		float targetVelocityY = input.y * moveSpeed;
		
		// velocityXSmoothing is shared by every SmoothDamp call, so its state carries between
		// calls and frames.
		velocity.x = Mathf.SmoothDamp (velocity.x, targetVelocityX, ref velocityXSmoothing, (controller.collisions.below) ? accelerationTimeGrounded : accelerationTimeAirborne);
		// Gravity is integrated into vertical speed before the move, so a grounded hero is pressed
		// slightly down each frame.
		velocity.y += gravity * Time.deltaTime;

        // Move receives this frame's displacement, velocity times deltaTime.
        controller.Move(velocity * Time.deltaTime, false);
		
        Animations();
		
		// Damage and curse suspend hang, mill, climb, hit and slope handling; DamageSettings still
		// runs so it can hold the damaged state.
		if (!damaged && !cursed) {
			if (!climbing) {
				// Hang and mill logic pause during a climb so they cannot overwrite the climb's
				// position and gravity.
				HangSettings ();
				MillSettings ();
			}

			ClimbSettings ();
			HitSettings ();
			SlopeSettings ();
		}

        DamageSettings();

    }


    //handles hang behaviour
    void HangSettings()
    {
        // While hanging, gravity and velocity are zero and the body is pinned to
        // controller.holdPos each frame. Releasing hang restores gravity from the jump constants
        // and clears controller.canHang.
        if (hang && controller.canHang && !hitting)
        {
            hanging = true;
            input.x = 0f;
            velocity.y = 0f;
            velocity.x = 0f;
            gravity = 0f;
        }
        else if (!hang)
        {
            hanging = false;
            gravity = -(2 * maxJumpHeight) / Mathf.Pow(timeToJumpApex, 2);
            controller.canHang = false;
        }
        
        // Pinning is skipped while the hero has a parent, such as the surf board, so it moves with
        // the parent instead.
        if (hanging && transform.parent == null)
        {
            transform.position = controller.holdPos;
        }

    }

    //handles climb behaviour
    void ClimbSettings() 
	{
        if (hanging)
        {
            // A climb starts only once the hang animation is actually playing and the grab is not
            // a handle, on W or the on-screen up arrow.
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("FredHang") && !controller.isHandle)
            {
                if ((Input.GetKeyDown(KeyCode.W) || DirectionButton.dirUp))
                {
                    climbing = true;
                    hanging = false;
                    hang = false;
                }
            }
        }

        if (climbing)
        {
            input.x = 0f;
            velocity.y = 0f;
            velocity.x = 0f;
            gravity = 0;
            // Moves toward controller.climbPos at moveSpeed, normally 2.5 units/s. Gravity stays
            // zero until the next HangSettings call, which restores it because hang is now false.
            transform.position = Vector3.MoveTowards(transform.position, controller.climbPos, moveSpeed * Time.deltaTime);
        }

        // MoveTowards lands exactly on the target, so this equality ends the climb.
        if (transform.position == controller.climbPos)
        {
            climbing = false;
        }
    }
    
    void HitSettings()
	{
		if (!climbing && !hanging) {
			if (Input.GetKeyDown (KeyCode.Z) || HitButton.hitting) 
			{
				// canHit blocks a second swing until the current one reaches its FredHit_2 sprite.
				// HitButton.hitting is consumed here, so one on-screen press yields one swing.
				if (!hitting && canHit)
                {
                    GetComponent<AudioSource>().PlayOneShot(hitClip);

                    // A grounded swing stops the hero; an airborne swing keeps its drift.
                    if (controller.collisions.below)
					{
						input.x = 0f;
						velocity.x = 0f;
					}
					
					canHit = false;
					hitting = true;
					HitButton.hitting = false;
				}
			}
		}

		if (hitting) 
		{
			controller.canHang = false;
		}
		
		// Reaching the FredHit_2 sprite re-arms canHit and schedules ExitHitState, which clears
		// hitting 0.1 s later, tying the end of a swing to the animation.
		if (spriteRenderer.sprite.name == "FredHit_2" && !canHit) {
			StartCoroutine ("ExitHitState");
			canHit = true;
		}
		
		// The hit box is enabled only on frames when the animator is in the FredHit state.
		transform.GetChild (0).GetComponent<BoxCollider2D> ().enabled = (anim.GetCurrentAnimatorStateInfo (0).IsName ("FredHit"));
	}

    //manages bahviour when damaged
    void DamageSettings()
    {
        // Runs every frame while damaged: it holds the hero still horizontally, restores normal
        // gravity even underwater, cancels hang, hit and curse, and keeps the hit box off. Only
        // Update's bounce sequence ends the state.
        if (damaged)
        {
            input.x = 0f;
            velocity.x = 0f;
            gravity = -(2 * maxJumpHeight) / Mathf.Pow(timeToJumpApex, 2);
            hitting = false;
            hang = false;
            hanging = false;
            controller.canHang = false;
            canHit = false;
            cursed = false;
            transform.GetChild(0).GetComponent<BoxCollider2D>().enabled = false;
        }
    }

    //manages slope slide behaviour
    void SlopeSettings()
    {
        if (onSlopeRight)
        {
            // This is set after the frame's move, so 25 is where next frame's SmoothDamp starts;
            // with the 0.01 s grounded smoothing it is pulled quickly toward input.x × moveSpeed.
            velocity.x = 25;

            if (input.x == 0)
            {
                transform.localScale = new Vector3(1, 1, 1);
                anim.SetBool("sliding", true);
            }
            else if (input.x == -1)
            {
                // Pushing against the slide gives a target of -1 × -2.5 = +2.5, so the hero still
                // drifts down the slope, just slower; pushing with it raises speed to 5.
                moveSpeed = -2.5f;
                anim.SetBool("sliding", false);
            }
            else if (input.x == 1)
            {
                moveSpeed = 5f;
                anim.SetBool("sliding", false);
            }
        }

        else if (onSlopeLeft)
        {
            velocity.x = -25;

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
            else if (input.x == 1)
            {
                moveSpeed = -2.5f;
                anim.SetBool("sliding", false);
            }
        }
        else if (!onSlopeLeft && !onSlopeRight && !surfing)
        {
            // While surfing, the sliding animation stays on; Animations sets it.
            anim.SetBool("sliding", false);
        }

    }

    void MillSettings()
	{
		// Mills force horizontal speed to 15 toward their side each frame and cut steering to 0.5,
		// so input barely counters the push.
		if (onMillLeft) {
			moveSpeed = 0.5f;
			velocity.x = -15;
			
		} else if (onMillRight) {
			moveSpeed = 0.5f;
			velocity.x = 15;
		}				
	}

    void Animations()
    {
        //handle animator values

        if (!inWater)
        {
            // On land, running needs ground contact; in water any horizontal input counts, for
            // swimming.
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

        // falling is raised only when airborne, out of water, descending and not in the FredJump
        // state. While airborne outside FredJump and rising, it keeps its previous value.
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

        // While damaged these bools keep their last values, and the damaged bool drives the
        // animation instead.
        if(!damaged)
        {
            anim.SetBool("hanging", hanging);
            anim.SetBool("climbing", climbing);
            anim.SetBool("hitting", hitting);
        }
        anim.SetBool("damaged", damaged);

        if (surfing)
        {
            anim.SetBool("sliding", true);
        }


        anim.SetBool("cursed", cursed);
    }

    void OnTriggerEnter2D(Collider2D other)
	{
        if (other.gameObject.tag == "Enemy" || other.gameObject.tag == "Weapon")
        {
            // Enemies and weapons cost one heart. Only with more than one heart left does the hit
            // start the damaged bounce and invulnerability. For example, 3 becomes 2 with a
            // bounce, while 1 becomes 0 with no damage state.
            if (canBeDamaged && !climbing)
            {
                if (PlayerManager.heartCount > 1)
                {
                    GetComponent<AudioSource>().PlayOneShot(damagedClip);
                    damaged = true;
                    canBeDamaged = false;
                }
                PlayerManager.heartCount -= 1;
            }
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
            // Entering WaterExit from below its box launches the hero up at full jump speed.
            if (this.transform.position.y < other.gameObject.GetComponent<BoxCollider2D>().bounds.min.y)
            {
                velocity.y = maxJumpVelocity;
            }
        }

        if (other.gameObject.tag == "Water") 
		{
			// Vertical speed is cleared on entry, so a fall does not carry into the weaker water
			// gravity.
			velocity.y = 0;
		}
		
		// A spell curses for four seconds and drops any hang or swing; Update skips the state
		// handlers meanwhile.
		if (other.gameObject.tag == "Spell") {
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

        if (other.gameObject.tag == "Jumper")
        {
            // The Jumper's collider is switched off for 0.2 s after leaving it. Destroying this
            // object stops that coroutine, which is why PlayerManager re-enables a Jumper on swap.
            StartCoroutine(ResetJumper(other));
        }

        if (other.gameObject.tag == "MillLeft")
        {
            onMillLeft = false;
            // Leaving a mill zeroes horizontal speed only if the player is steering; otherwise the
            // push speed carries on.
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

        if (other.gameObject.tag == "Water")
        {
            inWater = false;
            // Normal gravity is restored on leaving water; OnTriggerStay2D keeps overriding it
            // while still inside.
            gravity = -(2 * maxJumpHeight) / Mathf.Pow(timeToJumpApex, 2);
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        //set gravity for water by checking for the tag on non-grounded places
        if (collision.gameObject.tag == "Water")
        {
			inWater = true;
			
			if (!damaged) {
				// Water gravity uses three times the apex time, so it is one ninth of normal:
				// about -2.72 instead of -24.49. A damaged hero gets full gravity.
				gravity = -(2 * maxJumpHeight) / Mathf.Pow(timeToJumpApex * 3f, 2);
			} else {
				gravity = -(2 * maxJumpHeight) / Mathf.Pow(timeToJumpApex, 2);
			}
        }
    }

    //reset hit state
    IEnumerator ExitHitState()
	{
		yield return new WaitForSeconds (0.1f);
		hitting = false;
	}

    //This is for doing the blink on damage
    IEnumerator DoBlinks(float duration, float blinkTime)
    {
        // Each pass takes one frame's deltaTime off duration but waits at least a frame, so
        // toggling lasts about duration seconds.
        while (duration > 0f)
        {
            duration -= Time.deltaTime;

            //toggle renderer
            spriteRenderer.enabled = !spriteRenderer.enabled;
            //wait for a bit
            yield return new WaitForSeconds(blinkTime);

        }

        //make sure renderer is enabled when we exit
        GetComponent<BoxCollider2D>().enabled = false;
        // Cycling the body collider off and on makes overlapping triggers report a fresh enter, so
        // an enemy still touching after the blink can deal damage once canBeDamaged is true.
        GetComponent<BoxCollider2D>().enabled = true;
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
        // The curse lasts four seconds unless DamageSettings clears it sooner.
        yield return new WaitForSeconds(4f);
        cursed = false;
    }
}
