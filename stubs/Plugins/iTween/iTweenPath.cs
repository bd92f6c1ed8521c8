// Stand-in for the iTween Path Editor's iTweenPath: the path's nodes as the scene gives them.
using System.Collections.Generic;
using UnityEngine;

public class iTweenPath : MonoBehaviour
{
	public List<Vector3> nodes = new List<Vector3>() { Vector3.zero, Vector3.zero };
}
