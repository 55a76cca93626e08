using UnityEngine;
using PriveLio;

/// <summary>
/// Sells hints and the ad-free item.
/// </summary>
public class StorePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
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

	void OnClick_Hint10()
	{
		Buy("hint10");
	}

	void OnClick_Adfree()
	{
		Buy("adfree");
	}

	/// <summary>
	/// Input is held until the store answers; the popup closes either way.
	/// </summary>
	void Buy(string shopItemId)
	{
		if (DataContainer<Data.Root>.Data.options.record.sfx)
		{
			Sound.Play("button_2");
		}

		Scene.BlockWithMsg(Locale.GetString("Loading"), Scene.PopupCamera);
		StoreService.ProcessBuyItem(Context.UncleBill.GetShopItemByID(shopItemId), delegate(bool success)
		{
			Scene.UnBlock(Scene.PopupCamera);

			if (success)
			{
				FacebookSync.SavePurchasedInfo();
			}

			Scene.ClosePopup(null);
		});
	}
}
