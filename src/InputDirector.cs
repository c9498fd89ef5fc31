/*
 * Turns this object to a fixed 135-degree yaw on the title screen, and during countdown and play
 * faces it along the swipe input's direction every frame.
 */
using UnityEngine;
using UniRx;

public class InputDirector : MonoBehaviour
{
    [SerializeField]
    private Transform target;
    [SerializeField]
    private SwipeController input;

    void Start()
    {
        Debug.Log("InputDirector_Start=============");
        //========== 改变视角 ==========
        //OnStart
        StateManager.Title.OnStart.Subscribe(_ =>
        {
            transform.rotation = Quaternion.Euler(0, 135, 0);
        });

        //OnUpdate
        StateManager.CountDown.OnUpdate.Merge(StateManager.Game.OnUpdate).Subscribe(_ =>
            transform.LookAt(transform.position + input.Direction)
        );
    }
}
