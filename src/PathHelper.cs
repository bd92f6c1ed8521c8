/*
 * Previews a PathController's look target in the editor: outside play mode it turns the object
 * toward that target each update, and in play mode it removes itself on Awake.
 */
using UnityEngine;

[ExecuteInEditMode]
public class PathHelper : MonoBehaviour
{
    #region Awake Methods
    void Awake()
    {
        if(Application.isPlaying)
        {
            Destroy(this);
        }
    }
    #endregion

    #region Update Methods
    void Update ()
    {
        if(Application.isPlaying)
            return;

        PathController pathController = GetComponent<PathController>();
        if(pathController.lookTarget)
            transform.LookAt(pathController.lookTarget);
    }
    #endregion
}
