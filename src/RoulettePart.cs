/*
 * Lays out one wedge of a reward roulette from a RewardData entry, using its fractional
 * probability and the running total of earlier probabilities.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoulettePart : MonoBehaviour
{

    [SerializeField] Image Base;
    [SerializeField] private Text message;
    [SerializeField] private Image icon;
    [SerializeField] private Text subText;

    public void Set(RouletteUI.RewardData reward)
    {
        Debug.Log("RoulettePart_Set============");
        // Angles are in degrees, negative for clockwise. With accumulationProb 0.25 and
        // probability 0.25, start is -90, end is -180, and the text angle is -45, half the wedge's
        // width.
        var startDegree = -reward.accumulationProb * 360;
        var endDegree = -(reward.accumulationProb + reward.probability) * 360;
        var textDegree = (endDegree - startDegree) * 0.5f;

        // The fill amount equals the wedge's share, and the rotation turns the wedge past all
        // earlier wedges.
        Base.fillAmount = reward.probability;
        Base.transform.localRotation = Quaternion.Euler(0, 0, -reward.accumulationProb * 360);
        Base.color = reward.baseColor;
        icon.sprite = reward.icon;
        message.text = BeltaRix.i18n.Lang.Instance.translate(reward.text);
        subText.text = BeltaRix.i18n.Lang.Instance.translate(reward.subText);
        message.color = reward.textColor;
        subText.color = reward.textColor;
        icon.color = reward.textColor;
        message.transform.localRotation = Quaternion.Euler(0, 0, textDegree);
        subText.transform.localRotation = Quaternion.Euler(0, 0, textDegree);
        icon.transform.localRotation = Quaternion.Euler(0, 0, textDegree);
    }
}
