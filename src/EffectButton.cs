/*
 * Extends the UI Button with press feedback: pressing enlarges it to 110% scale, sets the
 * interacting flag and plays a button sound through the shared audio manager, while releasing or
 * moving the pointer off restores unit scale and clears the flag. SetColor tints the cap and
 * derives a darker, bluer base colour from it.
 */
using UnityEngine;
using UnityEngine.UI;

public class EffectButton : Button
{
    public bool interacting = false;

    [SerializeField] protected Image Base;
    [SerializeField] protected Image Cap;
    [SerializeField] float Depth = 50;

    Vector3 CapDefaultPos;
    Vector3 CapDownedPos;

    protected override void Start()
    {
        base.Start();

        // Vector3 の Depth を調整
        CapDefaultPos = new Vector3(0, Depth, 0);
        CapDownedPos = new Vector3(0, 10, 0);
    }

    // ボタンが押されたとき
    public override void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerDown(eventData);

        // InteractionをTrue
        this.transform.localScale = Vector3.one * 1.1f;
        this.interacting = true;

        GameAudioManager.Instance.playButtonAudio();
    }

    // ボタンが離されたとき
    public override void OnPointerUp(UnityEngine.EventSystems.PointerEventData eventData)
    {
        //OnPointerUp（Interactableだとキャンセルされる）
        base.OnPointerUp(eventData);

        //ボタンを戻す
        this.transform.localScale = Vector3.one;

        this.interacting = false;

    }

    // ボタンの外でボタンを離したとき
    public override void OnPointerExit(UnityEngine.EventSystems.PointerEventData eventData)
    {
        base.OnPointerExit(eventData);
        // Exit resets the same state as release, so dragging off the button while holding also
        // drops the enlarged scale.
        this.transform.localScale = Vector3.one;
        this.interacting = false;

    }

    public void SetColor(Color color)
    {
        //ボタンのカラーを設定
        Cap.color = color;
        // For white (1,1,1,1) the base becomes (0.8,0.8,0.93,0.93); alpha shifts too, because both
        // terms carry an alpha component.
        Base.color = color - Color.white * 0.2f + Color.blue * 0.13f; //キャップから暗い色を出して少し青くして影のように見せている
    }
}
