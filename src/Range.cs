using UnityEngine;

/// <summary>
/// A span of values set in the inspector, from min to max.
/// </summary>
[System.Serializable]
public struct Range
{
	public float min;
	public float max;

	/// <summary>
	/// A random value between min and max.
	/// </summary>
	public float GetRandom()
	{
		return Random.Range(min, max);
	}
}
