/*
 * Moves a 2D character from the Horizontal axis and the Jump button. On the ground it sets
 * velocity outright; in the air it adds to velocity and clamps it. Touching or leaving
 * "floor"-tagged objects sets grounded. Pressing Submit inside a "lightswitch" trigger sets
 * lightsOn, and entering a "picture" trigger with the lights on sets triggerBoss, which locks
 * sideways movement. LevelManager reads both flags.
 */
using UnityEngine;

public class PlayerController : MonoBehaviour
{
	Animator anim;
	SpriteRenderer sprite;
	Rigidbody2D body;

	public SpriteRenderer flashlight;

	public float deadzone;
	public bool grounded;
	public float speed;
	public float jumpSpeed;
	public float airControl;

	public AudioClip click;

	public bool lightsOn;
	public bool triggerBoss;

    // Start is called before the first frame update
    void Start()
    {
        anim = GetComponent<Animator>();
        sprite = GetComponent<SpriteRenderer>();
        body = GetComponent<Rigidbody2D>();
    }

    // Update is called once per frame
    void Update()
    {
    	if (triggerBoss) {
    		anim.SetBool("walking", false);
    		// Only vertical velocity is kept, so the character can still fall but not move
    		// sideways.
    		body.velocity = Vector2.up * body.velocity.y;
    		return;
    	}
    	float input = Input.GetAxis("Horizontal");

    	if (grounded) {
			// Input below deadzone counts as none. With deadzone 0.2, an input of -0.1 stops the
			// character.
			if (Mathf.Abs(input) >= deadzone) {
        		anim.SetBool("walking", true);
        		if (input < 0) {
        			sprite.flipX = true;
        			body.velocity = new Vector2(-speed, 0);
        		}
        		else {
        			sprite.flipX = false;
        			body.velocity = new Vector2(speed, 0);
        		}
        	}
        	else {
        		anim.SetBool("walking", false);
        		body.velocity = Vector2.zero;
        	}

        	// Vertical velocity was just set to zero, so holding Jump gives exactly jumpSpeed on
        	// each grounded frame.
        	if (Input.GetButton("Jump")) {
        		body.velocity += Vector2.up * jumpSpeed;
        	}
    	}
    	else {
			if (Mathf.Abs(input) >= deadzone) {
        		if (input < 0) {
        			sprite.flipX = true;
        			// This adds speed * airControl every frame, and the amount is not scaled by
        			// deltaTime.
        			body.velocity += new Vector2(-speed * airControl, 0);
        		}
        		else {
        			sprite.flipX = false;
        			body.velocity += new Vector2(speed * airControl, 0);
        		}
        		// With speed 5, an air velocity of 5.5 is clamped to 5, and the vertical part is
        		// kept.
        		if (body.velocity.x > speed) body.velocity = new Vector2(speed, body.velocity.y);
        		else if (body.velocity.x < -speed) body.velocity = new Vector2(-speed, body.velocity.y);
        	}
    	}

        anim.SetBool("grounded", grounded);

    }

    private void OnCollisionEnter2D(Collision2D col) {
    	if (col.transform.tag == "floor")
    		grounded = true;
    }

    private void OnCollisionExit2D(Collision2D col) {
    	if (col.transform.tag == "floor")
    		grounded = false;
    }

    private void OnTriggerEnter2D(Collider2D col) {
    	if (col.tag == "picture") {
    		// If the lights are off, entering the trigger does nothing, and the player must leave
    		// and enter again.
    		if (lightsOn) {
    	    	col.GetComponent<AudioSource>().Stop();
    	    	GetComponent<AudioSource>().PlayOneShot(click);
    			triggerBoss = true;
    		}
    	}
    }

    private void OnTriggerStay2D(Collider2D col) {
    	if (col.tag == "lightswitch") {
    		if (Input.GetButtonDown("Submit")) {
    			lightsOn = true;
    			flashlight.enabled = false;
    			col.GetComponent<AudioSource>().Play();
    		}
    	}
    }
}
