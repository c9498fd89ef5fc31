/*
 * During the game state, releasing the primary mouse button makes the attached ball holder shoot.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(BallHolderController))]
public class ShootController : MonoBehaviour
{
    [SerializeField]
    BallHolderController player;

    private void Start()
    {
        Debug.Log("ShootController_Start===========");
        // The serialized reference is replaced by the component on this object, which
        // RequireComponent ensures exists.
        player = GetComponent<BallHolderController>();

        StateManager.Game.OnUpdate.Subscribe(_ =>
        {
            if (Input.GetMouseButtonUp(0))
            {
                player.Shoot(true);
            }
        });
    }
}
