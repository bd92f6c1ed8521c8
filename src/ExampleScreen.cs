using UnityEngine;

public abstract class ExampleScreen : MonoBehaviour
{

	private ExamplesMenu menu;
	
	//abstract function for drawing the screen. Overload this
	public abstract void Draw();
	
	void Awake()
	{
		// Needs an ExamplesMenu on the same GameObject, or SetStatus throws.
		menu = GetComponent<ExamplesMenu>();
	}
	
	protected void SetStatus( string status )
	{
		menu.Status = status; 
	}
	
}
