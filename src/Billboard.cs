using UnityEngine;

public class Billboard : MonoBehaviour
{
	GameObject cam;

	// Use this for initialization
	void Awake()
	{
		cam = GameObject.FindGameObjectWithTag("MainCamera");
	}

	// Update is called once per frame
	[ExecuteInEditMode]
	void Update()
	{
		if (cam)
		{
			// Faces the camera's view direction, not its position, so all billboards stay parallel
			// to the screen.
			transform.LookAt(-cam.transform.forward + transform.position);
		}
	}
}
