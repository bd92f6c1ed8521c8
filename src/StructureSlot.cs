/*
 * StructureSlot drives a building slot's look through its locked, available and unlocked states.
 * MakeAvailable swaps the material, clears the fame labels and creates the sign and cost feedback
 * objects once; Unlock then removes the sign and plays the cost feedback. PlayUnlockAnimation
 * separately shows a sign feedback effect and removes it through a coroutine once its sparkle
 * particles finish.
 */
using System.Collections;

using UnityEngine;

using GameData;


public class StructureSlot : MonoBehaviour
{
    #region Properties

    [SerializeField]
    private int id;
    public int Id
    {
        get
        {
            return id;
        }
        private set
        {
            id = value;
        }
    }

    [SerializeField]
    private StructureSlotType slotType;
    public StructureSlotType SlotType
    {
        get
        {
            return slotType;
        }
        set
        {
            slotType = value;
        }
    }

    public string AssetID
    {
        get;
        private set;
    }

    public Structure Structure
    {
        get;
        set;
    }

    #endregion

    public int requiredFame;
    public int softCurrencyPrice;
    public int hardCurrencyPrice;

    public UILabel[] fameRequiredLabel;

    public GameObject signPrefab;
    public GameObject signFeedbackPrefab;
    public GameObject feedbackPrefab;

    public Material unlockedMat;
    public bool Unlocked;
    public bool Available;

    private GameObject sign;
    private GameObject signFeedbacks;
    private StructureFeedback feedback;

    private ParticleSystem unlockParticles;

    private string scIconName = "harvest_bar_scIcon";
    private string hcIconName = "harvest_bar_hcIcon";

    /// <summary>
    /// sign and feedback are only created by MakeAvailable, so calling Unlock first just changes
    /// the flags, material and labels.
    /// </summary>
    public void Unlock()
    {
        Unlocked = true;
        Available = false;
        renderer.material = unlockedMat;

        foreach (var rqLabel in fameRequiredLabel)
        {
            rqLabel.text = string.Empty;
        }

        if (sign != null)
        {
            Destroy(sign);
        }

        if (feedback != null)
        {
            // The soft price wins whenever it is positive; with soft 0 and hard 20, the amount 20
            // is shown with the hard currency icon.
            if (softCurrencyPrice > 0)
                feedback.PlayCostFeedback(softCurrencyPrice, scIconName);
            else
                feedback.PlayCostFeedback(hardCurrencyPrice, hcIconName);
        }
    }

    public void PlayUnlockAnimation()
    {
        if(signFeedbacks == null)
        {
            // Created once and reused; after the coroutine destroys it, Unity's null comparison
            // makes this check true again, so a new one is made.
            signFeedbacks = SolriMex.InstantiateAsChild(transform, signFeedbackPrefab, Vector3.zero, Quaternion.identity, Vector3.one);
        }

        var signFeedbackParticles = signFeedbacks.GetComponentsInChildren<ParticleSystem>();

        foreach (var p in signFeedbackParticles)
            p.Play();

        // Requires a child named newSlotSparkles with a ParticleSystem; if the child is missing,
        // GetComponent is called on null and throws.
        unlockParticles = signFeedbacks.transform.FindChild("newSlotSparkles").GetComponent<ParticleSystem>();

        StartCoroutine(DestroySignFeedback());
    }

    public void MakeAvailable()
    {
        Available = true;

        renderer.material = unlockedMat;

        foreach (var rqLabel in fameRequiredLabel)
        {
            rqLabel.text = string.Empty;
        }

        if (sign == null)
            sign = SolriMex.InstantiateAsChild(transform, signPrefab, Vector3.zero, Quaternion.identity, Vector3.one);

        if (feedback == null)
            feedback = SolriMex.InstantiateAsChild(transform, feedbackPrefab, new Vector3(0f, 2f, 0f), Quaternion.identity, new Vector3(0.01f, 0.01f, 0.01f)).GetComponent<StructureFeedback>();
    }

    private void OnTutorialUpdated(int currentTutorial)
    {
    }

    private IEnumerator DestroySignFeedback()
    {
        // Waits the sparkles' startDelay plus duration, for example 0.5 + 2 gives 2.5 seconds,
        // using the system found by the latest PlayUnlockAnimation call.
        yield return new WaitForSeconds(unlockParticles.startDelay + unlockParticles.duration);

        if (signFeedbacks != null)
            Destroy(signFeedbacks);
    }
}
