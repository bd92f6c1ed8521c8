/*
 * Smooths the camera pan vector. Each frame it feeds CameraControl.panVec and the frame time into
 * a one-pole low-pass filter and a high-pass filter, and CameraControl pans by LowPass.
 */
using UnityEngine;

public class DragFilter : MonoBehaviour
{
	public float kAccelerometerMinStep = 0.02f;
	public float kAccelerometerNoiseAttenuation = 3.0f;
	public float highPassCutoffFrequency = 5.0f;
	public float lowPassCutoffFrequency = 5.0f;
	public CameraControl cameraControl;
	public bool adaptative = false;
	
	private Vector3 highPassLastSample;
	private Vector3 highPassSample;
	private Vector3 lowPassSample; //smooth

	public Vector3 HighPass
	{
		get
		{
			return highPassSample;
		}
	}
	
	public Vector3 LowPass
	{
		get
		{
			return lowPassSample;
		}
	}
	
	private void addSample(float interval_sec, Vector3 accSample)
	{
		//low pass
		float filterConstant = 1 / lowPassCutoffFrequency;
		// The low-pass weight is dt/(dt+1/cutoff), so at 5 Hz and dt 0.02 s it is 0.02/0.22, about
		// 0.09 of the new sample per frame.
		float alpha = interval_sec/(interval_sec + filterConstant);
	
		if(adaptative)
		{
			// In adaptive mode, a magnitude change up to kAccelerometerMinStep gives d 0 and
			// divides alpha by the attenuation. At twice the step or more, d is 1 and alpha is
			// unchanged.
			float d = Mathf.Clamp01(Mathf.Abs(lowPassSample.magnitude - accSample.magnitude) / kAccelerometerMinStep - 1);			
			alpha = (1 - d) * alpha / kAccelerometerNoiseAttenuation + d * alpha;
		}
		
		lowPassSample = Vector3.Lerp(lowPassSample, accSample, alpha);

		// Any non-finite component is replaced by the raw sample, so the filter state never stays
		// NaN or infinite.
		if(float.IsNaN(lowPassSample.x) || float.IsInfinity(lowPassSample.x))
			lowPassSample.x = accSample.x;
		if(float.IsNaN(lowPassSample.y) || float.IsInfinity(lowPassSample.y))
			lowPassSample.y = accSample.y;
		if(float.IsNaN(lowPassSample.z) || float.IsInfinity(lowPassSample.z))
			lowPassSample.z = accSample.z;

		//high pass
		filterConstant = 1 / highPassCutoffFrequency;
		alpha = filterConstant/(interval_sec + filterConstant);	
	
		if(adaptative)
		{
			float d = Mathf.Clamp(Mathf.Abs(highPassSample.magnitude - accSample.magnitude) / kAccelerometerMinStep - 1, 0, 1);
			alpha = d * alpha / kAccelerometerNoiseAttenuation + (1 - d) * alpha;
		}

		// The high-pass keeps changes: previous output plus new input minus last input, times
		// alpha, which is about 0.91 at the same rates.
		highPassSample = alpha * (highPassSample + accSample - highPassLastSample);

		if(float.IsNaN(highPassSample.x) || float.IsInfinity(highPassSample.x))
			highPassSample.x = accSample.x;
		if(float.IsNaN(highPassSample.y) || float.IsInfinity(highPassSample.y))
			highPassSample.y = accSample.y;
		if(float.IsNaN(highPassSample.z) || float.IsInfinity(highPassSample.z))
			highPassSample.z = accSample.z;
		
		highPassLastSample = accSample;
	}

	void Start()
    {
		Vector3 zero = Vector3.zero;
		highPassLastSample = zero;
		highPassSample = zero;
		lowPassSample = zero;
	}
	
	void Update()
	{
		addSample(Time.deltaTime, this.cameraControl.panVec);		
	}
}
