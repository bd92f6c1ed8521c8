/*
 * Tags a scene object with a talent and an integer identifier; ToString prints both with the
 * object's name.
 */
using UnityEngine;

public class UISignatureMoveIdentifier : MonoBehaviour {
	public Talent talent;
	public int identifier;

	public override string ToString ()
	{
		return string.Format ("[SignatureMoveIdentifier: gameObject={0}, talent={1}, identifier={2}]", gameObject.name, talent, identifier);
	}
}
