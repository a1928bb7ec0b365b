/*
 * Sends a purchase to Store under the item's enum name and applies the item once the store reports
 * it paid; RestorePurchases applies each item name the store returns in the same way. The gun flag
 * is saved in PlayerPrefs, the full version sets the static PortalManager.MyVersionType, and
 * unlocking all levels saves an unlock key for each level index.
 */
using UnityEngine;

public enum FullVersionClickedPlace
{
	main_menu,
	ad,
	level_selector
}

public enum PurchaseItems
{
	fullversion,
	unlockgun,
	unlockalllevels
}

public class PurchaseManager : MonoBehaviour
{
	private static PurchaseManager _reference = null;
	public static PurchaseManager Instance
	{
		get
		{
			return _reference;
		}
	}

	[HideInInspector]
	public FullVersionClickedPlace MyFullVersionClickedPlace;

	private string _gunUnlockedString = "gunUnlocked";

	public bool GunUnlocked
	{
		get
		{
			return PlayerPrefs.GetInt(_gunUnlockedString, 0) == 1;
		}
		set
		{
			PlayerPrefs.SetInt(_gunUnlockedString, value ? 1 : 0);
		}
	}

	private void Awake()
	{
		_reference = this;
	}

	public void PurchaseItem(PurchaseItems item)
	{
		Store.Purchase(item.ToString(), delegate(bool paid)
		{
			if (paid)
			{
				onItemPaid(item);
			}
		});
	}

	public void RestorePurchases()
	{
		Store.Restore(delegate(string[] items)
		{
			foreach (string item in items)
			{
				// Each returned name must match a PurchaseItems member exactly, because Enum.Parse
				// throws otherwise.
				onItemPaid((PurchaseItems)System.Enum.Parse(typeof(PurchaseItems), item));
			}
		});
	}

	// reached only when the store answers paid
	private void onItemPaid(PurchaseItems item)
	{
		switch (item)
		{
		case PurchaseItems.fullversion:
			PortalManager.MyVersionType = VersionTypes.Full;
			break;
		case PurchaseItems.unlockgun:
			GunUnlocked = true;
			break;
		case PurchaseItems.unlockalllevels:
			for (int i = 0; i < MainManager.Instance.LevelTypesArr.Length; i++)
			{
				MainManager.Instance.UnlockLevel(i);
			}
			if (MainMenu.Instance)
			{
				MainMenu.Instance.RemoveAllLocksObj();
			}
			break;
		}
	}
}
