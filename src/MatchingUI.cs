/*
 * Runs the matching screen shown before a round. Start pre-builds one hidden row per PlayerNum,
 * then subscribes to the Matching state. On entry it logs a start event and either shows the
 * screen or skips straight to CountDown. Two frames later it fills rows with the player and active
 * enemies, reveals them one by one, then shifts to CountDown itself. joinedIndex ties AddEnemy
 * calls to rows in order and is reset on each entry.
 */
using System.Collections;
using System.Collections.Generic;
using HyperCasual;
using HyperCasual.User;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MatchingUI : MonoBehaviour
{
    private List<Transform> matchingPlayerUIs = new List<Transform>();
    private List<Text> joinedPlayerNames = new List<Text>();
    private List<Transform> matchingPlayerRows = new List<Transform>();

    [SerializeField] private BallHolderController Player;
    [SerializeField] private Transform matchingPlayersBase;
    [SerializeField] private Transform matchingPlayerObj;
    [SerializeField] private Transform joinedPlayerNameBase;
    [SerializeField] private Text joinedPlayerNameText;
    [SerializeField] private Transform matchingPlayerRow;

    int joinedIndex = 0;

    private void Start()
    {
        Debug.Log("MatchingUI_Start================");
        Text[] objects = Object.FindObjectsOfType<Text>();
        foreach (var o in objects)
        {
            Debug.Log(o.gameObject.name + "++++====" + o.text+ "****(2)(2)(2)****");
        }
        // Start keeps running after the object is hidden. The UniRx subscriptions below fire on
        // state events, not on Update.
        gameObject.SetActive(false);
        InitUI(SingletonMonoBehaviour<GameRuleController>.Instance.PlayerNum);
        StateManager.Matching.OnStart.Subscribe(_ =>
        {
            var type = "GameStart";
            // Tournament rounds prefix the event name, as in Tournament_GameStart, and the skin
            // name, or Unknown, is attached.
            if (SingletonMonoBehaviour<GameRuleController>.Instance.isTournament)
            {
                type = "Tournament_" + type;
            }

            var currentSkin = SingletonMonoBehaviour<SkinManager>.Instance.currentSkin;
            string skinName = currentSkin == null ? "Unknown" : currentSkin.Name;
            TalkingDataManager.Instance.trackEvent(type, new Dictionary<string, string>{{ "skinName", skinName}});
            // With the screen disabled the state moves on at once, and the delayed handler below
            // also returns early.
            if (!SingletonMonoBehaviour<SettingManager>.Instance.EnableMatchingUI)
            {
                SingletonMonoBehaviour<StateManager>.Instance.ShiftTo(StateManager.CountDown);
                gameObject.SetActive(false);
                return;
            }

            joinedIndex = 0;
            gameObject.SetActive(true);
        });
        // The player and ActiveEnemies are read two frames after the state starts, not at entry.
        StateManager.Matching.OnStart
            .DelayFrame(2)
            .Subscribe(_ =>
            {
                if (!SingletonMonoBehaviour<SettingManager>.Instance.EnableMatchingUI)
                {
                    return;
                }

                // The player takes row 0 and enemies follow in ActiveEnemies order, each using the
                // next prebuilt row.
                AddEnemy(Player, true);
                foreach (var enemy in SingletonMonoBehaviour<GameRuleController>.Instance.ActiveEnemies)
                {
                    AddEnemy(enemy);
                }

                StartCoroutine(StartMatchingAnimation());
            });
        StateManager.Matching.OnEnd.Subscribe(_ =>
        {
            gameObject.SetActive(false);
        });
    }

    private void InitUI(int enemyNum)
    {
        Debug.Log("MatchingUI_InitUI================");
        // Rows go under joinedPlayerNameBase and start hidden. Only the first Text in each row is
        // kept as its name label.
        for (int i = 0; i < enemyNum; i++)
        {
            
            var matchingPlayerRow = Instantiate(this.matchingPlayerRow, joinedPlayerNameBase);
            matchingPlayerRow.gameObject.SetActive(false);
            matchingPlayerRow.localScale = Vector3.one;

            var joinedPlayerName = matchingPlayerRow.GetComponentInChildren<Text>();
            joinedPlayerNames.Add(joinedPlayerName); 
            matchingPlayerRows.Add(matchingPlayerRow);
        }
    }

    private void AddEnemy(BallHolderController enemy, bool isPlayer = false)
    {
       Debug.Log("MatchingUI_AddEnemy================");
       Transform matchingPlayerRow = matchingPlayerRows[joinedIndex];
       var matchingPlayerUI = matchingPlayerRow.Find("Model");
       Image image = matchingPlayerRow.GetComponentInChildren<Image>();
       image.sprite = SingletonMonoBehaviour<RankIcons>.Instance.GetImageFromIdx(enemy.Rank);
      
        // The character object itself moves under the row's Model child. Its local values are kept
        // and then set explicitly below.
        enemy.transform.SetParent(matchingPlayerUI, false);
        
        // Each later row lifts the model by 3, e.g. row 2 sits at y = -34.
        float pos_y = -40 + joinedIndex * 3;
        enemy.transform.localPosition = new Vector3(0f, pos_y, -50f);
        enemy.transform.localRotation = isPlayer
            ? Quaternion.Euler(10, 150, -5)
            : Quaternion.Euler(10, -150, 5);
        enemy.transform.localScale = Vector3.one * 40;
        enemy.gameObject.SetActive(true);
       
     
        matchingPlayerRow.gameObject.SetActive(false);
        joinedPlayerNames[joinedIndex].text = string.Format(BeltaRix.i18n.Lang.Instance.translate("{0} 加入游戏"), enemy.PlayerName);
        if (joinedIndex == 0)
        {
            // Row 0 belongs to the player, so its name gets the highlight color NameAnchor also
            // uses for the player.
            joinedPlayerNames[joinedIndex].color = new Color(0, 222 / 255f, 1);
        }
        joinedIndex++;
    }

    private IEnumerator StartMatchingAnimation()
    {
        Debug.Log("MatchingUI_StartMatchingAnimation================");
        yield return new WaitForEndOfFrame();
        matchingPlayerRows[0].gameObject.SetActive(true);
        for (int i = 1; i < matchingPlayerRows.Count; i++)
        {
            // Squaring a uniform value skews delays toward short ones: 0.5 becomes 0.25, a 0.36 s
            // wait. Delays range from 0.01 to 1.41 s.
            float rand = Random.value;
            rand *= rand;
            yield return new WaitForSeconds(rand * 1.4f + 0.01f);
            matchingPlayerRows[i].gameObject.SetActive(true);
        }

        // After the last row a fixed 1.3 s pause comes before the shift to CountDown.
        yield return new WaitForSeconds(1.3f);
        StateManager.Instance.ShiftTo(StateManager.CountDown);
    }
}
