/*
 * Reads commands from standard input, each an axis value in [-1, 1], a duration in seconds and
 * optional button names, and plays them against one Room: a scene with a player, a floor, a
 * following camera, backgrounds, text triggers, a light switch, a picture and a TV. For each
 * accepted line it steps the engine at 60 frames per second and then prints a one-line snapshot of
 * the scene. Reading stops at the end of input or once something has called Application.Quit.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

var room = new Room();
string line;
while (Application.quitCount == 0 && (line = Console.ReadLine()) != null) {
	var words = line.Split();
	// Split() splits on whitespace, so "0.5 2 Jump" gives axis 0.5, 2 seconds and the button Jump,
	// while "1.5 1" is skipped because the axis is out of range.
	if (words.Length < 2 || !float.TryParse(words[0], out float axis) || !float.TryParse(words[1], out float seconds) || Math.Abs(axis) > 1 || seconds < 0) {
		Console.WriteLine("skipped: " + line);
		continue;
	}
	room.Run(axis, seconds, words[2..]);
	Console.WriteLine(room.State());
}
if (Application.quitCount > 0)
	Console.WriteLine("Application.Quit");

public class Room
{
	public PlayerController pc;
	public LevelManager lm;
	public GameObject lightswitch, bg;
	public List<TextTrigger> triggers = new();

	public Room()
	{
		// Clears the shared Engine and Input state, so each new Room starts with no objects, time
		// 0 and a quit count of 0.
		Engine.Reset();
		var player = Make("Player", "Player", 0, 1);
		player.AddComponent<SpriteRenderer>();
		player.AddComponent<Animator>();
		player.AddComponent<Rigidbody2D>();
		// A 1 by 2 box centred at y=1 has its bottom at 0, which is exactly the floor's top (-0.5
		// + 1/2).
		player.AddComponent<Collider2D>().size = new Vector2(1, 2);
		player.AddComponent<AudioSource>();
		pc = player.AddComponent<PlayerController>();
		(pc.deadzone, pc.speed, pc.jumpSpeed, pc.airControl) = (0.2f, 2, 5, 0.1f);
		pc.click = new AudioClip(0.3f);
		pc.flashlight = Make("Flashlight", null, 0, 1).AddComponent<SpriteRenderer>();
		lm = player.AddComponent<LevelManager>();
		// Spans x from -50 to 150, with its top at y=0.
		Make("Floor", "floor", 50, -0.5f).AddComponent<Collider2D>().size = new Vector2(200, 1);

		var cam = Make("Camera", null, 0, 2, -10);
		lm.camera = cam.AddComponent<Camera>();
		lm.camera.orthographicSize = 5;
		var follow = cam.AddComponent<CameraFollow>();
		(follow.parent, follow.speed, follow.y_offset) = (player.transform, 2, 1);
		cam.AddComponent<Parallax>().speed = 0.5f;
		bg = Make("Hills", "bg", 0, 3);
		Make("Clouds", "bg", 10, 5);

		lm.text = new();
		// Texts 0 to 3 are made, and only text 0 starts enabled; texts 1 to 3 each get a trigger
		// at x = 3*num - 1, which gives 2, 5 and 8.
		for (int num = 0; num < 4; num++) {
			lm.text.Add(Make("Text " + num, null, 0, 0));
			lm.text[num].AddComponent<Text>().enabled = num == 0;
			if (num == 0) continue;
			var trigger = Make("Text trigger " + num, null, 3 * num - 1, 1);
			trigger.AddComponent<CircleCollider2D>().isTrigger = true;
			triggers.Add(trigger.AddComponent<TextTrigger>());
			triggers[^1].lvl = lm;
			triggers[^1].num = num;
		}

		lightswitch = Make("Light switch", "lightswitch", 12, 1);
		lightswitch.AddComponent<Collider2D>().isTrigger = true;
		lightswitch.AddComponent<AudioSource>().clip = new AudioClip(0.2f);
		lm.lamp = Make("Lamp", null, 12, 4).AddComponent<SpriteRenderer>();
		var picture = Make("Picture", "picture", 16, 1);
		lm.picture = picture.AddComponent<SpriteRenderer>();
		picture.AddComponent<Collider2D>().isTrigger = true;
		// Starts a 1000-second sound at time 0, so the picture's source reports playing until
		// something calls Stop.
		picture.AddComponent<AudioSource>().PlayOneShot(new AudioClip(1000));
		lm.tvStatic = Make("TV static", null, 20, 3).AddComponent<SpriteRenderer>();
		lm.tvBilly = Make("TV Billy", null, 20, 3).AddComponent<SpriteRenderer>();
		lm.tvBilly.enabled = false;
		lm.billy = new AudioClip(20);
	}

	static GameObject Make(string name, string tag, float x, float y, float z = 0)
	{
		var g = new GameObject(name) { tag = tag };
		g.transform.position = new Vector3(x, y, z);
		return g;
	}

	public void Run(float axis, float seconds, params string[] buttons)
	{
		Input.axes["Horizontal"] = axis;
		Input.buttons = new(buttons);
		// The frame count is seconds*60 rounded, so 0.1 s runs 6 frames and 1/60 s runs one; a
		// quit ends the loop early.
		for (int frame = 0; frame < Math.Round(seconds * 60) && Application.quitCount == 0; frame++) {
			Engine.Frame(1 / 60f);
			// Clearing after each frame means the named buttons are held only during the first
			// frame.
			Input.buttons.Clear();
		}
	}

	public string State()
	{
		// Collects the indexes of the texts that are enabled.
		var shown = lm.text.FindAll(t => t.GetComponent<Text>().enabled).ConvertAll(t => lm.text.IndexOf(t));
		return $"t={Time.time:0.00} player={Show(pc.transform.position)} grounded={pc.grounded} walking={pc.GetComponent<Animator>().GetBool("walking")} "
			+ $"flipX={pc.GetComponent<SpriteRenderer>().flipX} camera={Show(lm.camera.transform.position)} size={lm.camera.orthographicSize} bg={Show(bg.transform.position)} "
			+ $"texts=[{string.Join(",", shown)}] lightsOn={pc.lightsOn} flashlight={pc.flashlight.enabled} lamp={lm.lamp.color} picture={lm.picture.color} "
			+ $"tv={(lm.tvBilly.enabled ? "Billy" : "static")} sound={pc.GetComponent<AudioSource>().isPlaying}";
	}

	static string Show(Vector3 v) => $"({v.x:0.00}, {v.y:0.00}, {v.z:0.00})";
}
