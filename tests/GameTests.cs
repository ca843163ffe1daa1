/*
 * Checks the scene's scripts through the Room it inherits, and xUnit builds a fresh instance for
 * each test, so every test starts from a newly reset scene. Each test drives frames with Run or
 * Engine.Frame and then asserts on velocities, component flags, colours, camera placement and the
 * quit count.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class GameTests : Room
{
	/// <summary>
	/// Teleports the player onto the place and runs 6 idle frames so that the trigger messages
	/// fire.
	/// </summary>
	void Enter(Component place)
	{
		pc.transform.position = place.transform.position;
		Run(0, 0.1f);
	}

	bool[] Shown() => lm.text.ConvertAll(t => t.GetComponent<Text>().enabled).ToArray();

	[Fact]
	public void CameraClosesSpeedTimesDeltaTimeOfTheGap()
	{
		var cam = lm.camera.transform;
		var follow = cam.GetComponent<CameraFollow>();
		Run(1, 0.5f);
		var from = cam.position;
		Run(1, 1 / 60f);
		var target = pc.transform.position + new Vector3(0, follow.y_offset, 0);
		Assert.Equal(from + (target with { z = from.z } - from) * (follow.speed * Time.deltaTime), cam.position);
	}

	[Fact]
	public void BackgroundsMoveAgainstTheCamera()
	{
		Run(0, 0.1f);
		// Follow is turned off so that only the manual shift moves the camera; a 2-unit shift at
		// Parallax speed 0.5 moves the background 1 unit the other way.
		lm.camera.GetComponent<CameraFollow>().enabled = false;
		var from = bg.transform.position;
		lm.camera.transform.position += new Vector3(2, 0, 0);
		Run(0, 1 / 60f);
		Assert.Equal(from - new Vector3(1, 0, 0), bg.transform.position);
	}

	[Fact]
	public void WalksOverTheDeadzoneAndStopsUnderIt()
	{
		var body = pc.GetComponent<Rigidbody2D>();
		var sprite = pc.GetComponent<SpriteRenderer>();
		var anim = pc.GetComponent<Animator>();
		Run(-1, 0.5f);
		Assert.Equal(-pc.speed, body.velocity.x);
		Assert.True(sprite.flipX && anim.GetBool("walking"));
		// An axis exactly at the deadzone still walks, and half of it stops the player.
		Run(pc.deadzone, 0.1f);
		Assert.Equal(pc.speed, body.velocity.x);
		Assert.False(sprite.flipX);
		Run(pc.deadzone / 2, 0.1f);
		Assert.Equal(Vector2.zero, body.velocity);
		Assert.False(anim.GetBool("walking"));
	}

	[Fact]
	public void JumpsSteersInTheAirAndLandsOnlyOnTheFloor()
	{
		var body = pc.GetComponent<Rigidbody2D>();
		Run(1, 1 / 60f, "Jump");
		Assert.Equal(new Vector2(pc.speed, pc.jumpSpeed), body.velocity);
		Run(-1, 1 / 60f);
		Assert.False(pc.grounded);
		// One airborne frame of steering from +2 at airControl 0.1 leaves the x velocity at 2 * (1
		// - 0.1) = 1.8.
		Assert.Equal(pc.speed * (1 - pc.airControl), body.velocity.x, 4);
		Run(-1, 0.5f);
		Assert.Equal(-pc.speed, body.velocity.x);
		Run(0, 1);
		Assert.True(pc.grounded);
		// A solid, untagged box overlapping the player must not end its grounded state.
		new GameObject("Box").AddComponent<Collider2D>().transform.position = pc.transform.position;
		Run(0, 0.1f);
		Assert.True(pc.grounded);
	}

	[Fact]
	public void SubmitAtTheSwitchTurnsTheLightsOn()
	{
		// Submit at the picture first must not switch the lights on.
		Enter(lm.picture);
		Run(0, 0.1f, "Submit");
		Enter(lightswitch.transform);
		Assert.False(pc.lightsOn);
		Run(0, 0.1f, "Submit");
		Assert.True(pc.lightsOn);
		Assert.False(pc.flashlight.enabled);
		Assert.True(lightswitch.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(Color.yellow, lm.lamp.color);
		Assert.Equal(Color.white, lm.picture.color);
	}

	[Fact]
	public void TextsShowOnlyInOrder()
	{
		// Trigger 2 stays armed while text 1 is not yet shown; trigger 1 then replaces text 0 and
		// disables its own collider.
		Enter(triggers[1]);
		Assert.True(triggers[1].GetComponent<CircleCollider2D>().enabled);
		Enter(triggers[0]);
		Assert.Equal(new[] { false, true, false, false }, Shown());
		Assert.False(triggers[0].GetComponent<CircleCollider2D>().enabled);
		Enter(triggers[1]);
		Assert.Equal(new[] { false, false, true, false }, Shown());
		// With the player's tag removed, trigger 3 no longer shows its text.
		pc.gameObject.tag = "Untagged";
		Enter(triggers[2]);
		Assert.False(Shown()[3]);
	}

	[Fact]
	public void PictureStartsTheEndingOnlyWithTheLightsOn()
	{
		var sound = lm.picture.GetComponent<AudioSource>();
		Enter(lm.picture);
		// Lights turned on while the player is already inside the picture do nothing until the
		// player enters it again.
		pc.lightsOn = true;
		Run(0, 0.1f);
		Assert.False(pc.triggerBoss);
		Assert.True(sound.isPlaying);
		Enter(lightswitch.transform);
		Enter(lm.picture);
		Assert.True(pc.triggerBoss);
		Assert.False(sound.isPlaying);
	}

	[Fact]
	public void EndingFramesTheTvZoomsInAndQuitsOnce()
	{
		var cam = lm.camera;
		var follow = cam.GetComponent<CameraFollow>();
		pc.lightsOn = true;
		Run(1, 0.1f);
		pc.transform.position = lm.picture.transform.position;
		Run(1, 1 / 60f);
		Assert.Equal(0, pc.GetComponent<Rigidbody2D>().velocity.x);
		Assert.True(lm.tvBilly.enabled && !lm.tvStatic.enabled);
		// Follow stays on until the 0.3-second click has ended and then turns off.
		Run(1, pc.click.length - 1 / 60f);
		Assert.True(follow.enabled);
		Run(1, 2 / 60f);
		Assert.False(follow.enabled);
		Assert.DoesNotContain(true, Shown());
		Run(0, 3.1f);
		Assert.Null(cam.transform.parent);
		Run(0, 0.5f);
		Assert.Equal(lm.tvBilly.transform, cam.transform.parent);
		Assert.Equal(new Vector3(-0.8f, -0.7f, -12f), cam.transform.localPosition);
		// The camera size holds at 20 for about 2.61 s, then drops to 10 and falls by one each
		// second down to 1.
		foreach (var size in new float[] { 20, 10, 9, 8, 7, 6, 5, 4, 3, 2, 1 }) {
			Assert.Equal(size, cam.orthographicSize);
			Run(0, size == 20 ? 2.61f : 1);
		}
		for (int frame = 0; frame < 60 * 30; frame++)
			Engine.Frame(1 / 60f);
		Assert.Equal(1, Application.quitCount);
	}
}
