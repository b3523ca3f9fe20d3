/*
 * Shows a form after the player wins rewards, lists those rewards in the current language, and
 * counts down to closing itself unless the player starts typing. InitPopUp must be called first:
 * it stores the rewards and score, hooks the name field, starts the countdown and fills the texts.
 * Submitting with a non-empty name and address sends a UserInformation to the database manager,
 * appends the rewards to a pipe-separated PlayerPrefs string and destroys the popup. Skipping only
 * refreshes the storage button and destroys the popup.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RewardInfomationPopup : MonoBehaviour {

    // CONST VALUE
    private const float WAIT_TO_HIDE = 20.0f;


    public InputField userNameInputField;
    public Text userName;
    public Text address;
    public Text phoneNumber;
    public Text rewardNameList;
    public Text congratulationInfomationText;
    public Text rewardInfomationNoteText;
    public Text rewardInfomationNote2Text;
    public Text rewardInfomationText;
    public Text nameText;
    public Text addressText;
    public Text phoneNumberText;
    public Text summitText;
    public Text skipText;
    public Text skipButtonText;

    /// <summary>
    /// Rewards to report; InitPopUp appends to this list rather than replacing it, so a second call
    /// adds to the earlier rewards.
    /// </summary>
    public List<RewardEnum> listItem = new List<RewardEnum>();
    /// <summary>
    /// Built by SetRewardText and reused as the reward string sent on submit.
    /// </summary>
    string rewardList;
    int score;

    Coroutine _autoHideCoroutine;
    int _currentAutoHideCountdown;

    /// <summary>
    /// Relabels the texts whenever the language changes while the popup is active; the handler is
    /// removed in OnDisable, so a disabled or destroyed popup gets no calls.
    /// </summary>
    private void OnEnable() {
        LocalizationUpdateComponentText.OnChangeLanguage += SetLanguage;
    }
    private void OnDisable() {
        LocalizationUpdateComponentText.OnChangeLanguage -= SetLanguage;
    }

    public void InitPopUp(List<RewardEnum> listItem, int score) {
        this.listItem.AddRange(listItem);
        this.score = score;
        if(userNameInputField != null) {
            userNameInputField.onValueChanged.AddListener(OnChangeInputField);
        }
        _autoHideCoroutine = StartCoroutine(AutoHideCoroutine());
        SetLanguage();
    }

    /// <summary>
    /// Builds the label followed by each reward name with a trailing comma, then drops the last
    /// comma: for A and B it gives the label then " A, B". With no rewards only the label remains.
    /// </summary>
    void SetRewardText() {
        rewardList = LocalizationText.GetText("lbyouget");
        listItem.ForEach(i => {
            rewardList = rewardList + " " + i.ToString() + ",";
        });
        if (listItem.Count > 0) {
            rewardList = rewardList.Remove(rewardList.Length - 1);
        }
        if (rewardNameList != null) {
            rewardNameList.text = rewardList;
        }
    }

    void SetLanguage() {
        SetRewardText();
        if (rewardInfomationText) {
            rewardInfomationText.text = LocalizationText.GetText("lbrewardinfomation");
        }
        if (nameText) {
            nameText.text = LocalizationText.GetText("lbname");
        }
        if (addressText) {
            addressText.text = LocalizationText.GetText("lbaddress");
        }
        if (phoneNumberText) {
            phoneNumberText.text = LocalizationText.GetText("lbphonenumber");
        }
        if (summitText) {
            summitText.text = LocalizationText.GetText("lbsummit");
        }
        if (skipText) {
            skipText.text = LocalizationText.GetText("lbskip");
        }
        if (rewardInfomationNoteText) {
            rewardInfomationNoteText.text = LocalizationText.GetText("lbrewardinfomationnote");
        }
        if (rewardInfomationNote2Text) {
            rewardInfomationNote2Text.text = LocalizationText.GetText("lbrewardinfomationnote2");
        }
        if (congratulationInfomationText) {
            congratulationInfomationText.text = LocalizationText.GetText("lbcongratulation");
        }
    }

    /// <summary>
    /// Ticks once a second: at counter 0 it shows 20 and at 20 it shows 0. The counter then reaches
    /// 21, one more second passes and the popup is destroyed, about 21 seconds in all.
    /// </summary>
    IEnumerator AutoHideCoroutine() {
        _currentAutoHideCountdown = 0;
        while (_currentAutoHideCountdown <= WAIT_TO_HIDE) {
            if (skipButtonText != null) {
                skipButtonText.text = LocalizationText.GetText("lbskip") + "(" + (WAIT_TO_HIDE - _currentAutoHideCountdown).ToString() + ")";
            }
            _currentAutoHideCountdown++;
            yield return new WaitForSeconds(1);
        }
        Hide();
    }

    /// <summary>
    /// Any edit to the name field stops the countdown for good and removes the number from the skip
    /// text, so the form stays open while it is being filled.
    /// </summary>
    void OnChangeInputField(string text) {
        StopCoroutine(_autoHideCoroutine);
        if (skipButtonText != null) {
            skipButtonText.text = LocalizationText.GetText("lbskip");
        }
    }

    /// <summary>
    /// Summit the form, send data to database and save.
    /// </summary>
    public void OnSummitTheForm() {
        // Checks short-circuit: when the name is empty the address is not checked, so its label
        // colour is left as it was. The phone number is never checked.
        if (!IsValidName() || !IsValidAddress()) {
            return;
        }

        var user = new UserInformation(userName.text, address.text, phoneNumber.text);
        user.SetRewardList(rewardList);
        user.SetScore(score);
        FireBaseDatabaseManager.Instance.SendUserInfomation(user);
        SaveTakenItem();
        GameMananger.Instance.CheckToAbleButtonOpenStorage();
        Hide();
    }
    /// <summary>
    /// Appends this popup's rewards to the saved string: saved "X|Y" with rewards A and B becomes
    /// "X|Y|A|B". When there are no new rewards, the added separator is dropped again, so "X" stays
    /// "X".
    /// </summary>
    void SaveTakenItem() {
        var savedData = PlayerPrefs.GetString("takenitemsavekey", string.Empty);
        if (!string.IsNullOrEmpty(savedData)) {
            savedData += "|";
        }

        // Convert List to string and save
        listItem.ForEach(i => {
            savedData = savedData + i.ToString() + "|";
        });
        if (savedData.Length > 0) {
            savedData = savedData.Remove(savedData.Length - 1);
        }
        PlayerPrefs.SetString("takenitemsavekey", savedData);
    }

    public void OnTouchSkipTheReward() {
        GameMananger.Instance.CheckToAbleButtonOpenStorage();
        Hide();
    }

    public void Hide() {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Returns false without changing any colour when the input Text is unassigned; otherwise turns
    /// the label red for empty input and black when it is filled. IsValidAddress follows the same
    /// rule.
    /// </summary>
    bool IsValidName() {
        if (userName == null) {
            return false;
        }
        if (string.IsNullOrEmpty(userName.text)) {
            nameText.color = Color.red;
            return false;
        } else {
            nameText.color = Color.black;
            return true;
        }
    }

    bool IsValidAddress() {
        if (address == null) {
            return false;
        }
        if (string.IsNullOrEmpty(address.text)) {
            addressText.color = Color.red;
            return false;
        } else {
            addressText.color = Color.black;
            return true;
        }
    }
}
