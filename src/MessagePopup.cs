/*
 * Singleton banner that drops a message in from 200 units above its resting spot, holds it, then
 * slides back up and hides.
 */
using DG.Tweening;
using HyperCasual;
using HyperCasual.Ads;
using UnityEngine;
using UnityEngine.UI;
using BeltaRix.i18n;

public class MessagePopup : SingletonMonoBehaviour<MessagePopup>
{
    private Vector3 defPos;
    public Text showText; 
    private void Start()
    {
        Debug.Log("MessagePopup_Start============");
        defPos = transform.localPosition;
        gameObject.SetActive(false);
    }

    public void ShowMessage(string message)
    {
        Debug.Log("MessagePopup_ShowMessage============");
        if (!enabled)
        {
            return;
        }

        // A call while a message is still showing is ignored rather than queued or replaced.
        if (gameObject.activeInHierarchy)
        {
            return;
        }

        showText.text = message;
        gameObject.SetActive(true);
        int h = 200;
        transform.localPosition = defPos + Vector3.up * h;
        transform.DOLocalMoveY(defPos.y, 0.6f).SetEase(Ease.OutBack);
        // Both tweens are created together. The 3.5 s delay on the exit means the banner rests
        // about 2.9 s after the 0.6 s entry.
        transform.DOLocalMoveY(defPos.y + h, 0.6f).SetEase(Ease.InBack)
            .SetDelay(3.5f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
    }
}
