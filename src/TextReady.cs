/*
 * Runs a ready countdown on its own Text component with a DOTween sequence, then starts the game
 * through the assigned GameMananger.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class TextReady : MonoBehaviour {
    public GameMananger _gameManager;
    Text _textComponent;

    // Start is called before the first frame update
    void Start() {
        _textComponent = GetComponent<Text>();
        // Timeline: after 1.5 s the text shows 3, then 2 and 1 a second apart. One second later,
        // 4.5 s from the start, this object is hidden and GameStart is called.
        var readySeq = DOTween.Sequence();
        readySeq.AppendInterval(1.5f);
        readySeq.AppendCallback(() => {
            _textComponent.text = "3";
        });
        readySeq.AppendInterval(1f);
        readySeq.AppendCallback(() => {
            _textComponent.text = "2";
        });
        readySeq.AppendInterval(1f);
        readySeq.AppendCallback(() => {
            _textComponent.text = "1";
        });
        readySeq.AppendInterval(1f);
        readySeq.AppendCallback(() => {
            this.gameObject.SetActive(false);
            _gameManager.GameStart();
        });
    }

    // Update is called once per frame
    void Update() {

    }
}
