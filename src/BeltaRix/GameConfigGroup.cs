/*
 * Picks one game config for a label: an exact userLabel match wins, otherwise a config is drawn at
 * random weighted by labelRatio, with the first config as the fallback; configs needs at least one
 * entry.
 */
using System;
using UnityEngine;


namespace BeltaRix
{
    [Serializable]
    public class GameConfigGroup
    {
        public GameConfig[] configs;

        public GameConfig GetConfigByLabel(string label)
        {
            //先根据标签定位到需要的Config
            for (int i = 0; i < configs.Length; i++)
            {
                GameConfig config = configs[i];
                if (config.userLabel.Equals(label))
                {
                    return config;
                }
            }
            
            //如果没找到，那么就根据权重决定到底命中哪个config
            int chooseValue = UnityEngine.Random.Range(0,100);
            // The draw is 0 to 99 and cumulative ratios decide: with ratios 30 and 70, a draw of
            // 45 passes 30 and lands below 100, returning the second config.
            int tmpValue = 0;
            for (int i = 0; i < configs.Length; i++)
            {
                GameConfig config = configs[i];
                tmpValue += config.labelRatio;
                if (chooseValue< tmpValue)
                {
                    return config;
                }
            }

            return configs[0];
        }
    }    
}
