// Stand-in for FingerGestures 3.x drag and pinch recognizers: there is no touch input, so OnGesture fires only when the host or a test calls RaiseEvent.
using UnityEngine;

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public abstract class Gesture { }

public abstract class ContinuousGesture : Gesture
{
	public ContinuousGesturePhase Phase { get; set; }
}

public class DragGesture : ContinuousGesture
{
	public Vector2 DeltaMove { get; set; }
}

public class PinchGesture : ContinuousGesture
{
	public float Delta { get; set; }
}

public abstract class GestureRecognizer : MonoBehaviour { }

public abstract class GestureRecognizer<T> : GestureRecognizer where T : Gesture
{
	public delegate void GestureEventHandler(T gesture);

	public event GestureEventHandler OnGesture;

	/// <summary>Delivers a recognised gesture to the subscribers; a disabled recognizer recognises nothing.</summary>
	public void RaiseEvent(T gesture)
	{
		if (enabled && OnGesture != null) OnGesture(gesture);
	}
}

public class DragRecognizer : GestureRecognizer<DragGesture> { }

public class PinchRecognizer : GestureRecognizer<PinchGesture> { }
