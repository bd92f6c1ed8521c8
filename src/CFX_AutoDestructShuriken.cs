/*
 * Polls the attached particle system every half second and, once no particles remain alive
 * including children, either deactivates or destroys its game object.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken : MonoBehaviour
{
	public bool OnlyDeactivate;

	private void OnEnable()
	{
		StartCoroutine("CheckIfAlive");
	}

	private IEnumerator CheckIfAlive ()
	{
		while(true) 
		{
			yield return new WaitForSeconds(0.5f);
			if(!particleSystem.IsAlive(true)) 
			{
				if (OnlyDeactivate) 
				{
					gameObject.SetActive(false);
				}
				else GameObject.Destroy(gameObject);
				break;
			}
		}
	}
}
