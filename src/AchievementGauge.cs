/*
 * Shows one achievement's progress by setting the description and ratio labels and filling the
 * gauge image by ratio, which Unity clamps to the range 0 to 1.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchievementGauge: MonoBehaviour
{
    [SerializeField] private Image gauge;

    [SerializeField] private Text descriptionText;

    [SerializeField] private Text ratioText;

 

    public void UpdateStatus(string description,float ratio,string ratioText)
    {
        this.descriptionText.text = description;
        this.ratioText.text = ratioText;
        gauge.fillAmount = ratio;
    }
}
