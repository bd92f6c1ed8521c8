/*
 * Smoothly turns the object toward a world point: LookAt stores the starting facing and the offset
 * to the target and enables the component, then Update blends the two over time until the turn
 * ends and the component disables itself.
 */
using UnityEngine;

public class CameraHelper : MonoBehaviour
{
    private Vector3 deltaPosition;
    private Vector3 startPosition;

    private float lerpTime = 1f;
    private float timeScale = 1f;

    protected Transform _cachedTransform;

    private Transform cachedTransform
    {
        get
        {
            if (_cachedTransform == null)
            {
                _cachedTransform = transform;
            }
            return _cachedTransform;
        }
    }

    public void LookAt(Vector3 position, float timeSec)
    {
        startPosition = cachedTransform.forward;
        deltaPosition = position - cachedTransform.position;

        lerpTime = 0f;
        // With timeSec 0.5 the scale is 2, so lerpTime passes 1 after about half a second of
        // frames.
        timeScale = 1 / timeSec;

        enabled = true;
    }

    void Update()
    {
        lerpTime += Time.deltaTime * timeScale;
        if (lerpTime > 1)
        {
            cachedTransform.LookAt(cachedTransform.position + deltaPosition);
            enabled = false;
        }
        else
        {
            cachedTransform.LookAt(cachedTransform.position + Vector3.Lerp(startPosition, deltaPosition, lerpTime));
        }
    }
}
