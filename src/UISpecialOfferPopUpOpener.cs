/*
 * Opens the special offer popup when conditions allow. After a 3 second delay it subscribes to the
 * offer-allowed, club-screen-opened and no-open-popup events; each of these, plus one initial
 * attempt, starts TryToOpen. TryToOpen waits for the end of the frame and opens the popup only if
 * it is closed, an offer exists, the tutorial is done, and the club screen is open with no popups.
 */
using System.Collections;
using UnityEngine;

public class UISpecialOfferPopUpOpener : MonoBehaviour
{
    public UISpecialOfferPopUp popup;

    private IEnumerator Start()
    {
        yield return new WaitForSeconds(3f);

        SpecialOfferData.OnAllowedToOffer += HandleOnAllowedToOffer;
        UIClubScreen.Instance.OnScreenOpened += HandleOnClubScreenOpened;
        UIClubScreen.OnNoOpenPopUp += HandleOnNoOpenPopUp;

        StartCoroutine(TryToOpen());
    }

    private void OnDestroy()
    {
        SpecialOfferData.OnAllowedToOffer -= HandleOnAllowedToOffer;
        // Instance may already be gone during teardown, so it is checked before unsubscribing.
        if (UIClubScreen.Instance)
        {
            UIClubScreen.Instance.OnScreenOpened -= HandleOnClubScreenOpened;
        }
        UIClubScreen.OnNoOpenPopUp -= HandleOnNoOpenPopUp;
    }

    private void HandleOnAllowedToOffer(GameData.SpecialOffer offer)
    {
        StartCoroutine(TryToOpen());
    }

    private void HandleOnClubScreenOpened(UIScreen screen)
    {
        StartCoroutine(TryToOpen());
    }

    private void HandleOnNoOpenPopUp()
    {
        StartCoroutine(TryToOpen());
    }

    private IEnumerator TryToOpen()
    {
        yield return new WaitForEndOfFrame();

        if (popup.IsOpen) yield break;

        if (SpecialOfferData.AllowedToOffer == null) yield break;

        if (!UIGameData.TutorialCompleted)
            yield break;

        if (UIClubScreen.Instance == null)
            yield break;

        if (!UIClubScreen.Instance.IsOpen)
            yield break;

        if (UIClubScreen.Instance.CurrentPopupsOpened != 0)
            yield break;

        popup.Open();
    }
}
