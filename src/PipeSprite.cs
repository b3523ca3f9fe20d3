using UnityEngine;

/// <summary>
/// One pipe of a pair; its flag marks whether passing it still scores.
/// </summary>
public class PipeSprite : MonoBehaviour {

    SpriteRenderer _renderer;

    public bool _shouldAddScore = false;

	// Use this for initialization
	void Start () {
        _renderer = GetComponent<SpriteRenderer>();

        setRandomSpriteFrame();

		_shouldAddScore = true;
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	// set sprite frame is random
	public void setRandomSpriteFrame()
	{
		// Before Start runs, the renderer is null and this does nothing.
		if (_renderer != null) {
			_renderer.sprite = BackgroundManager.Instance.GetNextPipeSprite ();	
		}
	}

	// flip sprite
	void setFlipY(bool value)
	{
		_renderer.flipY = value;
	}
}
