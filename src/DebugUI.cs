/*
 * Debug panel, kept as a singleton, that holds the list of AI strategies and the selected
 * difficulty index. It can also wipe saved data and show or hide the debug buttons. The panel
 * itself is hidden at Start and shown by ShowDebug.
 */
using System.Collections.Generic;
using System.Net.Mime;
using BeltaRix.ai.strategy;
using BeltaRix.i18n;
using UnityEngine;
using UnityEngine.UI;


public class DebugUI : HyperCasual.SingletonMonoBehaviour<DebugUI>
{
    [SerializeField] private Button SnowballMotionButton;
    [SerializeField] private Text   SnowballMotionText;
    [SerializeField] private Button StageShrinkModeButton;

    [SerializeField] private Text StageShrinkText;

    [SerializeField] private Button OpenRouletteButton;
    [SerializeField] private Text   ClearDataText;

    [SerializeField] private Text   aiDifficultyText;
    [SerializeField] private Button ShowDebugButton;
    [SerializeField] private Transform DebugButtonGroups;

    public List<AiStrategy> strategies = new List<AiStrategy>();

    private int aiDifficulty = 0;
    public int AiDifficulty => aiDifficulty;
    
    // Start is called before the first frame update
    void Start()
    {
        this.gameObject.SetActive(false);
        UpdatePlayerLabel();
    }

    void Awake()
    {
        base.Awake();
        // Awake runs before Start, so the strategy list and difficulty label are ready before
        // anything hides the panel.
        initAiStrategies();
    }

    private void initAiStrategies()
    {
        strategies.Add(new AiStrategy(20,10, 5,3, 0.03f,0.05f));
        strategies.Add(new AiStrategy(40,20,10,3, 0.06f,0.08f));
        strategies.Add(new AiStrategy(80,30,15,3, 0.09f,0.11f));
        strategies.Add(new AiStrategy(60,40,20,3, 0.12f,0.14f));
        strategies.Add(new AiStrategy(100,50,25,3, 0.15f,0.17f));
        // Selection starts at the last entry, index 4 with five strategies.
        aiDifficulty = strategies.Count - 1;
        UpdateAiDifficulty();
    }

    public void ShowDebug()
    {
        this.gameObject.SetActive(true);
    }

    public void UpdatePlayerLabel()
    {
        string userLabel = ConfigManager.GetUserLabel();
        ClearDataText.text = $"clear data({userLabel})";
    }

    public void clearData()
    {

        // Removes all PlayerPrefs keys and every entry in the default ObjectStorage.
        PlayerPrefs.DeleteAll();
        HyperCasual.Storages.ObjectStorage.Default.RemoveAll();
        Debug.Log("clear success!");
    }

    public void CloseDebugButtonGroup()
    {
        DebugButtonGroups.gameObject.SetActive(false);
        ShowDebugButton.gameObject.SetActive(true);
    }
     
    public void ShowDebugButtonGroup()
    {
        DebugButtonGroups.gameObject.SetActive(true);
        ShowDebugButton.gameObject.SetActive(false);
    }

    public void ChangeAIDifficulty()
    {
        aiDifficulty++;
        UpdateAiDifficulty();
    }

    private void UpdateAiDifficulty()
    {
        // Wraps the index: at 4, ChangeAIDifficulty makes it 5, and 5 % 5 is 0. With an empty list
        // this would divide by zero.
        aiDifficulty %= strategies.Count;
        aiDifficultyText.text = $"AI难度({aiDifficulty})";
    }

    public AiStrategy GetStrategy()
    {
        // Returns the strategy at the selected index; the modulo above keeps it in range.
        return strategies[aiDifficulty];
    }
}
