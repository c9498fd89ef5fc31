/*
 * Downloads the remote game configuration at startup, retrying every five seconds until a request
 * succeeds. It then picks the config matching the stored user label. Awake registers the instance
 * and spawns a GamePlugin object. Start starts ads (if the config enables them) and notifications
 * only after the config arrives. Each getter has its own fallback for when no config is loaded
 * yet.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using DAP;
using HyperCasual.Ads;
using BeltaRix;
using BeltaRix.config;
using BeltaRix.notification;
using UnityEngine;


public class ConfigManager : MonoBehaviour
{
    static ConfigManager instance;
    private GameConfig config;

    [DllImport("__Internal", EntryPoint = "_showCommentPrompt")]
    private static extern void _showCommentPrompt();

    private GameConfigGroup _configGroup;
    private AppConfig appConfig;
    private bool configLoaded=false;
    
    public static ConfigManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new ConfigManager();
            }

            return instance;
        }
    }

    void Awake()
    {
        instance = this;
        
        GameObject go = new GameObject();
        go.name = "__gamePluginObject__";
        go.AddComponent<GamePlugin>();
    }

    // Start is called before the first frame update
    IEnumerator Start()
    {
        appConfig = AppConfig.Instance;
        // loadConfig sets configLoaded. After a failure the loop waits five seconds and fetches
        // again, so ads and notifications stay uninitialized until a download succeeds.
        while (!configLoaded)
        {
            yield return loadConfig();

            if (configLoaded)
            {
                break;
            }

            yield return new WaitForSeconds(5);
        }

        Debug.Log("abc");
        if (isAdOn())
        {
            AdManager.Instance.InitAd();
        }
        
        NotificationManager.Instance.Init();
    }
    
    IEnumerator loadConfig()
    {
        // The URL template gets the app version as {0} and the current Unix time in milliseconds
        // as {1}, which makes every request URL distinct.
        string configURL = string.Format(appConfig.configURL, Application.version,
            System.DateTimeOffset.Now.ToUnixTimeMilliseconds());
        using var www = new WWW(configURL);
        Debug.Log("config url:"+configURL);
        
        yield return www;

        // A transport error leaves configLoaded false and exits so Start retries. Any response
        // without an error counts as loaded even before its JSON is parsed.
        if (!string.IsNullOrEmpty(www.error))
        {
            configLoaded = false;
            yield break;
        }
        else
        {
            configLoaded = true;
        }

        Debug.Log(www.text);
        _configGroup = JsonUtility.FromJson<GameConfigGroup>(www.text);

        string userLabel = GetUserLabel();
        Debug.Log("UserLabel:" + userLabel);

        // The group resolves the stored label to a config. The label that config carries is
        // written back to PlayerPrefs, so later runs start from it.
        config = _configGroup.GetConfigByLabel(userLabel);
        userLabel = config.userLabel;
        PlayerPrefs.SetString("userLabel", userLabel);

        Debug.Log("UserLabel:" + userLabel);
        
        if (config.debugOn)
        {
            DebugUI.Instance.ShowDebug();
            DebugUI.Instance.UpdatePlayerLabel();
        }

        HyperCasual.SingletonMonoBehaviour<TitleUI>.Instance.UpdateTournamentButton();
        TalkingDataManager.Instance.UpdateUserLabel();
            
        yield return 0;
    }


    public static string GetUserLabel()
    {
        return PlayerPrefs.GetString("userLabel");
    }

    public GameConfig GetConfig()
    {
        return config;
    }

    public int GetAiRuleType()
    {
        if (config == null) return 1;
        return config.aiRule;
    }

    public bool isAdOn()
    {
        if (config == null) return false;
        return config.adOn;
    }

    public bool needShowComment()
    {
        // Before the config loads the prompt is allowed. Afterwards it also needs the config flag
        // and no commented=1 stored by setCommented.
        if (config == null) return true;
        return config.showComment&&PlayerPrefs.GetInt("commented",0)==0;
    }

    public void setCommented()
    {
        PlayerPrefs.SetInt("commented",1);
    }

    public int getCommentOrder()
    {
        if (config == null) return 1;
        return config.commentOrder;
    }

    public bool showCommentPrompt()
    {
        AppRater.SetFirstShowTime(0);
        AppRater.ShowRatingDialog();
        return true;
    }
    
    public bool canShowInterstitial()
    {
        if (config == null) return true;
        // Integer Random.Range excludes the upper bound, giving 1 to 100. A rate of 30 passes on
        // 30 of 100 rolls, 100 always passes and 0 never does.
        return Random.Range(1, 101) <= config.interstitialRate;
    }
}
