/*
 * Shows the settings panel only while the SettingUI state is active and returns to the title state
 * from the back button. It binds the vibration toggle and quality tabs to SettingManager's
 * reactive properties, which store any change.
 */
using HyperCasual;
using UnityEngine;
using UniRx;
using UnityEngine.UI;
using HyperCasual.Storages;

public class SettingUI : MonoBehaviour 
{
    [SerializeField]
    Button BackButton;
    
    [SerializeField]
    EffectButtonToggle VibrationButton;

    [SerializeField]
    ButtonTabController QualityTab;

    void Start()
    {
        Debug.Log("SettingUI_Start================");
        // Hidden until the SettingUI state opens it.
        gameObject.SetActive(false);

        StateManager.SettingUI.OnStart.Subscribe(_ =>
        {
            gameObject.SetActive(true);
        });

        StateManager.SettingUI.OnEnd.Subscribe(_ =>{
            gameObject.SetActive(false);
        });

        BackButton.onClick.AddListener(()=>{
             StateManager.Instance.ShiftTo(StateManager.Title);
        });
        
        VibrationButton.Init(SettingManager.Instance.RPEnableVibration);
        QualityTab.Init(SettingManager.Instance.RPRenderQuality);
    }
}
