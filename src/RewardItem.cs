/*
 * A selectable reward entry: InitItem stores the reward, shows its sprite and name and clears the
 * toggle, and IsPicked reports the toggle state.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardItem : MonoBehaviour {

    public Image rewardImage;
    public Text rewardText;
    public Toggle rewardToggle;
    public RewardEnum reward;

    public void InitItem(RewardEnum reward) {
        this.reward = reward;
        if (rewardImage != null) {
            rewardImage.sprite = BackgroundManager.Instance.GetRewardSprite(reward);
        }
        if (rewardText != null) {
            rewardText.text = reward.ToString();
        }
        if (rewardToggle != null) {
            rewardToggle.isOn = false;
        }
    }

    /// <summary>
    /// Treated as not picked when no toggle is assigned.
    /// </summary>
    public bool IsPicked() {
        if (rewardToggle == null) {
            return false;
        }
        return rewardToggle.isOn;
    }
}
