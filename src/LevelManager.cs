/*
 * Each frame this reads two flags from a PlayerController on the same GameObject: lightsOn
 * recolors the lamp and picture, and triggerBoss swaps the TV sprite, plays a clip and runs a
 * timed camera sequence that ends by quitting. ShowText reveals captions only in ascending order.
 * The end flag stops Update once that sequence finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelManager : MonoBehaviour
{
	PlayerController pc;
	public Camera camera;

	public SpriteRenderer lamp;
	public SpriteRenderer picture;
	public SpriteRenderer tvStatic;
	public SpriteRenderer tvBilly;
	public AudioClip billy;

	public List<GameObject> text;
	int previous;

	bool end;

    // Start is called before the first frame update
    void Start()
    {
        previous = 0;
        end = false;
        pc = GetComponent<PlayerController>();
    }

    // Update is called once per frame
    void Update()
    {
    	if (end) return;
    	if (pc.triggerBoss) {
    		tvStatic.enabled = false;
    		tvBilly.enabled = true;
    		// The isPlaying check keeps the clip and the coroutine from restarting every frame
    		// while the clip is still playing.
    		if (!GetComponent<AudioSource>().isPlaying) {
    			GetComponent<AudioSource>().PlayOneShot(billy);
    			StartCoroutine(BillyCam());
    		}
    	}
    	
    	if (pc.lightsOn) {
    		lamp.color = Color.yellow;
    		picture.color = Color.white;
    	}
    }

    public bool ShowText(int num) {
    	// Only the number right after the last one shown is accepted. With previous at 0,
    	// ShowText(1) succeeds and ShowText(2) returns false, so text[0] is never shown here.
    	if (num == previous + 1) {
    		foreach (GameObject i in text) {
    			i.GetComponent<Text>().enabled = false;
    		}
    		text[num].GetComponent<Text>().enabled = true;
    		previous = num;
    		return true;
    	}
    	return false;
    }

    IEnumerator BillyCam() {
    	foreach (GameObject g in text) {
    		g.GetComponent<Text>().enabled = false;
    	}
    	// Following is turned off so it can't pull the camera away while it is parented to the TV.
    	camera.GetComponent<CameraFollow>().enabled = false;

    	yield return new WaitForSeconds(3.14f);

    	camera.transform.parent = tvBilly.transform;
    	camera.transform.localPosition = new Vector3(-0.8f, -0.7f, -12f);
    	camera.orthographicSize = 20;

    	yield return new WaitForSeconds(2.61f);

    	// The zoom steps down one unit per second from 10 to 1, taking ten seconds.
    	camera.orthographicSize = 10;
    	yield return new WaitForSeconds(1f);
    	camera.orthographicSize = 9;
    	yield return new WaitForSeconds(1f);
    	camera.orthographicSize = 8;
    	yield return new WaitForSeconds(1f);
    	camera.orthographicSize = 7;
    	yield return new WaitForSeconds(1f);
    	camera.orthographicSize = 6;
    	yield return new WaitForSeconds(1f);
    	camera.orthographicSize = 5;
    	yield return new WaitForSeconds(1f);
    	camera.orthographicSize = 4;
    	yield return new WaitForSeconds(1f);
    	camera.orthographicSize = 3;
    	yield return new WaitForSeconds(1f);
    	camera.orthographicSize = 2;
    	yield return new WaitForSeconds(1f);
    	camera.orthographicSize = 1;
    	yield return new WaitForSeconds(1f);

    	Application.Quit();
    	// Update returns early from here on, so the sequence cannot be started again.
    	end = true;
    }
}
