/*
 * Moves its GameObject toward a target point on each physics step, turning about the vertical axis
 * at a fixed rate and accelerating up to a top speed. MoveTo sets the target, picks a turn
 * direction, caches the Transform and reopens the goal. Stop and Continue toggle movement, and
 * after Stop the object coasts while its speed decays to zero. The goal counts as reached on the
 * first update in which the squared distance to the target grows, meaning the object has passed
 * its closest point, and that raises OnGoalAchieved.
 */
using UnityEngine;

public class AIMotor : MonoBehaviour
{
    private Transform cachedTransform;

    public float maxSpeed = 5;
    public float acceleration = 1;
    public float rotateSpeed = 30;
    
    private bool moving = false;
    private float speed;
    /// <summary>
    /// The turn sign chosen in MoveTo: y is +1 when the turn is under 180 degrees and -1 otherwise.
    /// </summary>
    private Vector3 rotation;
    private Vector3 goalPosition;
    private float goalSqrDistance;
    private bool goalAchieved;
    private AIMovement.PlayerType playerType;

    public event System.Action OnGoalAchieved;

    public float Speed { get { return speed; } }
    /// <summary>
    /// While the goal is open, storing a larger value than the current one marks the goal achieved
    /// and raises OnGoalAchieved.
    /// </summary>
    public float GoalSqrDistance
    {
        get { return goalSqrDistance; }
        private set
        {
            if (!goalAchieved && value > goalSqrDistance)
            {
                goalAchieved = true;
                if (OnGoalAchieved != null)
                    OnGoalAchieved();
            }
            goalSqrDistance = value;
        }
    }
    public bool GoalAchieved { get { return goalAchieved; } }
    public AIMovement.PlayerType PlayerType { get { return playerType; } set { playerType = value; } }

    private void FixedUpdate()
    {
        if (moving)
        {
            Vector3 position = cachedTransform.position;
            Vector3 direction = cachedTransform.forward;
            // Only the yaw of the needed turn is kept, because x and z are zeroed, so the object
            // stays upright.
            Quaternion newDirection = Quaternion.FromToRotation(direction, goalPosition - position);

            Vector3 eulerAngles = newDirection.eulerAngles;
            eulerAngles.x = eulerAngles.z = 0;
            newDirection = Quaternion.Euler(eulerAngles);
            eulerAngles = newDirection.eulerAngles;

            if (eulerAngles.y != 0)
            {
                Vector3 rotationStep = rotation * rotateSpeed * Time.deltaTime;

                // Snap to the target heading when the remaining yaw lies on the other side of the
                // chosen direction or is smaller than this step; for example, rotateSpeed 30 at
                // 0.02 s gives a 0.6 degree step, so a remaining 0.4 degrees snaps.
                if (rotation.y == -1 && eulerAngles.y < 180
                    || rotation.y == 1 && eulerAngles.y >= 180
                    || Mathf.Abs(rotationStep.y) > Mathf.Abs(eulerAngles.y))
                {
                    cachedTransform.rotation *= newDirection;
                }
                else
                {
                    cachedTransform.Rotate(rotationStep);
                }
            }

            // For example, an acceleration of 1 at 0.02 s adds 0.02 per step, reaching a maxSpeed
            // of 5 after 250 steps.
            if (speed < maxSpeed)
                speed = Mathf.Clamp(speed + acceleration * Time.deltaTime, 0, maxSpeed);

            // The object moves along the forward vector read before this step's turn, not straight
            // at the goal, so its path curves while turning.
            Vector3 newPosition = position + direction * speed * Time.deltaTime;
            float newSqrDistance = (goalPosition - newPosition).sqrMagnitude;
            cachedTransform.position = newPosition;
            // A growing distance means the object has just passed its closest point to the target.
            if (!goalAchieved && newSqrDistance > GoalSqrDistance)
            {
                goalAchieved = true;
                if (OnGoalAchieved != null)
                    OnGoalAchieved();
            }
            GoalSqrDistance = newSqrDistance;
        }
        else if (speed > 0)
        {
            // Coasting after Stop: the distance is still tracked, so the goal can still be flagged
            // while the object slows.
            Vector3 position = cachedTransform.position;
            Vector3 direction = cachedTransform.forward;

            speed = Mathf.Clamp(speed - acceleration * Time.deltaTime, 0, maxSpeed);
            Vector3 newPosition = position + direction * speed * Time.deltaTime;
            float newSqrDistance = (goalPosition - newPosition).sqrMagnitude;
            cachedTransform.position = newPosition;
            GoalSqrDistance = newSqrDistance;
        }
    }

    public void MoveTo(Vector3 position)
    {
        if (cachedTransform == null)
            cachedTransform = transform;

        goalAchieved = false;
        goalPosition = position;
        // The yaw of the turn from the current forward vector to the target sets the turn sign;
        // for example, 90 gives +1 and 270 gives -1.
        float angle = Quaternion.FromToRotation(transform.forward, goalPosition - cachedTransform.position).eulerAngles.y;
        rotation = new Vector3(0, angle < 180 ? 1 : -1, 0);
        GoalSqrDistance = (position - cachedTransform.position).sqrMagnitude;
        moving = true;
    }

    /// <summary>
    /// Resumes toward the current target without resetting the goal flag or the turn direction.
    /// </summary>
    public void Continue()
    {
        moving = true;
    }

    public void Stop()
    {
        moving = false;
    }
}
