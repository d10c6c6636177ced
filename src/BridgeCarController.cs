/*
 * Moves a bridge car along its own up or down axis at a fixed speed. ResetCarBridge returns the
 * car to the local position captured in Awake, so a reused bridge starts its car from the same
 * place.
 */
using UnityEngine;

public class BridgeCarController : MonoBehaviour {
	
	public bool Up;
    public int SpeedFactor;

    private float speed;
    private Vector3 initPos;

    void Awake()
    {
        initPos = transform.localPosition;
    }
	
	public void ResetCarBridge()
	{
		transform.localPosition = initPos;
        // This is the integer overload of Random.Range, so the speed is 100 to 199 units per
        // second.
        speed = Random.Range(100, 200);
    }
	
	// Use this for initialization
	void Start () 
	{
        if (SpeedFactor == 0)
            speed = 40;
        else if (SpeedFactor == 1)
            speed = 80;
        else if (SpeedFactor == 2)
            speed = 120;

        speed = Random.Range(100, 200);
    }
	
	// Update is called once per frame
	void Update () 
	{
        if (Up)
        {
            transform.Translate(Vector3.up * Time.deltaTime * speed, Space.Self);
        }
        else
        {
            transform.Translate(Vector3.down * Time.deltaTime * speed, Space.Self);
        }
    }
}
