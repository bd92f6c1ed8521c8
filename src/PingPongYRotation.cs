/*
 * Swings the object's Y rotation back and forth with an iTween ping-pong tween while isActive is
 * set, and stops it when isActive clears or the kick-off event fires. Awake records the starting
 * pose, which ResetCam restores, and loading events switch the object's AudioListener off and on.
 */
using UnityEngine;

public class PingPongYRotation : MonoBehaviour
{
    public bool isActive;
    public float angle;
    public float speed = 1f;

    /// <summary>
    /// Records whether a tween has been started, so Update calls RotateTo or Stop only once each
    /// time isActive changes.
    /// </summary>
    private bool isRotating = false;
    private Vector3 initialPosition;
    private Quaternion initialRotation;

    void Awake()
    {
        UIKickOffScreen.OnKickOff += StopRotation;
        initialPosition = transform.position;
        initialRotation = transform.rotation;

        UILoadingPopup.OnLoadingStarted += OnLoadingStarted;
        UILoadingPopup.OnLoadingFinished += OnLoadingFinished;
    }

    private void OnDestroy()
    {
        UIKickOffScreen.OnKickOff -= StopRotation;
        UILoadingPopup.OnLoadingStarted -= OnLoadingStarted;
        UILoadingPopup.OnLoadingFinished -= OnLoadingFinished;
    }

    void Update()
    {
        if (isActive && !isRotating)
        {
            // Speed is passed as the tween time, so a larger value makes each swing slower.
            iTween.RotateTo(gameObject, iTween.Hash("y", this.angle, "time", speed, "easetype", "linear", "looptype", iTween.LoopType.pingPong));
            isRotating = true;
        }

        if (!isActive && isRotating)
        {
            iTween.Stop(gameObject);
            isRotating = false;
        }
    }

    private void StopRotation()
    {
        iTween.Stop(gameObject);
        isRotating = false;
        isActive = false;
    }

    public void ResetCam()
    {
        transform.position = initialPosition;
        transform.rotation = initialRotation;
        // StopRotation already cleared isRotating, so setting isActive here makes the next Update
        // start a new tween.
        isActive = true;
    }

    private void OnLoadingStarted()
    {
        // Requires an AudioListener on the same object.
        GetComponent<AudioListener>().enabled = false;
    }

    private void OnLoadingFinished()
    {
        GetComponent<AudioListener>().enabled = true;
    }
}
