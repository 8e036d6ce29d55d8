/*
 * Links the game to an Android consent plugin. Init gets the current activity and the plugin's
 * singleton and passes the activity to it. Recv_ConsentStatus takes the plugin's answer, saves it
 * in Document.Instance.UserData and asks for the form when needed. Show_ConsentForm needs both
 * Java handles that Init sets, so Init must run first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public enum ConsentStatus
{
    UNKNOWN,
    NON_PERSONALIZED,
    PERSONALIZED,
    PURCHASED,
    ERROR,
    None
}

public class AdmobConsent : MonoBehaviour
{
	public static AdmobConsent Instance = null;
	
	public ConsentStatus ConsentStatus = ConsentStatus.None;
	public bool IsEEA;

    private AndroidJavaObject activityContext;
    private AndroidJavaClass javaClass;
    private AndroidJavaObject javaClassInstance;

    bool isSavedConsent = false;
    private void Awake()
    {
        // A second instance only logs an error and still replaces Instance, so the one that woke
        // last is the one used.
        if (Instance != null)
        {
            Debug.LogError(name + " duplicate");
        }
        Instance = this;
    }


    public void Init()
    {
        Debug.Log("Unity Consent Init");
        if (Document.Instance.UserData.ConsentStatus != ConsentStatus.None)
        {
            isSavedConsent = true;
        }

        using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            activityContext = playerClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

        using (javaClass = new AndroidJavaClass("com.quadatro.consent.PluginAdmobConsent"))
        {

            if (javaClass != null)
            {
                Debug.Log("get javaclass pluginadmobconsent");
                javaClassInstance = javaClass.CallStatic<AndroidJavaObject>("Instance");

                javaClassInstance.Call("setContext", activityContext, string.Empty);
                Debug.Log("get javaclass pluginadmobconsent");
            }
            else
            {
                Debug.Log("javaClass is null");
            }
        }
    }

    public void Recv_ConsentStatus(string strStatus)
    {
        Debug.Log("Recv_ConsentStatus : " + strStatus);

        // Expects "STATUS,EEA", for example "UNKNOWN,true". The first part must be a ConsentStatus
        // name or Enum.Parse throws, and the second must be a bool or bool.Parse throws.
        string[] arrStatus = strStatus.Split(',');
        
        Debug.Log("Recv_ConsentStatus : " + arrStatus[0] +" / EEA : "+ arrStatus[1]);
        
        ConsentStatus = (ConsentStatus)System.Enum.Parse(typeof(ConsentStatus), arrStatus[0]);
        IsEEA = bool.Parse(arrStatus[1]);
        
        // ERROR is not saved, so a stored status survives a failed lookup.
        if(ConsentStatus != ConsentStatus.ERROR)
        {
            Document.Instance.UserData.ConsentStatus = ConsentStatus;
            Document.Instance.Save();
        }
        
        // Only an unknown status inside the EEA brings up the form; "UNKNOWN,false" is saved and
        // nothing is shown.
        if (ConsentStatus == ConsentStatus.UNKNOWN && IsEEA == true)
        {
            Show_ConsentForm();
        }
    }

    public void Show_ConsentForm()
    {
        Debug.Log("Unity : Show_ConsentForm()");
        // The plugin call is posted to the activity's UI thread through runOnUiThread.
        activityContext.Call("runOnUiThread", new AndroidJavaRunnable(() =>
        {
            Debug.Log("Unity : Load_ConsentForm()");
            javaClassInstance.Call("Load_ConsentForm");
        }));
    }
}
