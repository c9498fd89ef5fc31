/*
 * Drives one row of a ranking display: the background for the player or an opponent, the place
 * text, the name, the rank icon and the experience text. Reset clears a row to the opponent look
 * with a transparent icon, and SetIcon makes the icon visible again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Order : MonoBehaviour
{
    [SerializeField]
    private Sprite BaseImageForPlayer;
    [SerializeField]
    private Sprite BaseImageForEnemy;
    [SerializeField]
    private Image Base;
    [SerializeField]
    private Text orderText;
    [SerializeField]
    private Image rankIcon;
    [SerializeField]
    private Text playerName;
    [SerializeField]
    private Text expText;

    public Vector3 StarPos
    {
        // The two local positions are added, so this gives the text's place in the row's parent
        // space only when the text is a direct child of an unscaled, unrotated row.
        get { return expText.transform.localPosition + transform.localPosition; }
    }

    public void Reset()
    {
        Debug.Log("Order_Reset==============");
        Base.sprite = BaseImageForEnemy;
        playerName.text = string.Empty;
        expText.text = string.Empty;
        rankIcon.color = new Color(0, 0, 0, 0);
    }

    public void SetIsPlayer()
    {
        Debug.Log("Order_SetIsPlayer==============");
        Base.sprite = BaseImageForPlayer;
        // Only the sprite changes, so after Reset the icon stays transparent until SetIcon sets
        // its color.
        rankIcon.sprite = RankIcons.Instance.GetImageFromIdx(ScoreManager.Instance.Rank);
    }

    public void SetOrder(int order, Color color)
    {
        Debug.Log("Order_SetOrder==============");
        // Orders of 4 and above are shown in white, whatever color is passed in.
        if (order >= 4)
        {
            color = Color.white;
        }
        orderText.text = ResultUI.NumToOrderText(order);
        orderText.color = color;
    }
    public void SetName(string name)
    {
        Debug.Log("Order_SetName==============");
        playerName.text = name;
    }

    public void SetIcon(int rank)
    {
        Debug.Log("Order_SetIcon==============");
        rankIcon.sprite = RankIcons.Instance.GetImageFromIdx(rank);
        rankIcon.color = Color.white;
    }

    public void SetExp(int exp)
    {
        Debug.Log("Order_SetExp==============");
        expText.text = exp.ToString();
    }
}
