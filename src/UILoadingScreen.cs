using UnityEngine;

/// <summary>
/// Screen that loads the game scene as it opens.
/// </summary>
public class UILoadingScreen: UIScreen
{
	#region members
		
	public string gameSceneName;
	AsyncOperation loadingNewScene;
	
	#endregion

	public override void Open ()
	{
		// Load Level Async requires a delta of 0.9, giving strange lagging behaviour
		Application.LoadLevel(gameSceneName);
		base.Open ();
	}
}
