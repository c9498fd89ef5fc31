/*
 * Analytics entry point exposed as a singleton through Instance. Awake calls a method on Unity's
 * current Android activity and then publishes the instance. Start reports an EnterGame event,
 * pushes the user label and swaps two English UI strings for Chinese ones. OnDestroy tells
 * TalkingDataPlugin that the session stopped.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using BeltaRix;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TalkingDataManager : MonoBehaviour
{
    public static TalkingDataManager Instance { get; set; }

    private AndroidJavaClass firebasePlugin;
    private AndroidJavaClass facebookPlugin;

    [DllImport("__Internal")]
    private static extern void _firebaseTrackEvent(string eventID, string parameters);
    
    void Awake()
    {
        Debug.Log("TalkingDataManager_Awake===========");
        AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity");
        currentActivity.Call("GameADprestrain",1);
        // Instance is assigned in Awake, so a Start in the loaded scene can use it, because Start
        // runs after all Awake calls; if the Android call throws, Instance stays unset.
        Instance = this;
    }
    
    void Start()
    {
        Debug.Log("TalkingDataManager_Start===========");
        trackEvent("EnterGame");
        UpdateUserLabel();
        //替换标题和创角界面的按钮默认文本
        Button[] buttonList=FindObjectsOfType<Button>();
        // Button names are only logged; no button text is changed here.
        foreach (var item in buttonList)
        {
            Debug.Log(item.name + "----=========---------======");
        }
        // FindObjectsOfType returns only active objects, so a Text that is inactive at this moment
        // keeps its English text; the matches are exact whole-string comparisons.
        Text[] textList=FindObjectsOfType<Text>();
        foreach (var item in textList)
        {
            Debug.Log(item.name + "===============9999999999999================="+item.text);
            if (item.text=="Go!")
            {
                item.text="开始！";
            }
            if (item.text=="Ready?")
            {
                item.text="准备好了吗？";
            }
        }
    }
    
    //更新UserLabel
    public void UpdateUserLabel()
    {
        Debug.Log("TalkingDataManager_UpdateUserLabel===========");
        string userlabel = ConfigManager.GetUserLabel();
        // A null or empty label from ConfigManager sends nothing.
        if (!String.IsNullOrEmpty(userlabel))
        {
            if (firebasePlugin!=null)
            {
                firebasePlugin.CallStatic("setUserProperty",userlabel,"UserABTag");
            }       
        }
    }

    void initPlugins()
    {
        Debug.Log("TalkingDataManager_initPlugins===========");
    }

    void Update()
    {
        
    }

    void OnDestroy(){
        TalkingDataPlugin.SessionStoped();
        Debug.Log("onDestroy");
    }

    //-----------------deal-with-event-----------------//
    
    public void trackEvent(string eventName,Dictionary<string, string> parameters=null)
    {
        Debug.Log("TalkingDataManager_trackEvent============");
        Dictionary<string,object> dictionary=new Dictionary<string, object>();
        if (parameters != null)
        {
            Utils.DictionaryToJson(parameters);
            foreach (var item in parameters)
            {
                if (item.Value==null)
                {
                    dictionary[item.Key] = "";
                }
                else
                {
                    dictionary[item.Key] = item.Value;
                }
            }
        }
        Debug.Log("+++++++++++++++++++++trackEvent:"+eventName);
    }
}
