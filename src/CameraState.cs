/*
 * Switches the camera between fixed title and in-game poses and turns the follow rig on and off as
 * StateManager states start. During countdown the rig follows the player. On Result with
 * kill-camera mode on, it follows whoever last hit the player until that character dies.
 */
using System;
using DG.Tweening;
using HyperCasual;
using UniRx;
using UnityEngine;

public class CameraState : MonoBehaviour
{
    [SerializeField] private BallHolderController Player;
    [SerializeField] private Camera               camera;
    [SerializeField] private CameraRig            cameraRig;
    [SerializeField] private CameraSetting        InTitleSetting;
    [SerializeField] private CameraSetting        InGameSetting;
    [SerializeField] private CameraSetting        InTutorialSetting;

    /// <summary>
    /// -1 means no pose applied yet, 1 means the game pose and 2 means the title pose; it prevents
    /// re-applying the same pose.
    /// </summary>
    private int index = -1;

    private bool isKillCamMode
    {
        // True only when the kill-camera setting is on and the player's playerOrder is 2 or
        // higher.
        get { return SingletonMonoBehaviour<SettingManager>.Instance.EnableKillCameraResult && SingletonMonoBehaviour<ScoreManager>.Instance.playerOrder >= 2; }
    }

    void Awake()
    {
        ChangeTitleState();
    }
    
    // Start is called before the first frame update
    void Start()
    {
        cameraRig.enabled = false;
        StateManager.Title.OnStart.Subscribe(_ =>
        {
            cameraRig.enabled = false;
            ChangeTitleState();
        });
        
        StateManager.CountDown.OnStart.Subscribe(_ =>
        {
            cameraRig.enabled = true;
            cameraRig.ChangeTarget(Player.transform);
            ChangeGameState();
        });

        StateManager.Success.OnStart.Subscribe(_ =>
        {
            cameraRig.enabled = false;
        });

        StateManager.LosePlayer.OnStart.Subscribe(_ =>
        {
            cameraRig.enabled = false;
        });

        StateManager.Result.OnStart.Subscribe(_ =>
        {
            var blowPlayer = Player.lastBlowPlayer;
            if (isKillCamMode && blowPlayer != null)
            {
                // An attacker that has already died is not followed, so the camera stays where it
                // is.
                if (blowPlayer.isDead)
                {
                    return;
                }

                cameraRig.enabled = true;
                cameraRig.ChangeTarget(blowPlayer.transform);
                // Adds a handler on each Result where the attacker is alive; when that attacker
                // dies, the rig stops.
                blowPlayer.OnDead += () => cameraRig.enabled = false;
            }
        });
    }

    public void ChangeGameState()
    {
        if (index == 1) return;
        index = 1;
        ChangeState(InGameSetting);
    }

    public void ChangeTitleState()
    {
        if (index == 2) return;
        index = 2;

        cameraRig.enabled = false;
        ChangeState(InTitleSetting);
    }

    private void ChangeState(CameraSetting setting)
    {
        // Sets position, Euler rotation and field of view all at once from the serialized setting.
        camera.transform.position    = setting.position;
        camera.transform.rotation    = Quaternion.Euler(setting.rotation);
        camera.fieldOfView           = setting.FieldOfView;
    }

    [Serializable]
    class CameraSetting
    {
        public Vector3 position;
        public Vector3 rotation;
        public float FieldOfView;
    }
}
