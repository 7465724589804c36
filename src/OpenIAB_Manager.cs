/*
 * Initializes the in-app billing layer and keeps the last successfully queried inventory in static
 * state shared by all instances. Start and each resume call Init. Init either starts billing setup
 * or, once billing is supported, queries the inventory again.
 */
using UnityEngine;
using OnePF;

// This script will initialize OpenIAB
// Inventory is also queried automatically upon initialization.

public class OpenIAB_Manager : MonoBehaviour
{

	private static OnePF.Inventory inventory;

	private static bool isInitialized = false;
	public static bool IsInitialized { get {return isInitialized;} }

	public static Inventory Inventory { get { return inventory;}}

	/// <summary>
	/// Handlers are attached only while enabled, so the flags and inventory change only through an
	/// active instance.
	/// </summary>
	private void OnEnable()
	{
		OpenIABEventManager.billingSupportedEvent += OpenIABEventManager_billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent += OpenIABEventManager_billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent += OpenIABEventManager_queryInventorySucceededEvent;
	}
	

	private void OnDisable()
	{
		OpenIABEventManager.billingSupportedEvent -= OpenIABEventManager_billingSupportedEvent;
		OpenIABEventManager.billingNotSupportedEvent -= OpenIABEventManager_billingNotSupportedEvent;
		OpenIABEventManager.queryInventorySucceededEvent -= OpenIABEventManager_queryInventorySucceededEvent;
	}

	
	private void Start()
	{
		Init();
	}

	void OnApplicationPause(bool pause)
	{
		if(!pause) {
			Init();
		}
	}


	void Init() 
	{
		// Until the supported event sets the flag, every call repeats SKU mapping and
		// initialization.
		if (IsInitialized) {
			OpenIAB.queryInventory (OpenIAB_Config.queriedInventory);
		}
		else {
			OpenIAB_Config.MapSKUs();
			OpenIAB.init(OpenIAB_Config.GetOptions());
		}
	}
	
	private void OpenIABEventManager_billingNotSupportedEvent(string obj)
	{
		// Clears the flag so the next Init retries initialization.
		isInitialized = false;
	}
	
	private void OpenIABEventManager_billingSupportedEvent()
	{
		isInitialized = true;
		OpenIAB.queryInventory(OpenIAB_Config.queriedInventory);
	}
	

	private void OpenIABEventManager_queryInventorySucceededEvent(OnePF.Inventory obj)
	{
		// Replaces the stored inventory. It stays null until the first successful query.
		inventory = obj;
	}

}
