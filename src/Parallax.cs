using UnityEngine;

public class Parallax : MonoBehaviour
{
	GameObject[] bgElements;
	GameObject[] middleElements;

	Vector3 lastPos;
	public float speed;

    // Start is called before the first frame update
    void Start()
    {
        // Only objects tagged bg at start are moved; later ones are ignored.
        bgElements = GameObject.FindGameObjectsWithTag("bg");
        lastPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        foreach (GameObject i in bgElements) {
        	// Backgrounds move against this object's motion each frame; speed 0.5 moving 2 units
        	// right shifts them 1 unit left.
        	i.transform.Translate(-(transform.position - lastPos) * speed);
        }
        lastPos = transform.position;
    }
}
