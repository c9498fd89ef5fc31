/*
 * Keeps a name label and rank icon over a character on screen, updated in the fixed updates of
 * CountDown, Game, LosePlayer and Result. SetPlayer supplies the character, name, color and icon.
 * Before it is called, or once the character dies, the label is parked far off screen.
 */
using HyperCasual;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class NameAnchor : MonoBehaviour
{
    public Camera Camera;
    [SerializeField] private Text text;
    [SerializeField] private Image rankIcon;
    [SerializeField] private Outline outline;
    
    private BallHolderController Player;
    private Transform Target;

    private void Start()
    {
        Debug.Log("NameAnchor_Start=========");
        StateManager.CountDown.OnFixedUpdate
            .Merge(StateManager.Game.OnFixedUpdate)
            .Merge(StateManager.LosePlayer.OnFixedUpdate)
            .Merge(StateManager.Result.OnFixedUpdate)
            .Subscribe(_ =>
            {
                if (Player == null || Player.isDead)
                {
                    transform.position = Vector3.one * -10000;
                    return;
                }
                Vector3 pos = transform.position;
                // The model's headAnchor is preferred so the label sits above the head. Otherwise
                // the root transform position is used.
                var targetModel = Target.GetComponentInChildren<Model>();
                var targetPosition = Target.position;

                if (targetModel != null && targetModel.headAnchor != null)
                {
                    targetPosition = targetModel.headAnchor.position;
                }
                
                pos = RectTransformUtility.WorldToScreenPoint(Camera, targetPosition);
                // The screen point is raised 40 pixels and assigned directly as the UI element's
                // position.
                pos.y += 40;
                transform.position = pos;
            });
    }

    public void SetPlayer(BallHolderController player)
    {
        Debug.Log("NameAnchor_SetPlayer=========");
        Player = player;
        Target = player.transform;
        text.text = Player.PlayerName;
        if (player.isPlayer)
        {
            // The player's own name gets the same highlight color as row 0 in MatchingUI.
            text.color = new Color(0, 222 / 255f, 1);
            
            outline.effectColor = Color.black ;
        }

        rankIcon.sprite = SingletonMonoBehaviour<RankIcons>.Instance.GetImageFromIdx(player.Rank);
    }
    
}
