/*
 * Draws a bow string as a three-point line through the top, center and bottom bind transforms,
 * resetting the points every frame so the line follows those transforms as they move.
 */
using UnityEngine;

public class Bowstring : MonoBehaviour 
{
    public Transform topBind;
	public Transform CenterBind;
	public Transform BottomBind;

	private LineRenderer line;

	// Use this for initialization
	void Start () 
	{
		line = GetComponent<LineRenderer>();
		if (line)
		{
			line.numPositions = 3;
			line.startWidth = 0.05f;
			line.endWidth = 0.05f;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(line)
		{
			line.SetPosition(0, topBind.position);
			line.SetPosition(1, CenterBind.position);
			line.SetPosition(2, BottomBind.position);
		}
	}
}
