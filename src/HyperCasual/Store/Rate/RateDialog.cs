/*
 * A star-rating dialog: each RateStar reports pointer events by its index, pressing and dragging
 * lights the stars up to the pointed one, and releasing sends the score to the RateManager
 * settings instance and destroys the dialog. Postponing takes the same route without a score. The
 * isAvailable flag is set by Show and cleared by Hide, and it gates every input handler, so events
 * that arrive before Show or after Hide do nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace HyperCasual.Store.Rate
{
    public class RateDialog : MonoBehaviour
    {

		[SerializeField] private Sprite activeSprite;
		[SerializeField] private Sprite inactiveSprite;

		[SerializeField] private Color activeColor = Color.white;
		[SerializeField] private Color inactiveColor = Color.black;

		[Space]
		[SerializeField] private CanvasScaler canvas;
		[SerializeField] private Button background;
		[SerializeField] private Text titleLabel;

        [SerializeField]
        private List<RateStar> stars;

        public int RateScore { get; private set; }

		protected bool isAvailable = false;
        private bool isSelecting = false;

        private const int MinRateScore = 1;
        private const int MaxRateScore = 5;

        private void SetRateScore(int rate, bool animate = true)
        {
            // Clamps to 1–5, then lights every star whose one-based position is at most the score.
            // For example, rate 3 activates stars 0–2 and deactivates 3 and 4, and rate 7 is
            // treated as 5.
            RateScore = Mathf.Clamp(rate, MinRateScore, MaxRateScore);

            for (int i = 0; i < stars.Count; i++)
            {
                RateStar star = stars[i];
                if (i+1 <= RateScore)
                {
                    star.Activate(activeSprite, activeColor, animate);
                }
                else
                {
                    star.Deactivate(inactiveSprite, inactiveColor);
                }
            }
        }

        private void Awake()
        {
            // The dialog opens with one star lit and with no pop animation.
            SetRateScore(MinRateScore, false);

			UpdateCanvasScaler();
			InputUtility.CreateEventSystem(-1);
        }

        public virtual void Show(string title)
		{
			isAvailable = true;
			gameObject.SetActive(true);
			titleLabel.text = title;
		}

		public virtual void Hide()
		{
			isAvailable = false;
			// Because the dialog is destroyed rather than deactivated, the manager instantiates a
			// fresh dialog the next time it shows one.
			Destroy(gameObject); // To omit raycast blocking
		}

		private void UpdateCanvasScaler()
		{
			// This reverts scaling match in Landscape as Portrait.
			if(Screen.width < Screen.height)
				canvas.referenceResolution = new Vector2(900, 1600);
			else
				canvas.referenceResolution = new Vector2(1600, 900);
		}

		public void PostponeToRate()
		{
			if(isAvailable)
			{
				SettingsObject<RateManager>.Instance.Postpone();
				Hide();
			}
		}
        
        public void OnPointerEnterAtStar(int index)
        {
            // Only acts while the pointer is held down, so dragging across stars changes the score
            // but hovering alone does not.
            if (isAvailable && isSelecting)
            {
                SetRateScore(index+1);
            }
        }

        public void OnPointerDownAtStar(int index)
        {
            if (isAvailable)
            {
                isSelecting = true;
                SetRateScore(index+1);
            }
        }

        public void OnPointerUpAtStar(int index)
        {
            if (isAvailable)
            {
                isSelecting = false;

                // Submits the score left by the last down or enter event, not the index of the
                // star where the pointer was released.
                SettingsObject<RateManager>.Instance.Rate(RateScore);
                Hide();
            }
        }

        public void OnPointerExitAtStar(int index)
        {
            
        }
    }
}
