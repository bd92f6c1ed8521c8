/*
 * Pans and zooms the club camera from arrow and page keys and from drag and pinch gestures. Drag
 * deltas, scaled by DPIRate, are written into panVec. The DragFilter reads panVec each frame, and
 * CameraControl pans panTransform by the filter's LowPass, clamped to per-level bounds. Zoom is a
 * 0–1 value that places the camera's local position along the cameraPositions path, and an active
 * pinch suppresses drag panning. LateUpdate then aims the camera at lookAtTarget.
 */
using UnityEngine;
using System;

public class CameraControl : MonoBehaviour 
{
	private static CameraControl instance;
	/// <summary>
	/// Searches the scene for a CameraControl when the cached one is null or destroyed.
	/// </summary>
	private static CameraControl Instance
	{
		get
		{
			if(!instance)
				instance = FindObjectOfType(typeof(CameraControl)) as CameraControl;
	
			return instance;
		}
	}

	public AudioListener audioListener;
	
	public float panSpeedMax = 1.0f;
	public float panSpeed = 1.1f;
	public float panSpeedZoomed = 0.3f;
	public Transform lookAtTarget;
	public DragFilter dragFilter;
	
	[HideInInspector]
	public Vector3 panVec;
	public Transform panTransform;
	public Vector3[] cameraPositions;
	public int cameraStartPosition;
	
	private DragGesture dragGesture;
	private PinchGesture pinchGesture;
	/// <summary>
	/// Pan overflow carried to the next frame when one frame's pan exceeds panSpeedMax, kept in raw
	/// drag units.
	/// </summary>
	private Vector3 panDifference = Vector3.zero;
	private float zoom;
	public float zoomSpeed = 0.001f;	
	private Transform cachedTransform;
	
	public float[] limitXMax = new float[5];
	public float[] limitXMin = new float[5];
	
	public float[] limitZMax = new float[5];
	public float[] limitZMin = new float[5];
	
	private float defaultDPI = 600f;
	private	float DPIRate = 1f;

	public static event Action OnCameraDrag;

	void Awake()
	{
		instance = this;
		
		//HACK: To avoid taking in consideration galaxy S4 for creating conditional because its dpi is 577.5
		if(Screen.dpi < 300f)
		{
			defaultDPI = 600f;
		}
		else
		{
			defaultDPI = 400f;
		}
		
		if(Screen.dpi != 0f)
			DPIRate = Mathf.Sqrt(Screen.dpi*Screen.dpi / (defaultDPI*defaultDPI));

		cachedTransform = transform;
		
		//setting starting position
		Vector3 startPosition = cameraPositions[cameraStartPosition];		
		cachedTransform.localPosition = startPosition;
		
		//setting initial zomm
		this.zoom = (float)cameraStartPosition / (float)(cameraPositions.Length - 1);
	
		GetComponent<DragRecognizer>().OnGesture += OnDrag;
		GetComponent<PinchRecognizer>().OnGesture += OnPinch;

		UILoadingPopup.OnLoadingStarted += this.OnLoadingStarted;
		UILoadingPopup.OnLoadingFinished += this.OnLoadingFinished;
	}

	void OnDestroy()
	{
		instance = null;

		GetComponent<DragRecognizer>().OnGesture -= OnDrag;
		GetComponent<PinchRecognizer>().OnGesture -= OnPinch;

		UILoadingPopup.OnLoadingStarted -= this.OnLoadingStarted;
		UILoadingPopup.OnLoadingFinished -= this.OnLoadingFinished;
	}

	 void Update()
	{
		if(TouchBlocker.Block)
			return;

		if(ClubController.Instance.CanInteract)
		{
			//drag
			Vector3 dir = Vector3.zero;
			// Keyboard pan speed eases from panSpeed at zoom 0 to panSpeedZoomed at zoom 1, which
			// with the defaults is 11 down to 3 units per second.
			float innerPanSpeed = 10f * Mathf.Lerp(panSpeed, panSpeedZoomed, zoom);
			if(Input.GetKey(KeyCode.LeftArrow))
				dir.x -= innerPanSpeed;
			if(Input.GetKey(KeyCode.RightArrow))
				dir.x += innerPanSpeed;
			if(Input.GetKey(KeyCode.DownArrow))
				dir.z -= innerPanSpeed;			
			if(Input.GetKey(KeyCode.UpArrow))
				dir.z += innerPanSpeed;
			
			if(dir.sqrMagnitude > 0f)
			{
				if(OnCameraDrag != null)
					OnCameraDrag();
			
				PanCamera(dir * Time.deltaTime);
			}
			
			//zoom
			float zoomVal = 0f;
			if(Input.GetKey(KeyCode.PageDown))
				zoomVal = Time.deltaTime;
			if(Input.GetKey(KeyCode.PageUp))
				zoomVal = -Time.deltaTime;
			
			if(zoomVal != 0f)
			{
				zoom = Mathf.Clamp01(zoom + zoomVal);	
				ZoomCamera();
			}
			
			
			// While a pinch is in progress, drag panning and the carried overflow are left
			// untouched for the frame.
			if (pinchGesture != null)
				return;
			
			// Starts from last frame's overflow and subtracts the drag delta, so the view moves
			// opposite to the finger.
			Vector3 difference = panDifference;
			if(dragGesture != null)
			{
				difference.x -= dragGesture.DeltaMove.x * DPIRate;
				difference.z -= dragGesture.DeltaMove.y * DPIRate;
			}
			
			if(OnCameraDrag != null && difference != Vector3.zero)
				OnCameraDrag();

			panVec = difference;
			// The pan applied is the filter's smoothed output, not the raw difference, and it
			// reflects panVec as of the last DragFilter.Update.
			difference = dragFilter.LowPass;
			
			float innerPanSpeedVar = Mathf.Lerp(panSpeed, panSpeedZoomed, zoom);
			Vector3 pan = difference * innerPanSpeedVar * Time.deltaTime;
			
			// Caps each frame's pan at panSpeedMax and turns the excess back into raw units by
			// dividing by deltaTime times speed, so it is re-added next frame. For example, pan
			// (3,0,0) with max 1 moves 1 now and carries the rest.
			if(pan.magnitude > panSpeedMax)
			{
				Vector3 limitPan = pan.normalized * panSpeedMax;
				this.panDifference = pan - limitPan;
				
				pan = limitPan;
				panDifference /= Time.deltaTime * innerPanSpeedVar;
				
			}
			else
			{
				this.panDifference = Vector3.zero;
			}			
			
			PanCamera(pan);
		}
	}
	 
	void LateUpdate()
	{
		if(lookAtTarget)
			cachedTransform.LookAt(lookAtTarget);
	}

	void OnLoadingStarted()
	{
		this.audioListener.enabled = false;
	}
	
	void OnLoadingFinished()
	{
		this.audioListener.enabled = true;
	}
	
	/// <summary>
	/// Keeps the latest gesture for Update to read. When it ends, the gesture and any carried
	/// overflow are dropped.
	/// </summary>
	void OnDrag(DragGesture drag)
	{	
		dragGesture = drag;
	
		if(drag.Phase == ContinuousGesturePhase.Ended)
		{
			dragGesture = null;
			panDifference = Vector3.zero;
		}
	}	
		
	void OnPinch(PinchGesture pinch)
	{
		// The pinch delta is scaled by zoomSpeed and clamped, so 100 with 0.001 adds 0.1.
		zoom += pinch.Delta * zoomSpeed;
		zoom = Mathf.Clamp01(zoom);
		ZoomCamera();
		
		pinchGesture = pinch;
		
		if (pinch.Phase == ContinuousGesturePhase.Ended)
			pinchGesture = null;
	}
	
	void PanCamera(Vector3 pan)
	{
		// Translate moves along panTransform's own axes. World x and z are then clamped to the
		// bounds at index ClubData.Level, so the limit arrays need an entry for each level used.
		panTransform.Translate(pan);
				
		panTransform.position = new Vector3(Mathf.Clamp(panTransform.position.x, this.limitXMin[ClubData.Level], this.limitXMax[ClubData.Level]), 
                                            panTransform.position.y, 
                                            Mathf.Clamp(panTransform.position.z, this.limitZMin[ClubData.Level], this.limitZMax[ClubData.Level]));
	}

	/// <summary>
	/// Picks a segment of cameraPositions from zoom and lerps within it. With 5 positions the step
	/// is 0.25, and zoom 0.6 gives 2.4, so the segment is 2–3 with t 0.4. If rounding makes the end
	/// index equal the length, it steps back one segment with t 1, landing on the last position.
	/// </summary>
	void ZoomCamera()
	{
		Vector3 cameraPosition;
		if(cameraPositions.Length <= 0)
		{
			cameraPosition = cachedTransform.localPosition;
		}
		else if(cameraPositions.Length == 1)
		{
			cameraPosition = cameraPositions[0];
		}
		else if(zoom == 1.0f)
		{
			cameraPosition = cameraPositions[cameraPositions.Length - 1];
		}
		else
		{
			int startPos = 0;
			int endPos = 1;
			float stepSize = 1.0f / (cameraPositions.Length - 1.0f);
			
			float t = zoom / stepSize;
			t -= (int)t;
			
			startPos = (int)(zoom / stepSize);
			endPos = 1 + (int)(zoom / stepSize);
			
			if(endPos == cameraPositions.Length)
			{
				startPos--;
				endPos--;
				t = 1.0f;
			}
				
			cameraPosition.x = Mathf.Lerp(cameraPositions[startPos].x, cameraPositions[endPos].x, t);
			cameraPosition.y = Mathf.Lerp(cameraPositions[startPos].y, cameraPositions[endPos].y, t);
			cameraPosition.z = Mathf.Lerp(cameraPositions[startPos].z, cameraPositions[endPos].z, t);
		}

		cachedTransform.localPosition = cameraPosition;
	}
	
	/// <summary>
	/// Clears panVec on the current instance and does nothing when none exists.
	/// </summary>
	public static void Stop()
	{
		if(!Instance)
			return;
	
		Instance.panVec = Vector3.zero;
	}
}
