/*
 * Each star forwards pointer down, enter, exit and up events as UnityEvents that carry its own
 * inspector-set index, which the dialog's per-star handlers receive. The dialog sets each star's
 * look through Activate and Deactivate. These swap the image sprite and color, and Activate plays
 * a short scale pop when a star turns on.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace HyperCasual.Store.Rate
{
    public class RateStar : MonoBehaviour,
        IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler , IPointerExitHandler
    {
        [Serializable]
        public class RateStarEvent : UnityEvent<int>
        { }

        [SerializeField]
        private RateStarEvent onPointerDown = new RateStarEvent();

        [SerializeField]
        private RateStarEvent onPointerEnter = new RateStarEvent();
        
        [SerializeField]
        private RateStarEvent onPointerExit = new RateStarEvent();
        
        [SerializeField]
        private RateStarEvent onPointerUp = new RateStarEvent();

        [SerializeField]
        private Image sprite;

        [SerializeField]
        private int index;

        private new Transform transform;

        bool isActive = false;

        private void Awake()
        {
            // Caches the component's transform in the hiding field so the animation callbacks can
            // reuse it.
            transform = base.transform;
        }

        public void Activate(Sprite sprite, Color color, bool animate = true)
        {
            SetSprite(sprite, color);

            // A star that is already lit, or a call with animation turned off, only updates the
            // look. This way, dragging over lit stars does not replay the pop.
            if (isActive || !animate)
            {
                isActive = true;
                return;
            }

            this.DoOnEveryUpdate(0.5f, (t) =>
                {
                    var t2 = t / 0.5f;
                    // The scale is 1 + 0.1·(1 − t2)², easing from about 1.1 at t2 = 0 down to 1 at
                    // t2 = 1. At t = 0.25, t2 is 0.5 and the scale is about 1.025.
                    transform.localScale = Vector3.one * (1f + 0.100000024f * (1f - t2) * (1f - t2));
                },
                () =>
                {
                    // Ends at exactly unit scale.
                    transform.localScale = Vector3.one;
                }
            );
            
            isActive = true;
        }

        public void Deactivate(Sprite sprite, Color color)
        {
            SetSprite(sprite, color);

            isActive = false;
        }

        private void SetSprite(Sprite sprite, Color color)
        {
            this.sprite.sprite = sprite;
            this.sprite.color = color;
        }

        #region Pointer Event

        public void OnPointerDown(PointerEventData eventData)
        {
            onPointerDown.Invoke(index);
       	}
		
		public void OnPointerEnter(PointerEventData eventData)
        {
            onPointerEnter.Invoke(index);
       	}
		
		public void OnPointerExit(PointerEventData eventData)
        {
            onPointerExit.Invoke(index);
       	}

        public void OnPointerUp(PointerEventData eventData)
        {
            onPointerUp.Invoke(index);
       	}

        #endregion
   }

   
}
