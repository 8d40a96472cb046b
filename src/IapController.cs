using UnityEngine;
using System.Collections;
using UnityEngine.Purchasing;

/// <summary>
/// 内购管理器
/// Iap controller. 
/// </summary>
// Deriving the Store class from IStoreListener to access callback methods
public class IapController : MonoBehaviour, IStoreListener
{
	public static IapController			current			= null;
	
	//	IAP controller
	private static IStoreController		m_StoreController;									// The Unity Purchasing system.
	private static IExtensionProvider	m_StoreExtensionProvider;							// The store-specific Purchasing subsystems.
	
	public const string kProductIdPrefix			= "pixelzombie.elronia.";	// 所有内购产品的标示符都必须以这个字符串开头

	private static System.Action<bool>	sw;

	public
	IapController() {
	}

	//	Awake
	protected
	void	Awake() {
		current						= this;
	}
	
	// Use this for initialization
	void	Start () {
		// If we haven't set up the Unity Purchasing reference
		if (m_StoreController == null)
		{
			// Begin to configure our connection to Purchasing
			InitializePurchasing();
		}
	}
	
	protected 
	void	OnDestroy() {
		current						= null;
	}
	
	// Update is called once per frame
	void	Update () {
	}
	
	public
	void InitializePurchasing()
	{
		// If we have already connected to Purchasing ...
		if(IsInitialized())
		{
			// ... we are already initialized
			return;
		}
		
		var catalog		= ProductCatalog.LoadDefaultCatalog();
		var builder		= ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		
		// 添加内购产品类型
		foreach (var product in catalog.allProducts)
		{
			if (product.allStoreIDs.Count > 0)
			{
				var ids = new IDs();
				foreach (var storeID in product.allStoreIDs)
				{
					ids.Add(storeID.id, storeID.store);
				}
				builder.AddProduct(product.id, product.type, ids);
			}
			else
			{
				builder.AddProduct(product.id, product.type);
			}
		}
		
		//	注册代理
		UnityPurchasing.Initialize (this, builder);
	}
	
	private 
	bool	IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}
	
	public 
	void	BuyConsumable()
	{
		// Buy the consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductIdPrefix + "100coin");
	}
	
	public
	void	buyProduct(string productId)
	{
		BuyProductID(productId);
	}
	
	/// <summary>
	/// 购买产品的具体实现
	/// </summary>
	/// <param name="productId">Product identifier.</param>
	private 
	void	BuyProductID(string productId)
	{
		{
			// If Purchasing has been initialized ...
			if(IsInitialized() && null != m_StoreController)
			{
				// ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
				var product = m_StoreController.products.WithID(productId);
				
				// If the look up found a product for this device's store and that product is ready to be sold ...
				if(null != product && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
					LoadingPanel.show(float.MaxValue, 1f);
					m_StoreController.InitiatePurchase(product);
				}
				else
				{
					Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
					runBuyFailureAction(product);
				}
			}
			// Otherwise ...
			else
			{
				Debug.Log("BuyProductID FAIL. Not initialized.");
				runBuyFailureAction(null);
			}
		}
	}
	
	public 
	void	RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}
		
		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer || 
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");
			
			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
				OSD.showHintOsd(Localization.Get("ui_restoreSuccess"));
			});
		}
		// Otherwise ...
		else
		{
			// ... we are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}
	
	//  
	// --- IStoreListener
	//
	
	public 
	void	OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log ("Iap=>OnInitialized: PASS");
		
		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
	}
	
	public 
	void	OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log ("Iap=>OnInitializeFailed InitializationFailureReason:" + error);
	}
	
	public 
	PurchaseProcessingResult	ProcessPurchase(PurchaseEventArgs args)
	{
		string subId		= getSubId(args.purchasedProduct.definition.id);
		int gunId			= System.Convert.ToInt32(subId);
		GunInfo info		= UserData.current.gunList.Find (delegate(GunInfo g) { return g.gunId == gunId;});
		if(null != info) {
			info.unlock		= true;
		} else {
			int stageId			= System.Convert.ToInt32(subId);
			StageInfo stage		= UserData.current.stageList.Find (delegate(StageInfo s) { return s.stageId == stageId;});
			if(null != stage) {
				stage.unlock	= true;
			}
		}
		
		runBuySuccessAction(args.purchasedProduct);
		
		return PurchaseProcessingResult.Complete;
	}
	
	public 
	void	OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", 
		                        product.definition.storeSpecificId, failureReason));
		if(failureReason == PurchaseFailureReason.UserCancelled)
		{
			LoadingPanel.remove();
		}
		else
		{
			runBuyFailureAction(product);
		}
	}

	public static
	string getProductId(string suffix)
	{
		string ret		= string.Format("{0}{1}",kProductIdPrefix,suffix);
		return ret;
	}

	public static
	string getSubId(string productId)
	{
		return productId.Substring(kProductIdPrefix.Length);
	}
	
	public 
	string	getProductPriceStr(string productId)
	{
		// If Purchasing has been initialized ...
		if (m_StoreController == null)
		{
			return "--";
		}
		
		// ... look up the Product reference with the general product identifier and the Purchasing system's products collection.
		var product = m_StoreController.products.WithID(productId);
		
		// If the look up found a product for this device's store and that product is ready to be sold ...
		if(null != product && product.availableToPurchase)
		{
			return product.metadata.localizedPriceString;
		}
		
		// Otherwise ...
		{			
			return "--";
		}
	}
	
	/// <summary>
	/// Runs the buy failure action.
	/// </summary>
	/// <param name="product">Product.</param>
	private 
	void	runBuyFailureAction(Product product)
	{
		LoadingPanel.remove();
		
		Hashtable argsTable 	= new Hashtable();
		argsTable["productId"] 	= product == null ? string.Empty : product.definition.id;
		argsTable["success"] 	= false;
		
		NotificationCenter.DefaultCenter().postNotification("iapResult", argsTable);
	}
	
	/// <summary>
	/// 产品购买成功的处理过程
	/// </summary>
	/// <param name="product"></param>
	private 
	void	runBuySuccessAction(Product product)
	{
		LoadingPanel.remove();
		
		Hashtable argsTable 	= new Hashtable();
		argsTable["productId"] 	= product.definition.id;
		argsTable["success"] 	= true;
		
		NotificationCenter.DefaultCenter().postNotification("iapResult", argsTable);
	}
}
