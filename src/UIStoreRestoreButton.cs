/*
 * Button that starts an in-app purchase restore and shows a loading popup until the restore
 * returns. One handler hides the popup on both completion and failure. Both subscriptions are
 * removed on destroy.
 */
using UnityEngine;

public class UIStoreRestoreButton : MonoBehaviour
{
	private void Awake()
	{
		InAppPurchase.OnRestoreCompleted += OnRestoreReturned;
		InAppPurchase.OnRestoreFailed += OnRestoreReturned;
	}

    private void OnClick()
	{
		InAppPurchase.Restore();
        WaitingServerPopupProxy.Instance.WaitingServerPopup.ShowLoading(Localization.Localize("waitingServerPopupWaiting"));
	}

	private void OnDestroy()
	{
		InAppPurchase.OnRestoreCompleted -= OnRestoreReturned;
		InAppPurchase.OnRestoreFailed -= OnRestoreReturned;
    }

    private void OnRestoreReturned()
	{
        WaitingServerPopupProxy.Instance.WaitingServerPopup.HideLoading();
	}
}
