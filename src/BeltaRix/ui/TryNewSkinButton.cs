/*
 * Shows a periodic slide-in panel with a randomly chosen unlocked character skin model, and lets
 * the player try that skin after a rewarded ad. startAnimation stops any running loop, then starts
 * a coroutine that never ends on its own. Each cycle, when ads and config allow, it rebuilds the
 * model, tweens the panel in, holds it, and tweens it out. Otherwise it waits a second and checks
 * again. The coroutine writes currentSkin, and OnClick snapshots it into selectSkin before the ad,
 * so the callback tries the skin that was on screen when the player clicked.
 */
using DG.Tweening;
using HyperCasual;
using HyperCasual.Ads;
using HyperCasual.User;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace BeltaRix.ui
{
    public class TryNewSkinButton : MonoBehaviour
    {

        [SerializeField]
        private Transform modelHolder;
        [SerializeField]
        private Vector3 modelRotation;

        [SerializeField]
        private int modelScale = 40;

        [SerializeField]
        private Vector3 modelPosition;

        [SerializeField]
        private Vector2 hidePosition;

        [SerializeField]
        private Vector2 showPosition;

        /// <summary>
        /// Holds the tweens started by the coroutine so stopAnimation can kill them. The list is
        /// cleared on every stop, so it never holds tweens from more than one cycle.
        /// </summary>
        private List<Tweener> tweeners = new List<Tweener>();

        private RectTransform _rectTransform;

        /// <summary>
        /// The last skin the coroutine displayed. It is null until the first successful cycle, and
        /// OnClick does nothing while it is null. It is not cleared when the panel hides, so a
        /// later click still refers to the last skin shown.
        /// </summary>
        private Skin currentSkin;
        /// <summary>
        /// Copied from currentSkin at click time. Without this copy, the ad callback could run
        /// after the loop had already picked a new currentSkin.
        /// </summary>
        private Skin selectSkin;
        private Coroutine coroutine;

        void Start()
        {
            _rectTransform = GetComponent<RectTransform>();
            // The panel starts parked off-screen at hidePosition. It only moves in through the
            // coroutine's tween.
            _rectTransform.anchoredPosition = hidePosition;
        }

        /// <summary>
        /// Removes every child of modelHolder, so each cycle shows exactly one freshly instantiated
        /// model.
        /// </summary>
        private void RemoveModelInstance()
        {
            foreach (Transform t in modelHolder.transform)
            {
                Destroy(t.gameObject);
            }
        }

        public void OnClick()
        {
            GameConfig config = ConfigManager.Instance.GetConfig();
            // A missing config counts as enabled here. StartAnimateProcedure, by contrast, shows
            // nothing unless the config exists and homeTrySkinOn is set.
            bool show = config == null || config.homeTrySkinOn;
            if (currentSkin != null && show)
            {
                selectSkin = currentSkin;

                AdController.Instance.ShowRewardAd(delegate ()
                {
                    SkinManager.Instance.TrySkin(selectSkin);
                    TalkingDataManager.Instance.trackEvent("TrySkin_HomeUI",
                        new Dictionary<string, string>(){{"skinName", selectSkin.Name}});
                },
                () =>
                {

                }, "TryNewSkin_Home");
            }
        }
        public void stopAnimation()
        {
            if (coroutine != null)
            {
                StopCoroutine(coroutine);
            }
            foreach (var tweener in tweeners)
            {
                tweener.Kill();
            }
            // Snapping back to hidePosition means that stopping mid-tween still leaves the panel
            // fully hidden.
            _rectTransform.anchoredPosition = hidePosition;
            tweeners.Clear();
        }
        
        public void startAnimation()
        {
            // Stopping first means repeated calls never leave two loops tweening the same
            // RectTransform.
            stopAnimation();
            coroutine = StartCoroutine(StartAnimateProcedure());
        }

        private IEnumerator StartAnimateProcedure()
        {
            RemoveModelInstance();
            // A skin is shown when ad gating is off or a reward ad is ready, and also the config
            // exists with homeTrySkinOn set. In every other case the loop only waits 1 s.
            if ((!BeltaRix.config.AppConfig.Instance.showAdWhenAvailable ||
                 AdManager.Instance.canShowRewardAd()) && ConfigManager.Instance.GetConfig() != null 
                       && ConfigManager.Instance.GetConfig().homeTrySkinOn )
            {
                IEnumerable<Skin> skins = HyperCasual.User.SkinManager.Instance.GetUnlockedSkins("Character");
                // The integer Random.Range excludes its upper bound. With 3 unlocked skins it
                // yields 0, 1 or 2. The code relies on at least one unlocked skin, because
                // ElementAt throws on an empty sequence.
                Skin skin = skins.ElementAt(Random.Range(0, skins.Count()));
                Component model = Instantiate((skin.Obj as SkinData).SkinPrefab, modelHolder);
                model.gameObject.AddComponent<ModelViewer>();
                model.transform.localPosition = modelPosition;
                model.transform.localRotation = Quaternion.Euler(modelRotation);
                // The scale is uniform: with the default modelScale of 40, every axis becomes 40.
                model.transform.localScale = Vector3.one * modelScale;

                currentSkin = skin;


                _rectTransform.anchoredPosition = hidePosition;

                tweeners.Add(DOTween.To(() => _rectTransform.anchoredPosition, v => _rectTransform.anchoredPosition = v, showPosition, 0.3f));
                // The wait matches the 0.3 s slide-in tween, so the hold below starts once the
                // panel has arrived.
                yield return new WaitForSeconds(0.3f);

                yield return new WaitForSeconds(5);

                tweeners.Add(DOTween.To(() => _rectTransform.anchoredPosition, v => _rectTransform.anchoredPosition = v, hidePosition, 0.3f));
                // Waits 0.6 s, twice the length of the 0.3 s slide-out, before the next cycle
                // destroys the model.
                yield return new WaitForSeconds(0.6f);
            }
            else
            {
                yield return new WaitForSeconds(1);
            }

            // The next cycle runs as a new coroutine whose handle replaces this one, so the loop
            // repeats without nesting until stopAnimation calls StopCoroutine on the handle.
            coroutine = StartCoroutine(StartAnimateProcedure());
        }
    }
}
