using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Lazily created singleton that lives across scene loads and hands out background and pipe sprites
/// from shuffled index lists, so each sprite comes up once before any repeats.
/// </summary>
public class BackgroundManager : MonoBehaviour {

	#region singleton

	private static BackgroundManager _instance = null;

	public static BackgroundManager Instance {

		get {
			if (_instance == null) {
				GameObject gameObject = new GameObject();
				gameObject.name = typeof(BackgroundManager).ToString();
				_instance = gameObject.AddComponent<BackgroundManager>();
				_instance.Initialize();

				DontDestroyOnLoad(gameObject);
			}
			return _instance;
		}
	}

	#endregion singleton

	#region properties

	/// <summary>
	/// Searched for anew on every access; with no SpritesHolder in the scene this is null and every
	/// getter below throws.
	/// </summary>
	public SpritesHolder SpritesHolder {
		get {
			return GameObject.FindObjectOfType<SpritesHolder> ();
		}
	}
	#endregion

	#region variables

	private List<int> _remainBackgroundList;
	private List<int> _remainPipeList;

	private int _pipeIndex;
	private int _pipeMaxCount = 10;
	private int _pipeCount = 10;
	#endregion


	#region public functions


	#endregion

	#region private functions

	private void Initialize()
	{
		_remainBackgroundList = new List<int> ();
		_remainPipeList = new List<int> ();

		ResetRemainBackgroundList ();
		ResetRemainPipeList ();
	}

	private void ResetRemainBackgroundList()
	{
		// reset the remain background sprite random int
		_remainBackgroundList.Clear ();
		for (int i = 0; i < SpritesHolder.backgrounds.Length; i++) {
			_remainBackgroundList.Add (i);
		}

		// random this list
		for (int i = 0; i < _remainBackgroundList.Count; i++) {
			// random the index
			int randomIndex = Random.Range(0, _remainBackgroundList.Count);

			// hold the current value
			int value = _remainBackgroundList[i];

			// replace the value at the index
			_remainBackgroundList[i] = _remainBackgroundList[randomIndex];

			// assign the value at the index
			_remainBackgroundList[randomIndex] = value;
		}
	}

	/// <summary>
	/// Draws from the end of the shuffled list; once it is empty the list is refilled and the call
	/// repeats once, so with three backgrounds each one appears once in every three calls.
	/// </summary>
	public Sprite GetBackgroundSprite()
	{
		Sprite backgroundSprite = null;
		if (SpritesHolder.backgrounds.Length == 0) {
			return null;
		}

		// try to get the sprite
		if (_remainBackgroundList.Count > 0) {
			// get the random index from the last element in the list
			int randomIndex = _remainBackgroundList [_remainBackgroundList.Count - 1];

			// get the sprite 
			backgroundSprite = SpritesHolder.backgrounds [randomIndex];

			// remove this index after get the sprite
			_remainBackgroundList.RemoveAt (_remainBackgroundList.Count - 1);

			return backgroundSprite;
		} 

		// if we cannot get the sprite, reset the random list
		ResetRemainBackgroundList ();

		// if we still not able to get the sprite, something is wrong, return null
		if (_remainBackgroundList.Count == 0) {
			return null;
		}

		// fallback the get sprite method
		return GetBackgroundSprite ();
	}

	private void ResetRemainPipeList()
	{
		// reset the remain pipe sprite random int
		_remainPipeList.Clear ();
		for (int i = 0; i < SpritesHolder.comdoms.Length; i++) {
			_remainPipeList.Add (i);
		}

		// random this list
		for (int i = 0; i < _remainPipeList.Count; i++) {
			// random the index
			int randomIndex = Random.Range(0, _remainPipeList.Count);

			// hold the current value
			int value = _remainPipeList[i];

			// replace the value at the index
			_remainPipeList[i] = _remainPipeList[randomIndex];

			// assign the value at the index
			_remainPipeList[randomIndex] = value;
		}
	}

	/// <summary>
	/// Keeps the same pipe sprite for ten calls and then draws a new one, e.g. calls 1 to 10 share
	/// one sprite. _pipeCount starts at the maximum so the first call draws a fresh sprite.
	/// </summary>
	public Sprite GetNextPipeSprite()
	{
		if (_pipeCount >= _pipeMaxCount) {
			_pipeCount = 1;
			return GetPipeSprite ();
		}
		_pipeCount++;
		return SpritesHolder.comdoms [_pipeIndex];
	}

	public Sprite GetPipeSprite()
	{
		Sprite pipeSprite = null;
		if (SpritesHolder.comdoms.Length == 0) {
			return null;
		}

		// try to get the sprite
		if (_remainPipeList.Count > 0) {
			// get the random index from the last element in the list
			_pipeIndex = _remainPipeList [_remainPipeList.Count - 1];

			// get the sprite 
			pipeSprite = SpritesHolder.comdoms [_pipeIndex];

			// remove this index after get the sprite
			_remainPipeList.RemoveAt (_remainPipeList.Count - 1);

			return pipeSprite;
		} 

		// if we cannot get the sprite, reset the random list
		ResetRemainPipeList ();

		// if we still not able to get the sprite, something is wrong, return null
		if (_remainPipeList.Count == 0) {
			return null;
		}

		// fallback the get sprite method
		return GetPipeSprite ();
	}

	/// <summary>
	/// Reward values start at 1, so reward 1 maps to rewards[0]; a value of 0 or below would index
	/// out of range.
	/// </summary>
	public Sprite GetRewardSprite(RewardEnum reward)
	{
		if ((int)reward > this.SpritesHolder.rewards.Length) {
			return null;
		}

		return this.SpritesHolder.rewards [(int)reward - 1];
	}
	#endregion

}
