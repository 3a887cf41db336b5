using UnityEngine;
using UnityEngine.UI;
using Etc.Classes.Lang;

#if UNITY_IOS
using InAppPlugin.iOS;
#else
using InAppPlugin.Android;
#endif

using System.Collections;
using System.Text.RegularExpressions;
using System.Collections.Generic;
			
public class InApp : BaseObject
{
    public Text[] textCost;
    public Text[] textCash;
    public Button[] buttonBuys;

    int[] credit_num;
    int credit_use, exchanged_creidt, max_exchange_credit;
    int cash_per_credit, bonus_credit_percent;
    int verify_cnt;
    int chk_iap_idx;

    Lang lang;

    GameObject connecting_vc, local_connecting_vc;
    float www_timeout = 5.0f;

    const int item_num = 2;

    enum REQUEST{
        GET_CASH_CREDIT_INFO = 0,
        SAVE_TRY_TO_BUY = 1,
        VERIFY_RECEIPT = 2,
        CHECK_VERSION_0 = 3,
        CHECK_VERSION_1 = 4
    };
    REQUEST request_idx;

    
    protected override void Awake() {
        base.Awake();

        gameObject.name = "InAppVC";
    }

    void Start()
    {
        credit_use = 0;

        credit_num = new int[item_num];
        credit_num[0] = 200000;
        credit_num[1] = 800000;

        lang = new Lang( "language", "inapp_" + gl.Language);
        updateView();
        enableBuyButton(false);
        AndroidManager.curActivity.Call("javaNetworkState", 1);
    }

    void OnDestroy()
    {
        gl.IsInAppPurchase = false;
    }

    private void updateView()
    {
        for (int i = 0; i < item_num; ++i)
        {
            textCash[i].text = string.Format("$ {0}K", Currency.currency(credit_num[i]) );
        }
    }

    private void enableBuyButton(bool enable){
        if( enable ){
            for (int i = 0; i < buttonBuys.Length; ++i)
            {
                SetGui.SetButtonEnable( buttonBuys[i] );
            }
        }
        else{
            for (int i = 0; i < buttonBuys.Length; ++i)
            {
                SetGui.SetButtonDisable( buttonBuys[i] );
            }
        }
        gl.IsInAppPurchase = !enable;
    }

    public void localFailedInAppInit()
    {
        closeLocalConnectingVC();
    }

    public void updatePrice(string products)
    {
        closeLocalConnectingVC();
        string[] items = Regex.Split(products, "` ");
        if (items.Length < 3)
            return;
        
        for (int i = 0; i < item_num; ++i)
            textCost[i].text = items[i + 1];
        
        enableBuyButton(true);
    }

    public void localTimerFired()
    {
        closeLocalConnectingVC();
        gl.MessageAdd = "Sorry. No response from Google in-app server. Please try it later.";
        showMessageBox(2, -1);
    }


    public void localFailedTransaction()
    {
        closeLocalConnectingVC();
        enableBuyButton(true);
        showDelayMessageBox( 1, 84 );
    }

    public void OnPurchased(string receipt)
    {
        this.receipt = receipt;

        saveTryToBuy();
    }
    
    string receipt;
    string signature;
    string signed_data;
    string payload;

    public void OnPurchased_Android(string data)
    {
        string[] items = Regex.Split(data, "` ");
        if (items.Length != 3)
            return;

        this.signature = items[0];
        this.signed_data = items[1];
        this.payload = items[2];

        saveTryToBuy();
    }

    void saveTryToBuy()
    {
        int purchased_state = 1;

        www_timeout = 5.0f;
        verify_cnt = 0;
        request_idx = REQUEST.SAVE_TRY_TO_BUY;
        string body = string.Format("{0}` {1}", chk_iap_idx, purchased_state);
        RequestToServer("in_app/save_try_to_buy.php", body);
    }

    void verifyReceipt()
    {
        www_timeout = 15.0f;

        string body = string.Format("{0}` {1}` {2}", signature, signed_data, payload);
        request_idx = REQUEST.VERIFY_RECEIPT;
        RequestToServer("in_app/verify_receipt_android.php", body);
    } 

    void getCashCreditInfo(bool showConnectingVC)
    {
        www_timeout = 5.0f;

        string body = gl.UserID + "` " + gl.Passwd;
        request_idx = REQUEST.GET_CASH_CREDIT_INFO;
        RequestToServer("in_app/get_cash_credit.php", body, showConnectingVC);
    }
    
    public void OnBuyCredit(int item)
    {
        gl.PlaySound_CreditPurchase();
        
        chk_iap_idx = item;

        loadLocalConnectingVC();
        enableBuyButton(false);

        gameObject.SendMessage("BuyItem", item, SendMessageOptions.DontRequireReceiver);
    }

    public void OnClose()
    {
        gl.PlaySound_ClosingPage();
        Destroy(gameObject);
    }

    protected override void closeMessageYes()
    {
        base.closeMessageYes();

        if (gl.MessageIndex == 208)
        {
            loadLocalConnectingVC();
            saveTryToBuy();
        }
    }

    protected override void closeMessageNo()
    {
        base.closeMessageNo();

        if (gl.MessageIndex == 208)
            enableBuyButton(true);
    }

    protected override void ChangeViewByMessageClose()
    {
        base.ChangeViewByMessageClose();
        
        if (gl.MessageIndex == 26)
        {
            Destroy(gameObject);   
        }
    }

    public void NetworkState(string _state) {
        Debug.Log("NetworkState: " + _state);
        int state = int.Parse(_state);
        if (state == 0) {
            closeLocalConnectingVC();
            showMessageBox(2, 80);
        } else {
            www_timeout = 5.0f;
            request_idx = REQUEST.CHECK_VERSION_0;
            RequestToServer("version.php", string.Empty);
        }
    }

    void ResponseFromServer(string content)
    {
        if (request_idx == REQUEST.CHECK_VERSION_0 || request_idx == REQUEST.CHECK_VERSION_1) {
            if (!content.Equals("1.0.0")) {
                gl.MessageAdd = string.Format("[{0}]", content);
                showMessageBox(2, 15);
            } else {
                loadLocalConnectingVC();
#if UNITY_IOS
                iOSInApp.GetInstance();
#else
                gameObject.AddComponent<AndroidInApp>();
#endif
            }
        } 
        else if (request_idx == REQUEST.VERIFY_RECEIPT)
        {
            if (content.Equals("0"))
            {
                closeLocalConnectingVC();
                showDelayMessageBox(1, 82);
                enableBuyButton(true);
                
                gl.CompanyCash[0] += credit_num[chk_iap_idx];
                gl.CompanyValue[0] += credit_num[chk_iap_idx];
                UpdateMoneyView();
                
                TextFileMgr.SaveGameSlot(5);
            }
            else
            {
                if (verify_cnt < 3){
                    verify_cnt++;
                    verifyReceipt();
                    
                } else {
                    showDelayMessageBox(2, 85);
                    closeLocalConnectingVC();
                    enableBuyButton(true);
                }
            }
        }
        else if(request_idx == REQUEST.SAVE_TRY_TO_BUY)
        {
            if (content.Equals("save_try_to_buy_ok"))
            {
                verifyReceipt();
            }
            else
            {
                showMessageBox(3, 208);
                closeLocalConnectingVC();
            }
        }
    }
    
    void loadLocalConnectingVC()
    {
        if (local_connecting_vc == null)
            local_connecting_vc = Instantiate(Resources.Load<GameObject>("Prefabs/Misc/ConnectingVC"));
    }
    
    void closeLocalConnectingVC()
    {
        if (local_connecting_vc != null)
        {
            Destroy(local_connecting_vc);
            local_connecting_vc = null;
        }
    }
    
    void RequestToServer(string php_file, string body, bool showConnectingVC)
    {
        if (showConnectingVC)
            loadConnectingVC();
        
        StartCoroutine(Request(php_file, body));
    }
    
    void RequestToServer(string php_file, string body)
    {
        RequestToServer(php_file, body, true);
    }
    
    void loadConnectingVC()
    {
        if (connecting_vc == null)
            connecting_vc = Instantiate(Resources.Load<GameObject>("Prefabs/Misc/ConnectingVC"));
    }
    
    void closeConnectingVC()
    {
        if (connecting_vc != null)
        {
            Destroy(connecting_vc);
            connecting_vc = null;
        }
    }
    
    IEnumerator Request(string php_file, string body)
    {
        string url = Global.IP + php_file;

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");
        headers.Add("User-Agent", "AirTycoon4");

        string encoded_data = TGlib.TGEncode.Encode(body);
        string data = "at4=" + encoded_data;

        WWW www = null;
        int index = 0;
        while(index < 5){
            float start_time = Time.time;
            bool failed = false;
            www = new WWW(url, System.Text.Encoding.UTF8.GetBytes(data), headers);

            while(!failed && !www.isDone){
                if (Time.time - start_time > www_timeout) {
                    if(www != null){
                        www.Dispose();
                        www = null;
                    }
                    failed = true;
                    break;
                }

                yield return null;
            }

            if( www == null || !string.IsNullOrEmpty(www.error)){
                failed = true;
            }

            if(failed){
                yield return new WaitForSeconds(0.1f);
            }
            else{
                break;
            }

            ++ index;
        }

        closeConnectingVC();
        
        if (www == null || !string.IsNullOrEmpty(www.error))
        {
            string wwwError;
            if( www == null )
                wwwError = "The request timed out";
            else
                wwwError = www.error;
            
            if (request_idx == REQUEST.CHECK_VERSION_0) {
                Global.IP = "http://203.0.113.10:8284/AT4/";
                
                www_timeout = 5.0f;
                request_idx = REQUEST.CHECK_VERSION_1;
                RequestToServer("version.php", string.Empty);
            } else if (request_idx == REQUEST.CHECK_VERSION_1) {
                Global.IP = "http://game-server.example:8284/AT4/";
                gl.MessageAdd = string.Format("[{0}]", wwwError);
                showMessageBox(2, 69);
            } else if (request_idx == REQUEST.SAVE_TRY_TO_BUY) {
                showMessageBox(3, 208);
                closeLocalConnectingVC();
            } else {
                gl.MessageAdd = string.Format("[{0}]", wwwError);
                showMessageBox(2, 69);
                closeLocalConnectingVC();
            }
        }
        else
        {
            string result = www.text;
            ResponseFromServer(result);
        }
    }
}
