/*
 * Test harness for the client's network layer, driven from Unity buttons. On Start, initialize
 * sets up logging, starts the network manager in debug mode, looks up the common, account and
 * financial handlers and listeners, and registers this object's callbacks on the listeners. Button
 * methods send requests through the handlers (connect, login, logout, spins, purchases, shop
 * list). The matching on...Rs callbacks only log what they receive. Update pumps the network
 * manager every frame, and every button method needs initialize to have run first, because the
 * handlers stay null until then.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using com.dalneVex.valvaNix.client.utility.logger;
using com.dalneVex.valvaNix.common;
using com.dalneVex.valvaNix.common.networkObject;
using com.dalneVex.valvaNix.client.messageHandler;
using com.dalneVex.valvaNix.client.messageHandler.commonSystem;
using com.dalneVex.valvaNix.client.messageHandler.accountSystem;
using com.dalneVex.valvaNix.client.messageHandler.financialSystem;

namespace com.dalneVex.valvaNix.client.testScript
{
    public class FinancialTester: MonoBehaviour
    {
        #region Member variable
        
        /// <summary>
        /// These stay null until initialize runs, and Update checks nwMgr so it does nothing before
        /// then.
        /// </summary>
        private NetworkManager          nwMgr                   = null;
        private LogManager              logMgr                  = null;
        private CommonSystemHandler     commonHdl               = null;
        private CommonSystemListener    commonLtn               = null;
        
        private AccountSystemHandler    accountHdl              = null;
        private AccountSystemListener   accountLtn              = null;
        
        private FinancialSystemHandler  financialHdl           = null;
        private FinancialSystemListener financialLtn            = null;
        
        #endregion

        #region Member UI unit
        
        /// <summary>
        /// Unity fills these public fields from the scene. Their text is read as entered when a
        /// button is pressed.
        /// </summary>
        public UILabel                  buyItemWithGemitemIdLabel        = null;
        public UILabel                  buyItemWithCashItemIdLabel       = null;
        public UILabel                  buyItemWithCashReceiptIdLabel    = null;
        
        public UILabel                  usernameLabel           = null;
        public UILabel                  passwordLabel           = null;


        /// <summary>
        /// This must be assigned in the scene, because initialize ends by calling
        /// startPurchaserInit on it.
        /// </summary>
        public Purchaser 				purchaser				= null;
        #endregion

        #region FinancialTester method

        #region Initialize
        /// <summary>
        /// The reinitialize button runs this again, which repeats every step, including both
        /// addLogger calls, nwMgr.initialize and the purchaser start.
        /// </summary>
        private void initialize()
        {
            this.logMgr = LogManager.getSingleton ();
            this.logMgr.addLogger (LoggerType.CONSOLE_LOGGER);
            this.logMgr.addLogger (LoggerType.SCREEN_LOGGER);            
            this.logMgr.setLogerLevel (LoggerLevel.LOGGER_LEVEL_DEBUG);

            this.nwMgr = NetworkManager.getSingleton ();
            this.nwMgr.initialize (true);
            this.nwMgr.setDebugMode (true);

            // Each lookup is keyed by a type enum and cast to the concrete class, so the cast
            // throws InvalidCastException if the manager returns any other type.
            this.commonHdl      = (CommonSystemHandler)this.nwMgr.getSystemHandler (SystemHandlerType.COMMON_SYSTEM_HANDLER);
            this.accountHdl     = (AccountSystemHandler)this.nwMgr.getSystemHandler (SystemHandlerType.ACCOUNT_SYSTEM_HANDLER);
            this.financialHdl   = (FinancialSystemHandler)this.nwMgr.getSystemHandler (SystemHandlerType.FINANCIAL_SYSTEM_HANDLER);
            
            this.commonLtn      = (CommonSystemListener)this.nwMgr.getSystemListener (SystemListenerType.COMMON_SYSTEM_LISTENER);
            this.accountLtn     = (AccountSystemListener)this.nwMgr.getSystemListener (SystemListenerType.ACCOUNT_SYSTEM_LISTENER);
            this.financialLtn   = (FinancialSystemListener)this.nwMgr.getSystemListener (SystemListenerType.FINANCIAL_SYSTEM_LISTENER);

            this.accountLtn.setOnLogout         (this.onLogoutRs);

            // Each setter takes a method whose parameter list must match the listener's delegate
            // for that response, which is why the callbacks below have differing signatures.
            this.financialLtn.setOnGetShopItemListRs    (this.onGetShopItemListRs);
            this.financialLtn.setOnBuyItemWithGemRs     (this.onBuyItemWithGemRs);
            this.financialLtn.setOnBuyItemWithCashRs    (this.onBuyItemWithCashRs);
            this.financialLtn.setOnFreeSpinRs           (this.onFreeSpinRs);
            this.financialLtn.setOnLuckySpinRs          (this.onLuckySpinRs);

            this.commonLtn.setOnConnection              (this.onConnection);
            this.commonLtn.setOnConnectionLost          (this.onConnectionLost);

            this.accountLtn.setOnLogout                 (this.onLogoutRs);
            this.accountLtn.setOnLogin                  (this.onLoginRs);

			// If purchaser was not assigned, this throws NullReferenceException, but only after
			// every callback above has been registered.
			this.purchaser.startPurchaserInit ();
        }
        #endregion

        #region Main-Flow
        
        // Use this for initialization
        void Start () 
        {
            this.initialize ();
        }
        
        /// <summary>
        /// This runs every frame but only calls nwMgr.update once Start has set nwMgr.
        /// </summary>
        private void Update()
        {
            if (null != this.nwMgr)
            {
                this.nwMgr.update ();
            }
        }
        #endregion
        #region UI event
        
        /// <summary>
        /// The outcome is logged by onConnection, which was registered on the common listener.
        /// </summary>
        public void  onConnectButtonClicked()
        {
            this.commonHdl.connect ();
        }
        
        public void  onDisconnectButtonClicked()
        {
            this.commonHdl.disconnect ();
        }
        
       
        /// <summary>
        /// Calling this after Start repeats the whole setup, with no teardown of what the earlier
        /// call created.
        /// </summary>
        public void onReinitializeButtonClicked()
        {
            this.initialize ();
        }
        
        public void onLogoutButtonClicked()
        {
            this.accountHdl.logout ();
        }

        #endregion
        
        #region For network call back
        
        /// <summary>
        /// On success, userData is dereferenced, so a null userData throws here. On failure, only
        /// the description is logged.
        /// </summary>
        private void onLoginRs(Boolean result, String description, UserData userData)
        {
            if (true == result)
            {
                this.logMgr.logInfo ("onLoginRs result success.");
                this.logMgr.logInfo ("userData=" + userData.ToString ());
            }
            else
            {
                this.logMgr.logInfo ("onLoginRs result fail. description=" + description);
            }
        }
        
        public void onLoginButtonClicked()
        {
            // Both label texts are sent exactly as typed, with no trimming or empty check,
            // together with the client version constant.
            this.accountHdl.accLogin (this.usernameLabel.text, this.passwordLabel.text, false, String.Empty, NetworkConstant.GAME_CLIENT_VERSION);
        }

        /// <summary>
        /// The reward index and the gem and chip totals are logged as received, with no lookup or
        /// validation.
        /// </summary>
        private void onLuckySpinRs(Boolean result, String description, int rewardIndex, long currentGem, long currentChip)
        {
            if (true == result)
            {
                logMgr.logInfo("onLuckySpinRs result success.");
                logMgr.logInfo("rewardIndex=" + rewardIndex + " currentGem=" + currentGem + " currentChip=" + currentChip);
            }
            else
            {
                logMgr.logInfo("onLuckySpinRs result fail. description=" + description);
            }
        }

        private void onFreeSpinRs(Boolean result, String description, int rewardIndex, long currentGem, long currentChip, String lastFreeSpinTime)
        {
            if (true == result)
            {
                logMgr.logInfo("onFreeSpinRs result success.");
                logMgr.logInfo("rewardIndex=" + rewardIndex + " currentGem=" + currentGem + " currentChip=" + currentChip + " lastFreeSpinTime=" + lastFreeSpinTime);
            }
            else
            {
                logMgr.logInfo("onFreeSpinRs result fail. description=" + description);
            }
        }

        private void onBuyItemWithCashRs(Boolean result, String description, int itemId, long currentGem)
        {
            if (true == result)
            {
                logMgr.logInfo("onBuyItemWithCashRs result success.");
                logMgr.logInfo("currentGem=" + currentGem);
            }
            else
            {
                logMgr.logInfo("onBuyItemWithCashRs result fail. description=" + description);
            }
        }

        private void onBuyItemWithGemRs(Boolean result, String description, long currentGem, long currentChip)
        {
            if (true == result)
            {
                logMgr.logInfo("onBuyItemWithGemRs result success.");
                logMgr.logInfo("currentGem=" + currentGem + ",currentChip=" + currentChip);
            }
            else
            {
                logMgr.logInfo("onBuyItemWithGemRs result fail. description=" + description);
            }
        }

        /// <summary>
        /// On success, this walks the list and logs each item's ToString, so a null list throws at
        /// items.Count. An empty list logs only the header line.
        /// </summary>
        private void onGetShopItemListRs(Boolean result, String description, List<Item> items)
        {
            if (true == result)
            {
                logMgr.logInfo("onGetShopItemListRs result success.");
                logMgr.logInfo("items:");
                for (int i = 0; i < items.Count; i++)
                {
                    logMgr.logInfo(items[i].ToString());
                }
            }
            else
            {
                logMgr.logInfo("onGetShopItemListRs result fail. description=" + description);
            }
        }
        
        public void onLuckySpinButtonClick()
        {
            this.financialHdl.luckySpin ();
        }

        public void onFreeSpinButtonClick()
        {
            this.financialHdl.freeSpin ();
        }

        /// <summary>
        /// Convert.ToInt32 turns text such as "12" into 12 and a null text into 0. Text such as
        /// "abc" throws FormatException, and "99999999999" throws OverflowException. Either way the
        /// catch logs the error and no request is sent.
        /// </summary>
        public void onBuyItemWithCashButtonClick()
        {
            int itemId = 0;

            try
            {
                itemId = Convert.ToInt32(this.buyItemWithCashItemIdLabel.text);

                // The receipt id goes to the handler unchanged, even if it is empty.
                this.financialHdl.buyItemWithCash(itemId, this.buyItemWithCashReceiptIdLabel.text);
            }
            catch (Exception e)
            {
                this.logMgr.logError(e.ToString());
            }
        }

        /// <summary>
        /// This parses the same way as the cash purchase, so non-numeric or out-of-range text is
        /// logged as an error instead of being sent.
        /// </summary>
        public void onBuyItemWithGemButtonClick()
        {
            int itemId = 0;

            try
            {
                itemId = Convert.ToInt32(this.buyItemWithGemitemIdLabel.text);

                this.financialHdl.buyItemWithGem(itemId);
            }
            catch (Exception e)
            {
                this.logMgr.logError(e.ToString());
            }
        }

        public void onGetShopItemButtonListClick()
        {
            this.financialHdl.getShopItemList ();
        }
        
        /// <summary>
        /// These three callbacks write through Debug.Log rather than logMgr, so their output
        /// reaches only the Unity console and not the screen logger.
        /// </summary>
        private void onConnection(Boolean result, String description)
        {
            Debug.Log ("onConnection result=" + result + ", description=" + description);
        }
        
        private void onConnectionLost(String description)
        {
            Debug.Log ("onConnectionLost description=" + description);
        }
        
        /// <summary>
        /// This is registered twice on the account listener in initialize and is the only callback
        /// here declared public.
        /// </summary>
        public void onLogoutRs(Boolean result, String description)
        {
            Debug.Log ("onLogoutRs result=" + result + ", description=" + description);
        }
        
        #endregion
        
        #region Misc

        /// <summary>
        /// This forwards to the log manager at info level, so calling it before initialize throws,
        /// because logMgr is still null.
        /// </summary>
        public void addLog(String log)
        {
            this.logMgr.logInfo (log);
        }

        /// <summary>
        /// Unity calls this when the application quits. If initialize never ran, commonHdl is null
        /// and the call throws.
        /// </summary>
        private void OnApplicationQuit()
        {
            this.commonHdl.disconnect ();
        }
        #endregion

        #endregion
    }
}
