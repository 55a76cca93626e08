using UnityEngine;

/// <summary>
/// Tells that the next package is open; the level menu unlocks it when this closes.
/// </summary>
public class UnlockPackagePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
	public void DoDataExchange()
	{
	}

	public void OnEnterPopup(object param)
	{
	}

	public void OnLeavePopup()
	{
	}

	void OnClick_Close()
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}

		Scene.ClosePopup(null);
	}
}
