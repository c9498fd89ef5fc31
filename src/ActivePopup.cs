/*
 * Hands an achievement's skin reward to the new-skin popup. Start records the local position and
 * hides the object. OpenAchievePopup proceeds only while this component is enabled and its object
 * is inactive, and only when the achievement maps to skin data that has a UI instance.
 */
using HyperCasual;
using HyperCasual.User;
using AchievementSystem = HyperCasual.User.AchievementSystem;
using BeltaRix.ui;
using UnityEngine;

public class ActivePopup : SingletonMonoBehaviour<ActivePopup> {
    [SerializeField] private Transform skinAnchor;

    private Vector3 defPos;

    // Start is called before the first frame update
    void Start() {
        defPos = transform.localPosition;
        gameObject.SetActive(false);
    }

    public void OpenAchievePopup(AchievementSystem.Achievement achievement) {
        if (!this.enabled) {
            return;
        }

        if (this.gameObject.activeInHierarchy) {
            return;
        }


        SkinUI.SkinUIData skinUiData = SkinUI.Instance.GetSkinFromAchievement(achievement);

        if (skinUiData == null || skinUiData.skinUiInstance == null) {
            return;
        }

        BeltaRix.ui.NewSkinPopup.Instance.OnGetNewSKin(skinUiData);
    }
}
