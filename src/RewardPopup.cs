/*
 * Announces a single won reward with its sprite and a localized "you get" line. It relabels itself
 * when the language changes and destroys itself when the player taps the button.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardPopup : MonoBehaviour {

    public Text getItText;
    public Text congratulationText;

    public Text rewardName;
    public Image rewardImage;

    RewardEnum _reward;

    private void OnEnable() {
        LocalizationUpdateComponentText.OnChangeLanguage += SetLanguage;
    }
    private void OnDisable() {
        LocalizationUpdateComponentText.OnChangeLanguage -= SetLanguage;
    }

    public void InitRewardPopUp(RewardEnum reward) {
        _reward = reward;
        // Nothing is set up unless both the name text and the image are assigned. The special
        // reward hides its image and centres its name.
        if (rewardName && rewardImage) {
            rewardImage.sprite = BackgroundManager.Instance.GetRewardSprite(reward);
            if(reward == RewardEnum.SPECIAL) {
                rewardImage.gameObject.SetActive(false);
                rewardName.alignment = TextAnchor.MiddleCenter;
            }
            SetLanguage();
        }
    }

    void SetLanguage() {
        if (getItText) {
            getItText.text = LocalizationText.GetText("lbgetit");
        }
        if (congratulationText) {
            congratulationText.text = LocalizationText.GetText("lbcongratulation");
        }
        // The reward's enum name is shown in capitals, except for the special reward, whose name
        // is replaced with a localized gift text.
        rewardName.text = LocalizationText.GetText("lbyouget") + " " + _reward.ToString().ToUpper();
        if (_reward == RewardEnum.SPECIAL) {
            rewardName.text = LocalizationText.GetText("lbyouget") + " " + LocalizationText.GetText("lbspecialgift");
        }
    }

    public void OnTouchGetIt() {
        Destroy(this.gameObject);
    }
}
