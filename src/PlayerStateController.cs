/*
 * Binds the local player to the game states and to haptics. The body stays kinematic outside play,
 * its physics is enabled at countdown, and its fixed update runs only during the game state.
 * Player events map to vibration strengths, and ChangeSkin swaps the visual model that the
 * game-start handler uses.
 */
using UnityEngine;
using UniRx;
using HyperCasual.Vibration;
using BeltaRix.i18n;

[RequireComponent(typeof(BallHolderController))]
public class PlayerStateController : HyperCasual.SingletonMonoBehaviour<PlayerStateController>
{
    BallHolderController player;
    Model skinModel;

    void Awake()
    {
        Debug.Log("PlayerStateController_Awake==========");
        player = GetComponent<BallHolderController>();
        // The body is kinematic until countdown, so physics forces do not move the player before a
        // match.
        player.GetComponent<Rigidbody>().isKinematic = true;

        StateManager.Matching.OnStart
            .Subscribe(_ => {
                player.Rank = ScoreManager.Instance.Rank;
                // An unnamed player gets the translated pattern with a number from 1 to 999, since
                // the upper bound of the int Random.Range is exclusive.
                if (string.IsNullOrEmpty(player.PlayerName)) {
                    player.PlayerName = string.Format(Lang.Instance.translate("玩家 {0}"), Random.Range(1, 1000));
                }
            });

        StateManager.CountDown.OnStart
            .Subscribe(_ => {
                transform.SetParent(GameRuleController.Instance.transform);
                player.GetComponent<Rigidbody>().isKinematic = false;
                player.initAttitude();

                player.SetSnowBall();
            });

        StateManager.Game.OnStart
            .Subscribe(_ => {
                // ChangeSkin must have been called before the game state starts, or skinModel is
                // null here.
                skinModel.CastOffTrail(Vector3.zero);
                skinModel.ReactiveTrail();
            });

        StateManager.Game.OnFixedUpdate
            .Subscribe(_ => {
                player._FixedUpdate();
            });

        StateManager.Result.OnEnd
            .Subscribe(_ => {
                player.LifeCount = 0;
            });

        StateManager.Back.OnEnd
          .Subscribe(_ => {
              player.initAttitude();
              player.GetComponent<Rigidbody>().isKinematic = true;
          });

        player.OnJumping += (Vector3 dir) =>
        {
            // Power above 3000 gives a heavy pulse, above 1500 a medium one, and anything else a
            // light one; for example, 2000 is medium.
            float power = dir.magnitude;
            if(power > 3000)
            {
                VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.ImpactHeavy);
            }
            else if (power > 1500)
            {
                VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.ImpactMedium);
            }
            else
            {
                VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.ImpactLight);
            }
        };
        player.OnHitSnowballToPlayer += () =>
        {
            VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.ImpactHeavy);
        };
        player.OnHitSnowballToSnowball += () =>
        {
            VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.ImpactLight);
        };
        player.OnDead += () =>
        {
            VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.NotificationFailure);
        };
    }

    public void ChangeSkin(Model newModel)
    {
        Debug.Log("PlayerStateController_ChangeSkin==========");
        // The previous model's game object is destroyed before the new model is registered with
        // the player.
        if (skinModel != null)
        {
            Destroy(skinModel.gameObject);
        }

        skinModel = newModel;
        skinModel.RegisterController(player);
    }
}
