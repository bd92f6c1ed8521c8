/*
 * Draws an editor gizmo at the object's position in the chosen colour: the named icon if iconName
 * is set, otherwise the chosen shape.
 */
using UnityEngine;

public class ShowGizmos : MonoBehaviour 
{
	public enum Type
	{
		Sphere,
		Cube,
		WireSphere,
		WireCube
	}

	public Type type;
	public string iconName;
	public float size = 1;
	public Color color = Color.white;

	void OnDrawGizmos()
	{
		Gizmos.color = color;
		
		if (string.IsNullOrEmpty(iconName))
		{
			switch (type)
			{
				case Type.Cube:
					// For cubes, size is the edge length; for spheres it is the radius.
					Gizmos.DrawCube(transform.position, Vector3.one * size);
					break;
				case Type.Sphere:
					Gizmos.DrawSphere(transform.position, size);
					break;
				case Type.WireSphere:
					Gizmos.DrawWireSphere(transform.position, size);
					break;
				case Type.WireCube:
					Gizmos.DrawWireCube(transform.position, Vector3.one * size);
					break;
			}
		}
		else
		{
			Gizmos.DrawIcon(transform.position, iconName);
		}
	}
}
