/*
 * Shows a consent dialog, stores the user's answer in PlayerPrefs under ConsentValue (0
 * unanswered, 1 declined, 2 accepted), then initializes ConsoliAds and AdmobMediationManager with
 * consent false or true. Start first picks the policy links for the running app's identifier. It
 * then fills the dialog with policy text fetched from the web, or with the built-in text when
 * offline or when the fetch fails, and only then enables the buttons. A stored acceptance skips
 * the dialog and initializes at once, and the Accept and Decline buttons save the answer before
 * initializing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Consent : MonoBehaviour {

    string appPackage;
    string privacyLink;
    public GameObject AcceptButton;
    public GameObject DeclineButton;
    public GameObject PrivacyPolicyButton;
    public Text mText;
    string PolicyText = "This app tracks how you play this game for example you fail, complete a certain level. How much time you spend on it etc. This is done to improve gaming experience for you and provide a more enjoyable game to you. This app also uses an advertisement technology to show you relevant and personalized ads.\n\nFor above purposes this app process some of your information like app usage data, your device specifications and identifiers, ad engagement and location. No sensitive information is processed and shared with any one.\n\nThis information is shared with our advertisement partners to tailor your advertisement experience. Your consent is required to collect all above information otherwise you may not want to play this game.For more information, you can always visit our privacy policy.\n\nBy accepting this you will help us improve this game for you.\nThanks";
    string privacyTextLink;
    /// <summary>
    /// Static, so an unanswered dialog is filled only on the first Start in a process;
    /// OnApplicationQuit sets it back to true.
    /// </summary>
    static bool firstRunOnly = true;


    private void Start () {
        configureConsent();

        // With a stored decline the dialog is filled again on every Start, and ads wait for a
        // button press.
        if (firstRunOnly || getConsentValue() == 1)//If Consent is Declined Show Consent form again
        {
            firstRunOnly = false;
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                mText.text = PolicyText;
                enableAllButtons();
            }
            else
            {
                getTextFromWeb();
            }
        }
        // Only a stored acceptance initializes ads without user input.
        if (getConsentValue() == 2) {
            gameObject.SetActive(false);
            InitEveryThingAfterConsent(getConsentValue());
        }
    }

    private void setContentValue(int status) {
        PlayerPrefs.SetInt("ConsentValue", status);
        log("Consent Set to Status.");
    }

    private int getConsentValue() {
        log("Consent Value is "+ PlayerPrefs.GetInt("ConsentValue", 0));
        // 0 means no answer has been stored yet.
        return PlayerPrefs.GetInt("ConsentValue", 0);
    }

    /// <summary>
    /// Values other than 1 and 2 initialize nothing and only log.
    /// </summary>
    private void InitEveryThingAfterConsent(int ConsentValue) {
        if (ConsentValue == 1) {
            ConsoliAds.Instance.initialize(false);
            AdmobMediationManager.Instance.initilaizeAds(false);
            log("Status is False");
        }else if(ConsentValue == 2) {
            ConsoliAds.Instance.initialize(true);
            AdmobMediationManager.Instance.initilaizeAds(true);
            log("Status is True");
        }
        log("Init with Value: " + ConsentValue);      
    }

    public void ConsentAccepted() {
        // Saved first so that the next Start reads the new answer; both ad systems get consent
        // true.
        setContentValue(2);
        //hide the consent form
        gameObject.SetActive(false);
        //Init Everything
        InitEveryThingAfterConsent(2);
        log("Consent Accepted.");
    }

    public void ConsentDeclined() {
        // Storing 1 makes the dialog reappear on the next Start; both ad systems are initialized
        // with consent false.
        setContentValue(1);
        //hide the consent form
        gameObject.SetActive(false);
        //Init Everything
        InitEveryThingAfterConsent(1);
        log("Consent Declined.");
    }

    public void PrivacyPolicy() {
        // Opens the full policy page chosen by configureConsent.
        Application.OpenURL(privacyLink);
       
    }

    public void getTextFromWeb() {
            StartCoroutine(GetTextFromWWW());   
    }

    public void OnApplicationQuit() {
        firstRunOnly = true;
        log("Consent Destroyed.");
    }

    void configureConsent() {              


        appPackage = Application.identifier;
        // Matches by substring of Application.identifier in branch order, so the first branch
        // whose text appears anywhere in the identifier wins.
        if(appPackage.Contains("com.pelderix") || appPackage.Contains("com.selrobex") || appPackage.Contains("com.sniper.deer")) {
            privacyLink = "https://publisher-one.example/privacy";
            privacyTextLink = "https://www.publisher-one.example/inapp-privacy.txt";
        }else if (appPackage.Contains("com.elritro"))
        {
            privacyLink = "https://publisher-two.example/privacy/";
            privacyTextLink = "https://www.publisher-two.example/inapp-privacy.txt";
        }else if (appPackage.Contains("com.ids"))
        {
            privacyLink = "https://publisher-three.example/privacy/";
            privacyTextLink = "https://www.publisher-three.example/inapp-privacy.txt";
        }else if (appPackage.Contains("com.tls") || appPackage.Contains("com.melrovik")) {
            privacyLink = "https://publisher-four.example/privacy/";
            privacyTextLink = "https://www.publisher-four.example/inapp-privacy.txt";
        }else if (appPackage.Contains("com.bag") || appPackage.Contains("com.galsatec")) {
            privacyLink = "https://publisher-five.example/privacy-policy.html";
            privacyTextLink = "https://www.publisher-five.example/inapp-privacy.txt";
        }else if(appPackage.Contains("com.vg") || appPackage.Contains("com.lannezo") || appPackage.Contains("com.vital")) {
            privacyLink = "https://publisher-six.example/privacy-policy/";
            privacyTextLink = "https://www.publisher-six.example/inapp-privacy.txt";
        }else if (appPackage.Contains("com.nag")) {
            privacyLink = "https://publisher-seven.example/privacy-policy/";
            privacyTextLink = "https://www.publisher-seven.example/inapp-privacy.txt";
        }else if(appPackage.Contains("com.ixvorio")) {
            privacyLink = "https://publisher-eight.example/privacy/";
            privacyTextLink = "https://www.publisher-eight.example/inapp-privacy.txt";
        }else if(appPackage.Contains("com.play.io")) {
            privacyLink = "https://publisher-nine.example/privacy-policy/";
            privacyTextLink = "https://www.publisher-nine.example/inapp-privacy.txt";
        }else if(appPackage.Contains("com.obdatec")) {
            privacyLink = "https://publisher-ten.example/privacy-policy";
            // These branches set no text link and instead replace the built-in PolicyText, which
            // is shown whenever the web text is not used.
            PolicyText = "Our highest priority is to protect user data & privacy \nWe always do efforts to deliver enjoyable gaming experience for our users.\nFor this purpose, this app uses technology to show relevant and personalised ads\nWe use app usage data, your device specifications, ad engagement and location to give you relevant advertisements.\nYour consent is required to collect all above information.";
        }else if(appPackage.Contains("com.norvelia")) {
            privacyLink = "https://publisher-eleven.example/home";
            PolicyText = "Our highest priority is to protect user data & privacy \nWe always do efforts to deliver enjoyable gaming experience for our users.\nFor this purpose, this app uses technology to show relevant and personalised ads\nWe use app usage data, your device specifications, ad engagement and location to give you relevant advertisements.\nYour consent is required to collect all above information.";
        }else if(appPackage.Contains("com.lanlevex")) {
            privacyLink = "https://publisher-twelve.example/home";
            PolicyText = "Our highest priority is to protect user data & privacy \nWe always do efforts to deliver enjoyable gaming experience for our users.\nFor this purpose, this app uses technology to show relevant and personalised ads\nWe use app usage data, your device specifications, ad engagement and location to give you relevant advertisements.\nYour consent is required to collect all above information.";
        }
        // With no match, the exception ends Start here, so the dialog gets no text or buttons and
        // no ad system is initialized.
        if (privacyLink == null) {
            throw new System.Exception("Privacy Policy or Publisher ID is NULL. No Ads will be Served. Please Fix.");
        }
        log("Privacy Policy Link: " + privacyLink);
            
    }

    IEnumerator GetTextFromWWW() {
        WWW www = new WWW(privacyTextLink);
        yield return www;           
        // On a failed download the built-in text is shown instead.
        if( www.error != null )
        {
            Debug.Log("There was");
            mText.text = PolicyText;
            enableAllButtons();
        }
        else

        {
            // A response containing HTML-like words is treated as a web page and ignored in favor
            // of the built-in text; any other response replaces PolicyText.
            if( www.text.Contains( "head" ) || www.text.Contains( "div" ) || www.text.Contains( "element" ) || www.text.Contains( "script" ) )
            { 
                mText.text = PolicyText;
            }
            else
            {
                
                 PolicyText = www.text;
                mText.text = PolicyText;
            }
            // Buttons are enabled in every branch, but only after some text is in place.
            enableAllButtons();
        }
       
        www.Dispose();
    }

    /// <summary>
    /// Called only after the text is set, so the user cannot answer an empty dialog.
    /// </summary>
    public void enableAllButtons() {
        AcceptButton.SetActive(true);
        DeclineButton.SetActive(true);
        PrivacyPolicyButton.SetActive(true);
    }

    public void log(string msg) {
        Debug.Log("ConsentLog:" + msg);
    }

    
}
