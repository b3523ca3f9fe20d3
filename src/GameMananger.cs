/*
 * Runs the side-scrolling pipe game. Start seeds ten pipe pairs and a background. After GameStart,
 * Update recycles backgrounds and pipes that fall behind the player, handles taps, checks vertical
 * bounds and scores each pair the player passes. A running pipe counter feeds LevelControl, which
 * retunes spawn spacing and gap sizes at fixed counts. gameOver turns the score into reward levels
 * kept in PlayerPrefs, opens reward popups and enables the storage button.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using DG.Tweening;

public class GameMananger : MonoBehaviour {
	#region constants
	/// <summary>
	/// PlayerPrefs key for the highest reward level granted so far, 0 to 4 as given by
	/// GetRewardLevelByScore.
	/// </summary>
	private const string REWARD_LEVEL_KEY = "reward_level_key";
	#endregion

	#region singleton

	private static GameMananger _instance = null;

	/// <summary>
	/// Assigned only in Start, so it reads null before this component's Start has run; nothing is
	/// created lazily here.
	/// </summary>
	public static GameMananger Instance {

		get {
			return _instance;
		}
	}

	#endregion singleton

	#region public variables
	public Text _lblScore;
	public bool IsGameStart = false;
	public GameObject _dndingObj;
	#endregion

	#region variables

	[SerializeField]
	private List<GameObject> _listBackground;

	[SerializeField]
	private float _backgroundDistance = 10;

	/// <summary>
	/// Parallel to _listPipeTop: index i in both lists is the bottom and top of the same pair,
	/// added together in spawnPipe and read together in Update.
	/// </summary>
	private List<PipeSprite> _listPipe;

	private List<PipeSprite> _listPipeTop;

	public GameObject _pipesParent;

	/// <summary>
	/// The spawn tuning fields below are overwritten by InitFirstLevel in Start, so inspector
	/// values never reach the first spawn.
	/// </summary>
	public float maxTopPipe = 5;
	public float minTopPipe = 1.365f;

	public float distanceRandomMin = 7.3f;
	public float distanceRandomMax = 8.3f;

	public float maxDistaneRandom = 6;
	public float minDistanceRandom = 3;

	public bool isTwoPipeFaceToFace = false;

	public int _currentNumberOfPipe = 0;

	private int _gameScore = 0;

	public Player _player;

	public Transform rewardHolder;
	public Transform rewardInformationHolder;
	public GameObject rewardPrefab;
	public GameObject rewardInformationPrefab;
	public GameObject rewardStoragePrefabs;

	public Button openStorageButton;
	public float backgroundFixedDistance = 10.0f;

	private bool _isUsingEN;
	/// <summary>
	/// Flipped after each single-pipe spawn, so outside face-to-face mode pairs alternate between
	/// showing only the top and only the bottom pipe.
	/// </summary>
	private bool _isShowTopPipe;
	public bool isSavedGottenReward = true;
	private Tweener increaseScoreTween;

	#endregion variables
	// Use this for initialization
	void Start () {
		_instance = this;

		// Clearing every PlayerPrefs key also wipes the saved language and the reward and
		// taken-item progress.
		if (!isSavedGottenReward) {
			PlayerPrefs.DeleteAll();
		}

		IsGameStart = false;

		_gameScore = 0;
	
		_listPipe = new List<PipeSprite> ();
		_listPipeTop = new List<PipeSprite> ();
		SetBackgroundSprite ();

		// init the first level value
		InitFirstLevel();

		// spawnPipe raises _currentNumberOfPipe, so the level changes at counts 5 and 10 already
		// take effect during this initial batch.
		for (int i = 0;  i < 10; i++) {
			spawnPipe ();
		}

		InitLanguage ();
	}

	private void InitLanguage(){
		string language = PlayerPrefs.GetString ("languagekey", "EN");
		LocalizationText.SetLanguage (language);

		this._isUsingEN = language.Equals ("EN");
	}

	public void GameStart()
	{
		IsGameStart = true;

		_player.onGameStart ();
	}

	/// <summary>
	/// Fetches one sprite and applies it to every background object.
	/// </summary>
	void SetBackgroundSprite()
	{
		Sprite backgroundSprite = BackgroundManager.Instance.GetBackgroundSprite ();

		foreach (GameObject backgroundObject in _listBackground) {
			backgroundObject.GetComponent<SpriteRenderer> ().sprite = backgroundSprite;
		}
	}

	void InitFirstLevel()
	{
		Debug.Log ("Call init first level");
		maxTopPipe = 4.5f;
		minTopPipe = 3.5f;

		distanceRandomMin = 5.8f;
		distanceRandomMax = 6.1f;

		maxDistaneRandom = 4.5f;
		minDistanceRandom = 3;
		isTwoPipeFaceToFace = false;
		_currentNumberOfPipe = 0;
	}

	/// <summary>
	/// Cases fire only on an exact count, and each setting holds until a later case changes it. For
	/// example, from the 15th pair on, both pipes show and the vertical gap is 7.7 to 8.6 until the
	/// 25th pair narrows it.
	/// </summary>
	void LevelControl()
	{
		switch (_currentNumberOfPipe) {
		case 5:
			//decrease the distance between two pipes
			Debug.Log ("increase level : " + _currentNumberOfPipe);
			maxDistaneRandom = 3.3f;
			minDistanceRandom = 2.5f;
			break;
		case 10:
			//decrease the distance between two pipes
			Debug.Log ("increase level : " + _currentNumberOfPipe);
			maxDistaneRandom = 2.5f;
			minDistanceRandom = 2.1f;
			break;
		case 15:
			//two pipe top, bottom
			Debug.Log ("increase level : " + _currentNumberOfPipe);
			maxTopPipe = 4.5f;
			minTopPipe = 1.365f;

			distanceRandomMin = 7.7f;
			distanceRandomMax = 8.6f;

			maxDistaneRandom = 4;
			minDistanceRandom = 3;
			isTwoPipeFaceToFace = true;
			break;
		case 25:
			//narrow the gap between top and bottom pipe
			Debug.Log ("increase level : " + _currentNumberOfPipe);

			distanceRandomMin = 7.5f;
			distanceRandomMax = 7.8f;
			break;
		case 30:
			//decrease the traveling distance between two pipes 
			Debug.Log ("increase level : " + _currentNumberOfPipe);
			maxDistaneRandom = 3;
			minDistanceRandom = 2;
			break;
		default:
			// do nothing for other number
			break;
		}
	}
	/// <summary>
	/// Places the new pair ahead of the rightmost bottom pipe. For example, with maxX 10 and
	/// spacing 3 to 4.5, pipeX falls in 13 to 14.5; a topPipeY of 4 with a distance of 6 puts the
	/// bottom pipe at -2.
	/// </summary>
	void spawnPipe()
	{
		_currentNumberOfPipe++;
		// control the level
		LevelControl ();

		float maxX = getMaxXOfListPipe ();

		float pipeX = maxX + Random.Range (minDistanceRandom, maxDistaneRandom);

		float topPipeY = Random.Range(minTopPipe, maxTopPipe);

		float randomDistance = Random.Range (distanceRandomMin, distanceRandomMax);

		float botPipeY = topPipeY - randomDistance;

		// Both prefabs are loaded from Resources on every call, and each new pair is parented
		// under _pipesParent.
		PipeSprite pipeTop = Instantiate (Resources.Load<PipeSprite> ("Prefaps/PipeTop"));
		pipeTop.transform.parent = _pipesParent.transform;
		pipeTop.transform.position = new Vector3 (pipeX, topPipeY, 0);
		_listPipeTop.Add (pipeTop);

		PipeSprite pipe = Instantiate (Resources.Load<PipeSprite> ("Prefaps/PipeBottom"));
		pipe.transform.parent = _pipesParent.transform;
		pipe.transform.position = new Vector3 (pipeX, botPipeY, 0);
		_listPipe.Add (pipe);

		// active the game object
		if (!isTwoPipeFaceToFace) {
			pipeTop.gameObject.SetActive (_isShowTopPipe);
			pipe.gameObject.SetActive (!_isShowTopPipe);
			_isShowTopPipe = !_isShowTopPipe;
		}
	}

	/// <summary>
	/// Starts from 0, so an empty list, or one where every x is negative, yields 0. Only bottom
	/// pipes are scanned, since each top pipe shares its pair's x.
	/// </summary>
	float getMaxXOfListPipe()
	{
		float maxX = 0;

		foreach (var pipe in _listPipe) {
			maxX = Mathf.Max (maxX, pipe.transform.position.x);
		}

		return maxX;
	}

	float getMaxXOfListBackground()
	{
		float maxX = 0;

		foreach (var background in _listBackground) {
			maxX = Mathf.Max (maxX, background.transform.position.x);
		}

		return maxX;
	}

	// Update is called once per frame
	void Update () {
		// cancel everything when game is not begin
		if (!IsGameStart) {
			return;
		}

		updateBackGround ();
		handleInput ();

		// Leaving the vertical band (above 3.63, or at or below -3.63) ends the run before any
		// scoring or recycling in this frame.
		if (_player.transform.position.y > 3.63f || _player.transform.position.y <= -3.63f) {
			gameOver ();
			return;
		}

		for (int i = 0; i < _listPipe.Count; i++) {
			var pipe = _listPipe [i];
			var pipeTop = _listPipeTop [i];

			// test if player just pass this pair pipe
			if ((pipe.transform.position.x < _player.transform.position.x && pipe._shouldAddScore) ||
				(pipeTop.transform.position.x < _player.transform.position.x && pipeTop._shouldAddScore)) {
				// add score only one time
				pipe._shouldAddScore = false;
				// Clearing both flags keeps a pair from scoring twice, even when both pipes are
				// past the player.
				pipeTop._shouldAddScore = false;

				// add score each time player pass this pair pipes
				GainPoint ();
			}

			// test if we need to be reuse this pipe
			if (_player.transform.position.x - pipe.transform.position.x > 5) {
				// A pair more than 5 units behind the player is moved ahead instead of destroyed.
				// The counter keeps climbing, so LevelControl still reaches its later thresholds
				// through recycled pipes.
				_currentNumberOfPipe++;
				LevelControl ();

				pipe._shouldAddScore = true;
				pipeTop._shouldAddScore = true;

				// random the sprite
				pipe.setRandomSpriteFrame ();
				pipeTop.setRandomSpriteFrame ();

				// pup this pipe ahead
				float maxX = getMaxXOfListPipe ();

				float pipeX = maxX + Random.Range (minDistanceRandom, maxDistaneRandom);

				float topPipeY = Random.Range (minTopPipe, maxTopPipe);

				float randomDistance = Random.Range (distanceRandomMin, distanceRandomMax);

				float botPipeY = topPipeY - randomDistance;

				pipe.transform.position = new Vector3 (pipeX, botPipeY, pipe.transform.position.z);
				pipeTop.transform.position = new Vector3(pipeX, topPipeY, pipeTop.transform.position.z);

				// active the game object
				pipe.gameObject.SetActive(true);
				pipeTop.gameObject.SetActive(true);
				if (!isTwoPipeFaceToFace) {
					pipeTop.gameObject.SetActive (_isShowTopPipe);
					pipe.gameObject.SetActive (!_isShowTopPipe);
					_isShowTopPipe = !_isShowTopPipe;
				}
			}
		}
	}

	// add score for player
	private void GainPoint () {
		SoundManager.PlaySFX("sfx_point");
		// Stops any running count-up without completing it. The new tween starts from the real
		// score, so the label can jump forward if taps come quickly.
		increaseScoreTween.Kill(false);
		// Animates the label from the old score to the new one over one second, while _gameScore
		// is updated at once.
		increaseScoreTween = DOVirtual.Float(_gameScore, _gameScore + 100, 1, x =>
		{
			_lblScore.text = $"{(int) x}";
		});
		_gameScore += 100;
		Debug.Log ("GameScore: " + _gameScore);
	}

	// update the background
	void updateBackGround()
	{
		// test each background is outside of the screen
		foreach (var background in _listBackground) {
			if (background.transform.position.x < _player.transform.position.x - _backgroundDistance) {
				// Moves the background to the current rightmost x plus backgroundFixedDistance.
				// For example, with backgrounds at 0 and 10 and a fixed distance of 10, the one
				// left behind goes to 20.
				background.transform.position = new Vector3 (getMaxXOfListBackground () + backgroundFixedDistance, background.transform.position.y, background.transform.position.z);
			}
		}
	}

	// handle input
	void handleInput()
	{
		// handle touch input first
		if (Input.GetMouseButtonDown (0)) {
			_player.jump ();
		}
	}

	// game over
	public void gameOver()
	{
		// Reached both from the bounds check in Update and from Player collisions.
		_player.gameObject.SetActive (false);
		_dndingObj.SetActive (true);
		IsGameStart = false;
		_player.die ();

		List<RewardEnum> newRewards = new List<RewardEnum>();
		int lastGotRewardLevel = PlayerPrefs.GetInt(REWARD_LEVEL_KEY, 0);
		int currentGetRewardLevel = GetRewardLevelByScore (_gameScore);

		// For example, a stored level of 1 and a score of 1200 (level 3) gives 2 new rewards:
		// levels 2 and 3 each get a popup, and 3 is saved.
		int countNewReward = currentGetRewardLevel - lastGotRewardLevel;

		List<int> listGottenReward = new List<int> ();
		for (int i = 1; i < currentGetRewardLevel+1; i++) {
			listGottenReward.Add (i);
		}

		if (countNewReward > 0) {
			foreach (int level in listGottenReward) {
				if (level > lastGotRewardLevel) {
					newRewards.Add ((RewardEnum)level);
					CreateRewardPopup ((RewardEnum)level);
				}
			}
		} 


		if (newRewards.Count > 0) {
			CreateInfomationRewardPopup(newRewards, _gameScore);

		}
		// The stored level only rises, so a weaker run never lowers it.
		if (currentGetRewardLevel > lastGotRewardLevel) {
			PlayerPrefs.SetInt (REWARD_LEVEL_KEY, currentGetRewardLevel);
		}

		CheckToAbleButtonOpenStorage ();
	}

	public void CheckToAbleButtonOpenStorage()
	{
		List<RewardEnum> unTakenRewards = GetUnTakenItemList ();
		if (unTakenRewards.Count <= 0) {
			openStorageButton.gameObject.SetActive (false);
			return;
		} 

		openStorageButton.gameObject.SetActive (true);
	}

	/// <summary>
	/// Parses "takenitemsavekey" as '|'-separated RewardEnum names, skipping empty pieces. Levels 1
	/// through the stored reward level that are not in that list are returned. Enum.Parse throws on
	/// a name that is not a RewardEnum member.
	/// </summary>
	private List<RewardEnum> GetUnTakenItemList()
	{
		List<RewardEnum> unTakenItemList = new List<RewardEnum> ();
		List<RewardEnum> takenItemList = new List<RewardEnum> ();

		string takenItemStr = PlayerPrefs.GetString ("takenitemsavekey", string.Empty);
		string[] takenItemArray = takenItemStr.Split ('|');
		foreach (string itemStr in takenItemArray) {
			if (string.IsNullOrEmpty (itemStr))
				continue;

			RewardEnum item = (RewardEnum)System.Enum.Parse (typeof(RewardEnum), itemStr);
			takenItemList.Add (item);
	   	}

		int lastGotRewardLevel = PlayerPrefs.GetInt(REWARD_LEVEL_KEY, 0);

		if (lastGotRewardLevel == 0)
			return unTakenItemList;

		for (int i = 1; i <= lastGotRewardLevel; i++) {
			if (takenItemList.Contains ((RewardEnum)i)) {
				continue;
			} else {
				unTakenItemList.Add ((RewardEnum)i);
			}
		}

		return unTakenItemList;
	}

	public void CreateStoragePopUp(List<RewardEnum> mRewards)
	{
		if (!rewardHolder || !rewardStoragePrefabs) {
			return;
		}

		// The storage popup is parented under rewardInformationHolder.
		GameObject rewardPopUp = GameObject.Instantiate (rewardStoragePrefabs, rewardInformationHolder);

		RewardStorage storage = rewardPopUp.GetComponent<RewardStorage> ();
		storage.InitRewardStorage (mRewards);
	}

	/// <summary>
	/// True only while no taken item has been saved, so the information popup stops appearing once
	/// any reward is taken.
	/// </summary>
	bool IsAbleToOpenTheInfomationRewardPopup()
	{
		string takenItemStr = PlayerPrefs.GetString ("takenitemsavekey", string.Empty);
		if (string.IsNullOrEmpty (takenItemStr)) {
			return true;
		}

		return false;
	}


	public void CreateInfomationRewardPopup(List<RewardEnum> mRewards, int score)
	{
		if (!rewardHolder || !rewardInformationPrefab) {
			return;
		}

		if (!IsAbleToOpenTheInfomationRewardPopup ()) {
			return;
		}

		GameObject rewardPopUp = GameObject.Instantiate (rewardInformationPrefab, rewardInformationHolder);

		RewardInfomationPopup popup = rewardPopUp.GetComponent<RewardInfomationPopup> ();
		popup.InitPopUp (mRewards, score);
	}


	private void CreateRewardPopup(RewardEnum reward)
	{
		if (!rewardHolder || !rewardPrefab) {
			return;
		}

		GameObject rewardPopUp = GameObject.Instantiate (rewardPrefab, rewardHolder);

		RewardPopup popup = rewardPopUp.GetComponent<RewardPopup> ();
		popup.InitRewardPopUp(reward);
	}

	/// <summary>
	/// Each pair passed is worth 100 points, so 5 pairs (500) reach level 2 and 50 pairs (5000)
	/// reach the top level, 4.
	/// </summary>
	private int GetRewardLevelByScore(int score)
	{
		if (score >= 5000)
		{
			return 4;
		}

		if (score >= 1000) {
			return 3;
		}

		if (score >= 500) {
			return 2;
		}

		if (score >= 100) {
			return 1;
		}

		return 0;
	}

	public void retry()
	{
		// Reloading the scene resets all state here; only PlayerPrefs carries over.
		SceneManager.LoadScene ("GameScene");
	}

	public void OnTouchOpenStorage()
	{
		List<RewardEnum> unTakenRewards = GetUnTakenItemList ();

		if (unTakenRewards.Count <= 0) {
			return;
		}

		CreateStoragePopUp (unTakenRewards);
	}

	/// <summary>
	/// Switches between EN and VI, applies the choice and saves it under the same key InitLanguage
	/// reads.
	/// </summary>
	public void OnTouchLanguage(){
		if (!_isUsingEN) {
			LocalizationText.SetLanguage ("EN");
			SaveLanguage ("EN");

			this._isUsingEN = true;
		} else {
			LocalizationText.SetLanguage ("VI");
			SaveLanguage ("VI");

			this._isUsingEN = false;
		}
	}

	void SaveLanguage(string language){
		PlayerPrefs.SetString ("languagekey", language);
	}

	private void FixedUpdate()
	{

	}
}
