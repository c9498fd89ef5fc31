/*
 * Serializable settings record read from JSON. Keys missing from the data keep the initializer
 * values shown here.
 */
using System;
using BeltaRix.config;

[Serializable]
public class GameConfig
{
    public bool adOn=false;

    /// <summary>
    /// Returned by ConfigManager.GetAiRuleType, which also falls back to 1 before any config loads.
    /// </summary>
    public int aiRule = 1;

    public bool showComment = true;

    public int commentOrder = 1;

    /// <summary>
    /// Percentage from 0 to 100 that ConfigManager.canShowInterstitial compares against a random
    /// roll. 100 lets every request through.
    /// </summary>
    public int interstitialRate = 100;

    public AdConfig[] adConfigs;

    public bool notificationOn = true;

    public bool homeTrySkinOn = false;
    public bool skinTrySkinOn = false;

    public bool aiAvoidBreakpart = false;

    public float minAttackAngle = 0.95f;
    public int revivalGameCountCondition = 0;

    public bool tournamentOn = false;

    public bool debugOn = false;
        /// <summary>
        /// 标签，用于标示正常用户，提审用户和渠道等
        /// </summary>
        public string userLabel = "_Default";

        /// <summary>
        /// _Default _TestFlight占比多少
        /// </summary>
        public int labelRatio = 100;

        /// <summary>
        /// 插屏式广告触发条件， true 表示任何时候都可以触发, false 表示任何时候都不会触发，还有其他条件也可能在服务器上自定义
        /// </summary>
        public string interstitialCondition = "true";


        public string toutiaoAppLogID = "YOUR_TOUTIAO_APP_LOG_ID";

        public string channel = "toutiao_base";


        public int tutorialsGameCount = 1;

}
