using UnityEngine;

public class TextTrigger : MonoBehaviour
{
	public LevelManager lvl;
	public int num;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnTriggerStay2D(Collider2D col) {
    	if (col.tag == "Player") {
    		Debug.Log("Trigger");
    		// The collider is disabled only once the text is accepted, so an out-of-order trigger
    		// stays live to retry.
    		if (lvl.ShowText(num))
    			GetComponent<CircleCollider2D>().enabled = false;
    	}
    }
}
