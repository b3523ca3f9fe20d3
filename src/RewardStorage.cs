using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The reward box: lists the won rewards not yet taken and hands the picked ones to the claim form.
/// </summary>
public class RewardStorage : MonoBehaviour {

    public GameObject rewardItemPrefab;
    public Transform itemHolder;
    public GameObject rewardInformationPrefab;

    List<RewardItem> _items = new List<RewardItem>();

    /// <summary>
    /// One item per reward, each named after its reward.
    /// </summary>
    public void InitRewardStorage(List<RewardEnum> rewards) {
        foreach (RewardEnum reward in rewards) {
            GameObject itemObject = Instantiate(rewardItemPrefab, itemHolder);
            itemObject.name = reward.ToString();
            RewardItem item = itemObject.GetComponent<RewardItem>();
            item.InitItem(reward);
            _items.Add(item);
        }
    }

    /// <summary>
    /// Opens the claim form for the picked items beside the box and closes the box; with nothing
    /// picked it does nothing. The box knows no score, so the form sends 0.
    /// </summary>
    public void OnTouchTake() {
        List<RewardEnum> pickedRewards = _items.FindAll(i => i.IsPicked()).ConvertAll(i => i.reward);
        if (pickedRewards.Count == 0) {
            return;
        }

        GameObject popup = Instantiate(rewardInformationPrefab, transform.parent);
        popup.GetComponent<RewardInfomationPopup>().InitPopUp(pickedRewards, 0);
        OnTouchClose();
    }

    public void OnTouchClose() {
        Destroy(this.gameObject);
    }
}
