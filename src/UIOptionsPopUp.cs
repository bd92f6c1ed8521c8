/*
 * Options pop-up reachable through a static instance; opening always shows the Configuration tab,
 * and closing from the Credits tab also closes the tab bar.
 */
using UnityEngine;

public class UIOptionsPopUp : UIPopUp {

	private static UIOptionsPopUp instance;

	public static UIOptionsPopUp Instance
	{
		get{ 
			// Unity's object truth test also fails for destroyed objects, so a stale reference
			// triggers a new scene search.
			if(!instance)
				instance = (UIOptionsPopUp) FindObjectOfType(typeof(UIOptionsPopUp));
			return instance;
		}
	}

	public UITabBar tabBar;

	protected override void Awake () 
	{
		instance = this;
		base.Awake();
	}

	private void OnDestroy()
	{
		// Clearing the reference lets the getter search the scene again.
		instance = null;
	}

	public override void Open ()
	{
		base.Open ();
		this.tabBar.OpenTab ("Configuration", 0f);
	}

	public override void Close ()
	{
		base.Close();

		if(this.tabBar.CurrentTab == "Credits")
		{
			this.tabBar.Close();
		}
	}
}
