/*
 * Vertical slider whose value from 0 to 1 maps the thumb's y across the collider's world height.
 * Pressing or dragging reads the last NGUI raycast hit on this collider, sets Value and raises
 * OnChanged. Setting Value directly moves the thumb without raising the event. While the slider is
 * pressed, the collider is temporarily widened and moved on z to make dragging easier.
 */
using UnityEngine;
using System;


public class UISimpleSlider : MonoBehaviour 
{
    private const float colliderSizeMultiplier = 6.0f;
    private const float colliderPositionIncrement = 50.0f;
    public Transform thumb;
    public GameObject backgroundSprite;
    private float size;
    private float basePoint;
    private float val;

    public event Action<float> OnChanged;
    public float Value
    {
        get
        {
            return val;
        }
        set
        {
            val = value;
            var p = thumb.position;
            // The value is not clamped, so a value outside 0 to 1 puts the thumb beyond either
            // end.
            p.y = val * size + basePoint;
            thumb.position = p;
        }
    }

    private void Awake()
    {
    }

    private void Start()
    {
        // With a collider height of 200 and a lossy y scale of 0.005, size is 1 and basePoint is
        // the object's y minus 0.5. This assumes the collider is centred on the transform.
        size = ((BoxCollider)collider).size.y * transform.lossyScale.y;
        basePoint = transform.position.y - size / 2.0f;
        Value = 0.5f;
    }

    private void OnDrag(Vector2 delta)
    {
        PointPressed();
    }

    /// <summary>
    /// Release undoes exactly what press applied: x size times 6 and z centre minus 50. This relies
    /// on every press being followed by a release.
    /// </summary>
    private void OnPress(bool isDown)
    {
        if (isDown)
        {
            var col = (BoxCollider)collider;
            var size = col.size;
            size.x *= colliderSizeMultiplier;
            var center = col.center;
            center.z -= UISimpleSlider.colliderPositionIncrement;
            col.size = size;
            col.center = center;
            PointPressed();
        }
        else
        {
            var col = (BoxCollider)collider;
            var size = col.size;
            size.x /= colliderSizeMultiplier;
            var center = col.center;
            center.z += UISimpleSlider.colliderPositionIncrement;
            col.size = size;
            col.center = center;
        }
    }

    private void PointPressed()
    {
        var hit = UICamera.lastHit;

        // Ignores hits on any other collider.
        if (hit.collider != collider)
        {
            return;
        }

        // A hit at basePoint + 0.25 * size gives a value of 0.25.
        Value = (hit.point.y - basePoint) / size;

        if (OnChanged != null)
        {
            OnChanged(Value);
        }
    }
}
