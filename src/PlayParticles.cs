using UnityEngine;

/// <summary>
///		This script makes register thwe particlesystem on the scene, doing it for a list of gameobjects
///		this way all particles that this script is set on the prefab get rendered on the scene at real time
/// </summary>
public class PlayParticles : MonoBehaviour 
{
	public ParticleSystem[]	particles;
	
	/// <summary>
	/// Null entries are logged and skipped. Particle systems on inactive objects are not played.
	/// </summary>
	public void Play ( )
	{
		foreach( ParticleSystem particle in particles ) 
		{
			if ( particle == null )
			{
				Debug.LogWarning( "Play particles error" , this.gameObject );
				continue;
			}
			
			if( particle.gameObject.activeSelf )
				particle.Play();
		}
	}
}
