/*
 * A trigger on a player's head that pushes two players apart when it touches another player's body
 * or head. The other player is found either directly on the body or through that head's player
 * field.
 */
using UnityEngine;

public class PlayerHead : MonoBehaviour
{
    //サイズ
    public int Size = 10;

    public BallHolderController player;

    // Start is called before the first frame update
    void Start()
    {

    }

    private void OnTriggerEnter(Collider other)
    {
        Debug.Log("abc");
        Debug.Log(other.gameObject.tag);
        if (other.gameObject.CompareTag("Player") || other.gameObject.CompareTag("PlayerHead"))
        {
            BallHolderController player = null;

            if (other.gameObject.CompareTag("Player")) {
                player = other.gameObject.GetComponent<BallHolderController>();
            }
            if (other.gameObject.CompareTag("PlayerHead"))
            {
                player = other.gameObject.GetComponent<PlayerHead>().player;
            }
            OnHitPlayer(player);
        }
    }

    private void OnHitPlayer(BallHolderController player)
    {
        Debug.Log("PlayerHead_OnHitPlayer==============");
        //発射位置から相手に向かって飛ばす
        Vector3 direction = (player.transform.position - ((this.player).transform.position + this.player.transform.forward * 0.5f)).normalized;
        direction = direction * 50;
        direction *= this.player.killCount + 1;
        // With killCount 1 the push is 11 × 50 × 2 = 1100 along that direction, and this player
        // gets the same push reversed.
        Vector3 rebound = 11.0f * direction;
        player.OnHitByPlayer(rebound, this.player);
        rebound *= -1;
        this.player.Hit(rebound);
    }
}
