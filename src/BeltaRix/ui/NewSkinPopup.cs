/*
 * Shows newly unlocked skins one at a time from a queue. OnGetNewSKin enqueues a skin.
 * CheckNeedShow opens the popup and displays the head of the queue, or runs only the rating check
 * when the queue is empty. ClickUse applies the head skin, then shows the next one or hides the
 * popup. The displayed skin is only peeked, so it stays queued until ClickUse dequeues it.
 */
using System.Collections;
using System.Collections.Generic;
using HyperCasual;
using HyperCasual.User;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace BeltaRix.ui
{
    public class NewSkinPopup : SingletonMonoBehaviour<NewSkinPopup>
    {
        [SerializeField] Transform modelContainer;
        [SerializeField] Text UnlockDescription;
        private Coroutine modelAnimation;

        private Queue<SkinUI.SkinUIData> newSkins = new Queue<SkinUI.SkinUIData>();

        void Start()
        {
            gameObject.SetActive(false);
            StateManager.Title.OnStart.DelayFrame(1).Subscribe(_ =>
            {
              
            });
        }


        /// <summary>
        /// 有新皮肤，把皮肤插入队列
        /// </summary>
        public void OnGetNewSKin(SkinUI.SkinUIData skin)
        {
            newSkins.Enqueue(skin);
        }

        public void ClickUse()
        {
            // This needs a queued skin, because Dequeue throws on an empty queue.
            SkinUI.SkinUIData skin = newSkins.Dequeue();
            var model = Instantiate((skin.skin.Obj as SkinData).SkinPrefab);
            SkinManager.Instance.ChangeSkin(model);
            SkinManager.Instance.SelectSkin(skin.skin);
            
            if (newSkins.Count > 0)
            {
                ShowNextSkin();
            }
            else
            {
                RunHideAnimation();
            }
        }

        void ShowNextSkin()
        {
            // The model coroutine runs on TitleUI, so it must also be stopped there; stopping it
            // drops any unfinished previous change before the next one starts.
            if (modelAnimation != null)
            {
                TitleUI.Instance.StopCoroutine(modelAnimation);
            }

            var newSkin = newSkins.Peek();
            UnlockDescription.text = newSkin.achievement.Description;
            modelAnimation =
                TitleUI.Instance.StartCoroutine(SkinChangeAnimation(newSkin.skinUiInstance));
        }

        void CheckShowRate()
        {
            // The flag is cleared before prompting, so one raise of the flag yields at most one
            // check; setCommented is recorded only when showCommentPrompt returns true.
            if (ScoreManager.Instance.needCommentFlag)
            {
                ScoreManager.Instance.needCommentFlag = false;
                TalkingDataManager.Instance.trackEvent("showComment");
                if (ConfigManager.Instance.showCommentPrompt())
                {
                    ConfigManager.Instance.setCommented();
                }
            }
        }

        public void CheckNeedShow()
        {
            if (newSkins.Count > 0)
            {
                RunShowAnimation();
                ShowNextSkin();
            }
            else
            {
                CheckShowRate();
               
            }
        }

        private void RunShowAnimation()
        {
            gameObject.SetActive(true);
        }

        public void RunModelAnimation()
        {
        }

        private void RunHideAnimation()
        {
            CheckShowRate();
            gameObject.SetActive(false);
        }

        public void Close()
        {
            RunHideAnimation();
            // Clearing after hiding drops any pending skins without applying them.
            newSkins.Clear();
        }

        IEnumerator SkinChangeAnimation(Model model)
        {
            float scale = 120;
            // Only the first child is removed, and Destroy is deferred to the end of the frame, so
            // the old model coexists with the new one until then.
            if (modelContainer.childCount != 0)
            {
                Destroy(modelContainer.GetChild(0).gameObject);
            }

            // Because worldPositionStays is false, the scale, position and rotation below are
            // relative to the container; yield break means all of this happens on the coroutine's
            // first step.
            Component modelInstance = Instantiate(model, modelContainer, false);

            modelInstance.transform.localScale = new Vector3(scale, scale, scale);
            modelInstance.transform.localPosition = Vector3.zero;
            modelInstance.transform.localRotation = Quaternion.identity;
            yield break;
        }
    }
}
