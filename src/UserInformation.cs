/*
 * Holds the name, address and phone number entered on the reward form. The reward string and score
 * are set afterwards through the setters.
 */
using UnityEngine;

/// <summary>
/// Save the user name address and phone number
/// </summary>
public class UserInformation {
    public string name = "";
    public string address = "";
    public string phoneNumber = "";
    public string rewardList;
    public int score;
    /// <summary>
    /// The phone number defaults to an empty string when omitted.
    /// </summary>
    public UserInformation(string name, string address, string phoneNumber = "") {
        this.name = name;
        this.address = address;
        this.phoneNumber = phoneNumber;
    }

    public void SetRewardList(string reward) {
        rewardList = reward;
    }

    public void SetScore(int score) {
        this.score = score;
    }
}
