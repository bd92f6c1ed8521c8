/*
 * Plays one randomly chosen clip on a player model and ties its playback speed to the shared match
 * time scale. Awake spawns the optional prefab as a child, then finds or adds an Animation
 * component on the animation root. It registers and plays the clip, caches its state, and calls
 * Reset to place the start time. Clip and State are read by the length-based controller to derive
 * a time scale. LateUpdate can turn a head bone toward the current ball when that feature is on.
 */
using UnityEngine;

/// <summary>
/// Match player animation.
/// </summary>
public class MatchPlayerAnimation : MonoBehaviour
{
    #region Vars
    public GameObject prefab;
    public bool animationInRoot;
    public float startTime = 0f;
    public bool randomStartTime;
    public AnimationClip[] animations;
    Animation mainAnimation;
    AnimationClip animationClip;
    /// <summary>
    /// The clip.
    /// </summary>
    public AnimationClip Clip{ get {return animationClip;} }
    AnimationState animationState;
    /// <summary>
    /// Gets the state.
    /// </summary>
    /// <value>The state.</value>
    public AnimationState State{ get {return animationState;} }
    public bool animateHeadBone = true;
    public string headBonePath = "Main/Root_M/BackA_M/BackB_M/Chest_M/Neck_M";
    Transform headBone;
    Quaternion lastHeadBoneRotation;
    #endregion end Vars

    #region Awake/Destroy Methods
    void Awake()
    {
        MatchEventTimeController.OnTimeScaleUpdated += OnTimeScaleUpdated;
        
        ///Desativado a movimentacao da cabeca, pois ficou zuado no celular
        animateHeadBone = false;

        if(prefab)
        {
            Transform instance = SolriMex.InstantiateAsChild(this.transform, prefab).transform;

            if(animateHeadBone)
            {
                headBone = instance.FindChild(headBonePath);
            }
        }

        // With no clips, or a missing clip below, Awake stops before the state is cached and Reset
        // is skipped, which is why OnTimeScaleUpdated checks the state.
        if(animations.Length == 0)
            return;

        // Integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can be
        // picked.
        animationClip = animations[UnityEngine.Random.Range(0, animations.Length)];
        
        if(!animationClip)
        {
            Debug.LogWarning("Referência de animationClip perdida", this);
            return;
        }

        Transform AnimationRoot;
        if(animationInRoot)
        {
            AnimationRoot = this.transform;
        }
        else
        {
            // Otherwise the first child found named Main is taken as the animation root.
            AnimationRoot = this.transform.FindAllChilds("Main")[0];
        }
        
        mainAnimation = AnimationRoot.gameObject.GetComponent<Animation>();
        
        if(!mainAnimation)
            mainAnimation = AnimationRoot.gameObject.AddComponent<Animation>();

        mainAnimation.AddClip(animationClip, animationClip.name);
        mainAnimation.clip = animationClip;
        mainAnimation.Play();
        // The state is looked up by the same name the clip was added under.
        animationState = mainAnimation[mainAnimation.clip.name];

        Reset();
    }

    void LateUpdate()
    {
        if(!animateHeadBone)
            return;

        if(!headBone)
            return;

        if(!FieldViewer3D.CurrentBall)
            return;
        
        Vector3 targetPosition = FieldViewer3D.CurrentBall.position - headBone.position;
        Quaternion quaternion = Quaternion.LookRotation(targetPosition);
        Vector3 eulerAngles = new Vector3(0f, 90f, 270f); // Pegue os angulos de Euler da animation
        eulerAngles.y = quaternion.eulerAngles.y - eulerAngles.y;
        eulerAngles.z -= quaternion.eulerAngles.x; // Esticar o Bone na horizontal, cancela a inclinacao da cabeca
        
        headBone.rotation = Quaternion.Euler(eulerAngles);
        // Limitando o giro da cabeca em 90 graus para cada lado
        Vector3 localEulerAngles = headBone.localRotation.eulerAngles;
        // Local yaw between 90 and 280 degrees is rejected and the previous frame's rotation
        // restored; e.g. 100 is reverted, while 300 (that is -60) is kept.
        if(localEulerAngles.y > 90 && localEulerAngles.y < 280)
        {
            headBone.localRotation = lastHeadBoneRotation;
        }
        lastHeadBoneRotation = headBone.localRotation;
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    void OnDestroy()
    {
        MatchEventTimeController.OnTimeScaleUpdated -= OnTimeScaleUpdated;
    }
    #endregion end Awake/Destroy Methods

    #region API Methods
    /// <summary>
    /// Reset animation state.
    /// </summary>
    public void Reset()
    {
        // Start time is either random between 0 and the clip length or the fixed startTime, then
        // playback restarts from there.
        animationState.time = randomStartTime?UnityEngine.Random.Range(0,animationState.length):startTime;
        mainAnimation.Play();
    }
    #endregion end API Methods

    #region Event Methods
    /// <summary>
    /// Raises the time scale updated event.
    /// </summary>
    /// <param name="timeScale">Time scale.</param>
    void OnTimeScaleUpdated (float timeScale)
    {
        if(animationState)
            animationState.speed = timeScale;
    }
    #endregion end Event Methods
}
