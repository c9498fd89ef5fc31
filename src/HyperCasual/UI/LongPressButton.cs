/*
 * Fires onLongPress once after the pointer has been held down on this object for about one second.
 * OnPointerDown resets the timer, Update adds each frame's deltaTime while the pointer is held,
 * and OnPointerUp stops the timer if the press ends before the threshold.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;


namespace HyperCasual.UI
{
  /// <summary>
  /// 長押しボタン.
  /// </summary>
  [RequireComponent(typeof(Button))]
  public class LongPressButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
  {
    /// <summary>
    /// 長押しフラグ.
    /// </summary>
    private bool isPressed = false;

    /// <summary>
    /// 押下時の時間.
    /// </summary>
    private float pressedTime = 0;

    /// <summary>
    /// 毎フレーム更新を行います
    /// </summary>
    private void Update()
    {
      if (isPressed)
      {
        if (Time.time >= pressedTime)
        {
          pressedTime += Time.deltaTime;
          if (pressedTime >= 1f)
          {
            // Clearing the flag before invoking means the event fires only once per press; holding
            // longer does nothing more until the next pointer down.
            isPressed = false;
            if (onLongPress != null)
            {
              onLongPress.Invoke();
            }
          }
        }
      }
    }

    /// <summary>
    /// 長押し時のイベントです
    /// </summary>
    public UnityEvent onLongPress = new UnityEvent();

    /// <summary>
    /// 押下時の呼び出しされる.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerDown(PointerEventData eventData)
    {
      isPressed = true;
      pressedTime = 0;
    }

    /// <summary>
    /// 押し上げ時に呼び出される
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public void OnPointerUp(PointerEventData eventData)
    {
      isPressed = false;
    }



  }
}
