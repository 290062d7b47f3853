/*
 * Wraps the Android in-app billing manager for a fixed set of twelve SKUs. Init registers the
 * products and event handlers once and loads the store. The setup callback then starts product
 * retrieval, and a successful retrieval sets _init. purchase sends a start step to the game server
 * and launches the store purchase with a payload built from the session creation time. The
 * purchased-product event forwards each matching purchase to the server as item steps plus a
 * create-item request, while UpdateStoreData and deferred_consume replay purchases still owned on
 * the store and consume them. A pay button is locked through InAppPayBtnStartRelease and released
 * through InAppPayBtnEndRelease.
 */
using UnityEngine;

public class googleBilling
{
    public const string gem_29 = "gem001";
    public const string gem_49 = "gem002";
    public const string gem_89 = "gem003";
    public const string gem_190 = "gem004";
    public const string gem_490 = "gem005";
    public const string gem_990 = "gem006";
    public const string starter_A = "start001";
    public const string starter_B = "start002";
    public const string levelup_A = "levelup001";
    public const string levelup_B = "levelup002";
    public const string enchant_A = "enchant001";
    public const string enchant_B = "enchant002";
    
    /// <summary>
    /// Guards Init so the products and event handlers are registered only once; without it each
    /// later call would subscribe the handlers again.
    /// </summary>
    private static bool _listnersAdded;
    /// <summary>
    /// Becomes true only after product details are retrieved successfully; nothing in this class
    /// sets it back to false.
    /// </summary>
    public static bool _init;

    /// <summary>
    /// Chooses which class InAppPayBtnEndRelease casts _lockBtn to: 1 and 2 select a button class,
    /// and 0 means no button is pending.
    /// </summary>
    public static int _btnType;
    public static BtnBase _lockBtn;

    /// <summary>
    /// Remembers the button that started a payment and locks the window until InAppPayBtnEndRelease
    /// runs. Callers must pass a lockBtn of the class that matches btnType, or the cast on release
    /// throws.
    /// </summary>
    public static void InAppPayBtnStartRelease(int btnType, BtnBase lockBtn = null)
    {
        _btnType = btnType;
        _lockBtn = lockBtn;
        BtnBase.LockWin();
    }
    public static void InAppPayBtnEndRelease()
    {
        // A wrong class throws InvalidCastException, and a null _lockBtn throws on the call. For
        // any other _btnType only the reset and the unlock run.
        if (_btnType == 1) { ((gameInven_slot_btn)_lockBtn).InAppPayRelease(); }
        else if (_btnType == 2) { ((btn_event_buy)_lockBtn).InAppPayRelease(); }
        _btnType = 0;
        BtnBase.UnLockWin();
    }



    /// <summary>
    /// Registers all twelve SKUs and subscribes the handlers before LoadStore, so a setup-finished
    /// event raised during loading reaches OnBillingConnected.
    /// </summary>
    public static void Init()
    {
        if (_listnersAdded) { return; }
        _listnersAdded = true;

        AndroidInAppPurchaseManager.Instance.AddProduct(googleBilling.gem_29);
        AndroidInAppPurchaseManager.Instance.AddProduct(googleBilling.gem_49);
        AndroidInAppPurchaseManager.Instance.AddProduct(googleBilling.gem_89);
        AndroidInAppPurchaseManager.Instance.AddProduct(googleBilling.gem_190);
        AndroidInAppPurchaseManager.Instance.AddProduct(googleBilling.gem_490);
        AndroidInAppPurchaseManager.Instance.AddProduct(googleBilling.gem_990);
        AndroidInAppPurchaseManager.Instance.AddProduct(googleBilling.starter_A);
        AndroidInAppPurchaseManager.Instance.AddProduct(googleBilling.starter_B);
        AndroidInAppPurchaseManager.Instance.AddProduct(googleBilling.levelup_A);
        AndroidInAppPurchaseManager.Instance.AddProduct(googleBilling.levelup_B);
        AndroidInAppPurchaseManager.Instance.AddProduct(googleBilling.enchant_A);
        AndroidInAppPurchaseManager.Instance.AddProduct(googleBilling.enchant_B);


        AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
        AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
        AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;

        AndroidInAppPurchaseManager.Instance.LoadStore();
    }

    /// <summary>
    /// Unsubscribes itself, so it runs once per retrieval request; _init stays false when retrieval
    /// fails.
    /// </summary>
    static void OnRetrieveProductsFinised(BillingResult result)
    {
        AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetrieveProductsFinised;

        if (result.isSuccess)
        {
            _init = true;
        }
    } // OnRetrieveProductsFinised

    /// <summary>
    /// A null result still starts retrieval but keeps this handler subscribed, so the real setup
    /// result is handled later. A real result unsubscribes the handler, and a failed setup does
    /// nothing further.
    /// </summary>
    static void OnBillingConnected(BillingResult result)
    {
        if (result == null) // fake event call
        {
            OnBillingConnectFinished();
            return;
        }
        AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;

        if (result.isSuccess)
        {
            OnBillingConnectFinished();
        }
        else
        {
        }
    } // OnBillingConnected

    static void OnBillingConnectFinished()
    {
        // Does nothing once the inventory is loaded. Otherwise it subscribes the retrieval handler
        // and starts a retrieval only when none is in process, so a retrieval that is already
        // running still reports to OnRetrieveProductsFinised.
        if (AndroidInAppPurchaseManager.Instance.IsInventoryLoaded == false)
        {
            AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetrieveProductsFinised;
            if (!AndroidInAppPurchaseManager.Instance.IsProductRetrievingInProcess)
            {
                AndroidInAppPurchaseManager.Instance.RetrieveProducDetails();
            }
        }
    } // OnBillingConnectFinished

    /// <summary>
    /// Checks the SKUs in declaration order and stops at the first one still marked purchased,
    /// returning true. With c false it only reports; with c true it hands that purchase to
    /// deferred_consume. For example, if gem_49 and starter_A are both owned, one call handles only
    /// gem_49, and starter_A is left for a later call.
    /// </summary>
    public static bool UpdateStoreData(bool c)
    {
        if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(gem_29) == true)
        {
            if (c) { deferred_consume(AndroidInAppPurchaseManager.Instance.Inventory.GetPurchaseDetails(gem_29)); }
            return true;
        }
        else if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(gem_49) == true)
        {
            if (c) { deferred_consume(AndroidInAppPurchaseManager.Instance.Inventory.GetPurchaseDetails(gem_49)); }
            return true;
        }
        else if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(gem_89) == true)
        {
            if (c) { deferred_consume(AndroidInAppPurchaseManager.Instance.Inventory.GetPurchaseDetails(gem_89)); }
            return true;
        }
        else if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(gem_190) == true)
        {
            if (c) { deferred_consume(AndroidInAppPurchaseManager.Instance.Inventory.GetPurchaseDetails(gem_190)); }
            return true;
        }
        else if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(gem_490) == true)
        {

            if (c) { deferred_consume(AndroidInAppPurchaseManager.Instance.Inventory.GetPurchaseDetails(gem_490)); }
            return true;
        }
        else if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(gem_990) == true)
        {
            if (c) { deferred_consume(AndroidInAppPurchaseManager.Instance.Inventory.GetPurchaseDetails(gem_990)); }
            return true;
        }
        else if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(starter_A) == true)
        {
            if (c) { deferred_consume(AndroidInAppPurchaseManager.Instance.Inventory.GetPurchaseDetails(starter_A)); }
            return true;
        }
        else if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(starter_B) == true)
        {
            if (c) { deferred_consume(AndroidInAppPurchaseManager.Instance.Inventory.GetPurchaseDetails(starter_B)); }
            return true;
        }
        else if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(levelup_A) == true)
        {
            if (c) { deferred_consume(AndroidInAppPurchaseManager.Instance.Inventory.GetPurchaseDetails(levelup_A)); }
            return true;
        }
        else if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(levelup_B) == true)
        {
            if (c) { deferred_consume(AndroidInAppPurchaseManager.Instance.Inventory.GetPurchaseDetails(levelup_B)); }
            return true;
        }
        else if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(enchant_A) == true)
        {
            if (c) { deferred_consume(AndroidInAppPurchaseManager.Instance.Inventory.GetPurchaseDetails(enchant_A)); }
            return true;
        }
        else if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(enchant_B) == true)
        {
            if (c) { deferred_consume(AndroidInAppPurchaseManager.Instance.Inventory.GetPurchaseDetails(enchant_B)); }
            return true;
        }
        else
        {
            return false;
        }
    } // UpdateStoreData

    /// <summary>
    /// Replays a stored purchase to the server in a fixed order: step 13 with the purchase, then a
    /// create-item request for the SKU's proto item, then step 100 with the SKU. An unknown SKU or
    /// a null payload sends nothing and shows a payment-error popup whose confirm callback releases
    /// the pay button. The store consume runs last and only while the inventory still lists the SKU
    /// as purchased; the method returns true either way.
    /// </summary>
    public static bool deferred_consume(GooglePurchaseTemplate purchase)
    {
        if (gProto._this.GetProtoItem(purchase.SKU) == null || purchase.developerPayload == null)
        {
            UIManagerGame._this.CreateWin_MessagePopup(false, "@sys_paymentError", true, false, googleBilling.InAppPayBtnEndRelease, null);
            return false;
        }

        netPeer._this.SendItemStep(13, null, purchase);

        netPeer._this.SendCreateItem(gProto._this.GetProtoItem(purchase.SKU)._protoID);

        netPeer._this.SendItemStep(100, purchase.SKU, null); // 런치바병은 시스템팝업을 띄우지 않는다. - CreateWin_SystemPopup

        if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(purchase.SKU))
        { AndroidInAppPurchaseManager.Instance.Consume(purchase.SKU); }
        return true;
    } // deferred_consume

    public static bool purchase(string SKU, int key)
    {
        // A SKU without a proto item fails with the error popup, before any connection check or
        // server step.
        if (gProto._this.GetProtoItem(SKU) == null)
        {
            UIManagerGame._this.CreateWin_MessagePopup(false, "@sys_paymentError", true, false, googleBilling.InAppPayBtnEndRelease, null);
            return false;
        }

        // Any listed connection status returns false with no popup and without starting a
        // purchase.
        if (netPeer._status == 0 ||
            netPeer._status == ClientStatus._disconnected || netPeer._status == ClientStatus._connectSuccess ||
            netPeer._status == ClientStatus._tryCreateAccount || netPeer._status == ClientStatus._tryLogin ||
            netPeer._status == ClientStatus._accounCreate || netPeer._status == ClientStatus._createAccountFailed ||
            netPeer._status == ClientStatus._loginFailed || netPeer._status == ClientStatus._tryCharList ||
            netPeer._status == ClientStatus._tryCreateChar || netPeer._status == ClientStatus._createCharFailed ||
            netPeer._status == ClientStatus._tryDeleteChar || netPeer._status == ClientStatus._deleteCharFailed ||
            netPeer._status == ClientStatus._tryChooseChar || netPeer._status == ClientStatus._tryJoinLobby ||
            netPeer._status == ClientStatus._tryJoinGame || netPeer._status == ClientStatus._tryloadGameData ||
            netPeer._status == ClientStatus._tryLeaveGame || netPeer._status == ClientStatus._oldVersion)
        {
            return false;
        }

        netPeer._this.SendItemStep(10, SKU, null); // 런치바병은 시스템팝업을 띄우지 않는다. - CreateWin_SystemPopup

        // The developer payload is the session's _creation_time XORed with key, sent as a decimal
        // string. The int key is widened to long first, so a negative key sign-extends into the
        // upper bits. Example: creation time 1000 and key 7 give the payload "1007".
        long hash = netPeer._this._creation_time ^ (key | key);


        AndroidInAppPurchaseManager.Instance.Purchase(SKU, hash.ToString());
        return true;
    } // purchase

    /// <summary>
    /// Only the twelve known SKUs are handled; any other SKU is ignored. On success the proto item
    /// and the payload are checked first, and a failed check ends with the error popup. For
    /// response -1002, which OnProductPurchased also lets through, the check is skipped.
    /// </summary>
    static void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase, int response)
    {
        switch (purchase.SKU)
        {
            case googleBilling.gem_29:
            case googleBilling.gem_49:
            case googleBilling.gem_89:
            case googleBilling.gem_190:
            case googleBilling.gem_490:
            case googleBilling.gem_990:
            case googleBilling.starter_A:
            case googleBilling.starter_B:
            case googleBilling.levelup_A:
            case googleBilling.levelup_B:
            case googleBilling.enchant_A:
            case googleBilling.enchant_B:
                if (response != -1002)
                {
                    if (gProto._this.GetProtoItem(purchase.SKU) == null || purchase.developerPayload == null)
                    {
                        UIManagerGame._this.CreateWin_MessagePopup(false, "@sys_paymentError", true, false, googleBilling.InAppPayBtnEndRelease, null);
                        break;
                    }
                }

                // Makes the same three server calls, in the same order, as deferred_consume, but
                // does not consume the purchase.
                netPeer._this.SendItemStep(13, null, purchase);

                netPeer._this.SendCreateItem(gProto._this.GetProtoItem(purchase.SKU)._protoID);

                netPeer._this.SendItemStep(100, purchase.SKU, null);
                break;
        }
    } // OnProcessingPurchasedProduct

    /// <summary>
    /// A success or a response of -1002 goes on to processing; any other failure only releases the
    /// pay button.
    /// </summary>
    static void OnProductPurchased(BillingResult result)
    {
        if (result.isSuccess || result.response == -1002)
        {
            OnProcessingPurchasedProduct(result.purchase, result.response);
        }
        else
        {
            InAppPayBtnEndRelease();
        }
    } // OnProductPurchased

    /// <summary>
    /// A null result is ignored. A failed consume calls Consume again while the inventory still
    /// lists the SKU, then releases the pay button. A successful consume does nothing here.
    /// </summary>
    static void OnProductConsumed(BillingResult result)
    {
        if (result == null) // fake event call
        {
            return;
        }

        if (result.isSuccess)
        {
        }
        else
        {
            if (result.purchase != null)
            {
                if (AndroidInAppPurchaseManager.Instance.Inventory.IsProductPurchased(result.purchase.SKU))
                { AndroidInAppPurchaseManager.Instance.Consume(result.purchase.SKU); }
                InAppPayBtnEndRelease();
            }
        }
    } // OnProductConsumed
} // googleBilling
