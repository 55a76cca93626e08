/*
 * Store popup for the master package. BuyMasterPackage looks up the shop item "masterpackage2" and
 * blocks input while the purchase runs. On success it unlocks the current package set, every
 * package in it and the first level of the first package, saves each record, and saves the
 * purchase info for Facebook sync. The popup closes after the purchase callback in both outcomes.
 */
using PriveLio.Extensions;
using UnityEngine;
using PriveLio;

public class PackageStorePopupHandler : MonoBehaviour, IHandlerBase, IPopupWnd
{
    [SerializeField]
    private Camera cam;
    [SerializeField]
    private GameObject curtain;
    /// <summary>
    /// Do the data exchange.
    /// </summary>
    public void DoDataExchange()
    {   
    }

	public void OnEnterPopup(object param)
	{}

    public void OnLeavePopup(){}

    void OnClick_Close()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }
        Scene.ClosePopup(null);
    }

    void BuyMasterPackage()
    {
        if (DataContainer<Data.Root>.Data.options.record.sfx)
        {
            Sound.Play("button_2");
        }

        ShopItem shopItem = Context.UncleBill.GetShopItemByID("masterpackage2");
        Scene.BlockWithMsg("Loading", Scene.PopupCamera);
        StoreService.ProcessBuyItem(shopItem, delegate(bool success)
        {
            Scene.UnBlock(Scene.PopupCamera);

            if (success)
            {
                DataContainer<Data.Root>.Data.currentPackageset.record.isUnlockedPackageset = true;
                DataContainer<Data.Root>.Data.currentPackageset.SaveContext();

                // Each package's unlock flag is saved through its own SaveContext.
                for (int pIdx = 0; pIdx < DataContainer<Data.Root>.Data.currentPackageset.packages.Length; pIdx++)
                {
                    DataContainer<Data.Root>.Data.currentPackageset.packages[pIdx].record.isUnlockedPackage = true;
                    DataContainer<Data.Root>.Data.currentPackageset.packages[pIdx].SaveContext();
                }

                // Needs at least one package with at least one level; an empty array throws here
                // after the earlier flags have already been saved.
                DataContainer<Data.Root>.Data.currentPackageset.packages[0].levels[0].record.unlock = true;
                DataContainer<Data.Root>.Data.currentPackageset.packages[0].levels[0].SaveContext();

                FacebookSync.SavePurchasedInfo();
            }

            // Closes with null on both success and failure, after the block is removed.
            Scene.ClosePopup(null);
        });
    }
}
