/*
 * Navigation stack of screens with mainScreen at the bottom. Show pushes a screen and, unless
 * accumulative, deactivates the previous top. Back pops one screen and reactivates the new top.
 * Both raise static events carrying the old and new screen names. Push unwinds the stack when the
 * target screen is already in it, and Pop refuses to remove mainScreen, returning null instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UIContentStack : MonoBehaviour
{
	/// <summary>
	/// A non-generic Stack that holds UIContentController entries.
	/// </summary>
	private Stack stack;

	public static event Action<string, string> OnScreenChanged;
	public static event Action<UIContentStack, string> OnScreenChangedStack;

	public UIContentController mainScreen;
	public UIContentController[] screens;
	public bool remember;

	void Awake()
	{
		if (stack == null)
			stack = new Stack();

		Push(mainScreen);
	}

	/// <summary>
	/// Acts only when the object passed in is this one. Without remember, it clears back to
	/// mainScreen; with remember, it reactivates the top screen.
	/// </summary>
	void OnCameraChanged(GameObject go)
	{
		if (gameObject != go)
			return;

		if (!remember)
		{
			// Deactivates every active screen except main before the stack is replaced.
			foreach (UIContentController s in stack)
				if (s != null && s != mainScreen && s.gameObject.activeSelf)
					s.Deactivate();

			stack = new Stack();
			Push(mainScreen);

			if (!mainScreen.gameObject.activeSelf)
				mainScreen.Activate();
		}

		// After a reset the count is 1, so this runs only when remember kept a deeper stack.
		if (stack.Count > 1)
		{
			UIContentController screen = Peek();
			screen.Activate();
		}
	}

	/// <summary>
	/// Parameterless wrappers for fixed indices 0 to 4 of screens.
	/// </summary>
	public void ShowFirstScreen()
	{
		ShowScreen( 0 );
	}

	public void ShowSecondScreen()
	{
		ShowScreen( 1 );
	}

	public void ShowThirdScreen()
	{
		ShowScreen( 2 );
	}

	public void ShowFourthScreen()
	{
		ShowScreen( 3 );
	}

	public void ShowFifthScreen()
	{
		ShowScreen( 4 );
	}

	/// <summary>
	/// Accumulative variants push without deactivating the current top, so both screens stay
	/// active.
	/// </summary>
	public void ShowFirstScreenAccumulative()
	{
		ShowScreen( 0, true );
	}

	public void ShowSecondScreenAccumulative()
	{
		ShowScreen( 1, true );
	}

	public void ShowThirdScreenAccumulative()
	{
		ShowScreen( 2, true );
	}

	public void ShowFourthScreenAccumulative()
	{
		ShowScreen( 3, true );
	}

	public void ShowFifthScreenAccumulative()
	{
		ShowScreen( 4, true );
	}

	public void Back()
	{
		// The current name is read before popping so the events can report the old and new
		// screens.
		string currentScreenName = Peek().name;

		if (mainScreen == Peek())
		    return;

		UIContentController screen = Pop();
		screen.Deactivate();

		if (!Peek().gameObject.activeSelf)
			Peek().Activate();
		
		if (OnScreenChanged != null)
			OnScreenChanged(currentScreenName, Peek().name);
		
		if (OnScreenChangedStack != null)
			OnScreenChangedStack(this, Peek().name);
	}

	void ShowScreen(int index, bool accumulative = false)
	{
		// An index past the end, or an empty slot, is silently ignored.
		if (index < screens.Length && screens[index] != null)
			Show(screens[index], accumulative);
	}

	void Show(UIContentController t, bool accumulative)
	{
		string previousName = String.Empty;

		// In non-accumulative mode, asking for the current top is a no-op; otherwise the old top
		// is deactivated first.
		if (stack.Count > 0 && !accumulative)
		{
			if (stack.Peek() == t)
				return;

			previousName = Peek().name;
			Peek().Deactivate();
		}
		
		// Push may unwind the stack. From [main, A, B], Show(A) pops B and then A, and pushes A
		// back, leaving [main, A].
		Push(t);
		t.Activate();

		if (OnScreenChanged != null)
			OnScreenChanged(previousName, t.name);
		
		if (OnScreenChangedStack != null)
			OnScreenChangedStack(this, t.name);
	}

	void Push(UIContentController t)
	{
		if (stack.Count > 0 && t == Peek())
			return;
		
		if (stack.Contains(t))
		{
			UIContentController lastElement = Pop();
			// Stops at the target screen, or at null once Pop reaches mainScreen.
			while (lastElement != t && lastElement != null)
			{
				lastElement.Deactivate();
				lastElement = Pop();
			}
		}

		stack.Push(t);
	}

	UIContentController Peek()
	{
		return (UIContentController)stack.Peek();
	}

	UIContentController Pop()
	{
		// mainScreen is never popped; callers receive null instead.
		if (mainScreen == Peek())
			return null;
		
		return (UIContentController)stack.Pop();
	}
}
