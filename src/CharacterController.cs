/*
 * Runs a side-scrolling character each frame, first checking for ground below it, then applying
 * forward speed and jump input, then choosing the sprite animation; that order lets movement and
 * animation use this frame's grounded state. Hitting an object tagged "obst" kills the character
 * and reports a death type to the GameController. Entering a trigger tagged "pickup" collects that
 * pickup. Start and Reset both put the character back at its starting position in the idle state.
 */
using UnityEngine;

public class CharacterController : MonoBehaviour {

    public PackedSprite character_sprite;
    public Rigidbody2D rb;

    private string current_animation;

    private bool is_grounded;
    private bool double_jumping;
    private bool is_dead;

    public GameController controller;

    public float character_size = 0.2f;
    public AudioSource sfx_source;
    public AudioClip jump_1, jump_2;

    public void Reset() {
        Init();
    }

    void Start () {
    	Init();
    }

    void Init() {
        is_dead = false;
        double_jumping = false;
        character_sprite.PlayAnim("idle");
        current_animation = "idle";
        transform.position = new Vector3(-8, -8.05f, 0);
        character_sprite.transform.localScale = new Vector2(character_size, character_size);
    }

    void CheckGrounded() {
        // Only physics layer 8 is tested (1 << 8 = 256); the ray runs 0.1 units straight down from
        // the pivot, so grounded means a layer-8 collider lies within 0.1 units below the
        // transform.
        int layer_mask = (1 << 8);
        RaycastHit2D hit = Physics2D.Raycast (transform.position, -Vector2.up, 0.1f, layer_mask);
        
        if (hit.collider != null) {
            is_grounded = true;
        } else {
            is_grounded = false;
        }
    }

    void PlayerMovement() {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }

        //If we are grounded, we are obviously not double jumping
        if (is_grounded) {
            double_jumping = false;
        }

        // While in game, horizontal speed is set to 15 every frame and physics keeps the vertical
        // speed.
        if (controller.InGame()) {
            rb.velocity = new Vector2(15f, rb.velocity.y);
        }

        if (controller.InGame()) {
            //If the player is dead, they can't jump
            if (Input.GetKeyDown("space") || 
                (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
            {
				// A touch counts only outside the top-left corner, meaning right of 20% of the
				// width or below 80% of the height; on a 1000x500 screen a tap at (150, 450) is
				// ignored. A key press with no touches passes through touchCount == 0.
				if (Input.touchCount == 0 || Input.GetTouch(0).position.x > Screen.width*0.2f || Input.GetTouch(0).position.y < Screen.height*0.8f ){
					// Allows at most one air jump, which sets double_jumping; the flag is cleared
					// only when CheckGrounded finds ground again.
					if (!double_jumping && !is_dead) {
	                    if (!is_grounded) {

	                        // Volume is read from PlayerPrefs on each jump and defaults to 1.
	                        sfx_source.PlayOneShot(jump_2, PlayerPrefs.GetFloat("sfx_volume", 1.0f));

							// apply jump
							rb.velocity = new Vector2(rb.velocity.x, 29);
							// Set flag to true for upcoming double jump
							double_jumping = true;
						} else {
	                        sfx_source.PlayOneShot(jump_1, PlayerPrefs.GetFloat("sfx_volume", 1.0f));
							// apply jump
							rb.velocity = new Vector2(rb.velocity.x, 29);
						}
					}
				}
			}
		}
    }

    void PlayerAnimation() {
        // The order of checks sets priority: death, then idle, then flip during a double jump,
        // then rising or falling beyond a 0.5 band, then running. If no branch matches, for
        // example when airborne with vertical speed within ±0.5, the previous animation stays.
        if (is_dead) {
            current_animation = "die";
        } else if (rb.velocity.x == 0 && is_grounded) {
            current_animation = "idle";
        } else if (double_jumping) {
            current_animation = "flip";
        } else if (rb.velocity.y > 0.5f && !is_grounded) {
            current_animation = "jump_up";
        } else if (rb.velocity.y < -0.5f && !is_grounded) {
            current_animation = "jump_down";
        } else if (rb.velocity.x != 0 && is_grounded) {
            current_animation = "run";
        }

        // The animation restarts only when its name changes, so it doesn't restart every frame.
        if (character_sprite.GetCurAnim() != null && character_sprite.GetCurAnim().name != current_animation) {
            character_sprite.PlayAnim(current_animation);
        }

        if (Time.timeScale == 0) {
            character_sprite.SetFramerate(0);
        } else if (current_animation == "run") {
            // The run animation's frame rate follows speed; at 15 units per second and timeScale 1
            // it plays at 15 fps.
            character_sprite.SetFramerate(rb.velocity.magnitude*Time.timeScale);
        } else {
            character_sprite.SetFramerate(30*Time.timeScale);
        }

        // Facing flips by negating the x scale; a ±0.5 dead zone keeps the last facing when nearly
        // stopped.
        if (rb.velocity.x < -0.5f) {
            character_sprite.transform.localScale = new Vector2(-character_size, character_size);
        } else if (rb.velocity.x > 0.5f) {
            character_sprite.transform.localScale = new Vector2(character_size, character_size);
        }
    }

    void OnCollisionEnter2D (Collision2D coll) {

        // The is_dead check makes Die happen only once per life.
        if (coll.gameObject.tag  == "obst" && !is_dead) {
            Obstacle obst = coll.gameObject.GetComponent<Obstacle>();
            Obstacle.DeathType death_type = Obstacle.DeathType.Generic;

            // An obstacle without an Obstacle component counts as a Generic death.
            if (obst != null) {death_type = obst.death_type;}

            Die(death_type);
        }
    }

    void OnTriggerEnter2D (Collider2D other) {
        if (other.gameObject.tag  == "pickup") {
            other.gameObject.GetComponent<Pickup>().Collect();
        }
    }

    void Die(Obstacle.DeathType type = Obstacle.DeathType.Generic) {
        // Knocks the character back left at speed 10 and keeps its vertical speed.
        rb.velocity = new Vector2(-10, rb.velocity.y);
        is_dead = true;
        controller.GameEnd(type);
    }

    void Update () {
        CheckGrounded();
        PlayerMovement();
        PlayerAnimation();
    }
}
