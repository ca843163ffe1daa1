using UnityEngine;

public class CameraFollow : MonoBehaviour
{
	public float speed;
	public Transform parent;
	public float y_offset;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 targetPos = parent.transform.position;
        targetPos.z = transform.position.z;
        targetPos.y += y_offset;
    	// Lerp factor is speed times frame time, so the camera closes a fraction of the gap each
    	// frame and eases in without overshooting.
    	transform.position = Vector3.Lerp(transform.position, targetPos, speed * Time.deltaTime);
    }
}
