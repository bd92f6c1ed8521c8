/*
 * Shared base for coroutine-driven UI animations; subclasses set done when Animate finishes or
 * Skip is called.
 */
using System.Collections;


public abstract class IUIAnimation
{
	public int updateSeconds;
	protected float delta = 0.02f;

	protected bool done;
	public bool Done
	{
		get
		{
			return done;
		}
	}

	public abstract IEnumerator Animate();
	public abstract void Skip();
}
