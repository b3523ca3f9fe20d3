/*
 * Drives GameScene as a player would, using text commands such as wait, tap, click and type passed
 * to Host.Run, then checks scene objects, PlayerPrefs, console output and the database file. Every
 * test gets a fresh instance whose constructor wipes preferences, captures the console and starts
 * the host. Static helpers look objects up anew on each call because Restart reloads the scene and
 * old references go stale. Private fields are read or set through reflection to force a score or
 * empty internal lists, which skips long play.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using Firebase.Database;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays GameScene from the example through its commands. The engine's state is static, so the
/// tests run one at a time, each on a new scene with no saved preferences.
/// </summary>
public class GameTests {
	/// <summary>
	/// Console output is redirected here, so assertions can look for sound lines such as "play
	/// sfx_wing" and the "GameOver" message.
	/// </summary>
	readonly StringWriter _console = new StringWriter();

	/// <summary>
	/// Runs before each test: PlayerPrefs is cleared first so no reward level, taken item or
	/// language leaks in from an earlier test.
	/// </summary>
	public GameTests() {
		PlayerPrefs.DeleteAll();
		System.Console.SetOut(_console);
		Host.Start();
	}

	/// <summary>
	/// Looked up on every access, because a reference kept from before a Restart would point at a
	/// destroyed object.
	/// </summary>
	static GameMananger Manager => Object.FindObjectOfType<GameMananger>();

	static Transform Player => Manager._player.transform;

	static void Run(params string[] commands) {
		foreach (string command in commands) {
			Host.Run(command);
		}
	}

	/// <summary>
	/// After LoadScene, the short wait lets the new scene's objects start before the test inspects
	/// them.
	/// </summary>
	static void Restart() {
		SceneManager.LoadScene("GameScene");
		Run("wait 0.02");
	}

	static string Label(string name) => GameObject.Find(name).GetComponent<Text>().text;

	static T[] All<T>() where T : Object => Object.FindObjectsOfType<T>();

	/// <summary>
	/// Reads an instance field that is not public, for tests that seed internal state without
	/// playing.
	/// </summary>
	static FieldInfo Private(object target, string name) => target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);

	static string[] RewardNames() => All<RewardPopup>().Select(p => p.rewardName.text).ToArray();

	/// <summary>
	/// Ends the round as if the score had been made.
	/// </summary>
	static void EndWithScore(int score) {
		// Setting the private score before gameOver makes reward checks run as if that score had
		// been reached.
		Private(Manager, "_gameScore").SetValue(Manager, score);
		Manager.gameOver();
	}

	/// <summary>
	/// Returns the leftmost pipe whose name has the prefix; "Pipe" matches both PipeTop and
	/// PipeBottom clones.
	/// </summary>
	static PipeSprite FirstPipe(string name) => All<PipeSprite>().Where(p => p.name.StartsWith(name)).OrderBy(p => p.transform.position.x).First();

	[Fact]
	public void RoundStartsWithBackgroundPipesSavedLanguageAndCountdown() {
		// Set before Restart so the reloaded scene reads VI and shows Vietnamese labels.
		PlayerPrefs.SetString("languagekey", "VI");
		Restart();
		Sprite background = GameObject.Find("Background0").GetComponent<SpriteRenderer>().sprite;
		Assert.Contains(background, Object.FindObjectOfType<SpritesHolder>().backgrounds);
		Assert.Same(background, GameObject.Find("Background2").GetComponent<SpriteRenderer>().sprite);
		string[] shown = All<PipeSprite>().OrderBy(p => p.transform.position.x).Select(p => p.name).ToArray();
		// Sorted by x, the ten starting sprites alternate bottom, top, bottom and so on.
		Assert.Equal(Enumerable.Range(0, 10).Select(i => i % 2 == 0 ? "PipeBottom(Clone)" : "PipeTop(Clone)"), shown);
		Assert.Equal("Sẵn sàng", Label("GetReady"));
		Assert.Equal("Ngôn ngữ", Label("Language"));

		// The countdown shows 3 at 1.5 s, 2 at 2.5 s and 1 at 3.5 s, and play begins by 4.5 s,
		// after which gravity pulls the player down.
		Run("wait 1.5");
		Assert.Equal("3", Label("GetReady"));
		Run("wait 1");
		Assert.Equal("2", Label("GetReady"));
		Run("wait 1");
		Assert.Equal("1", Label("GetReady"));
		Assert.False(Manager.IsGameStart);
		Run("wait 1");
		Assert.True(Manager.IsGameStart);
		Assert.Null(GameObject.Find("GetReady"));
		Run("wait 0.2");
		Assert.True(Player.position.y < -0.1f);
	}

	[Fact]
	public void TapJumpsWhileThePlayerMovesRightAndBackgroundsMoveAhead() {
		// A 4.6 s wait gets past the countdown into live play.
		Run("wait 4.6");
		Vector3 before = Player.position;
		Run("tap", "wait 0.3");
		Assert.Contains("play sfx_wing", _console.ToString());
		Assert.True(Player.position.y > before.y + 1);
		Assert.True(Player.position.x > before.x + 0.45f);

		GameObject background = GameObject.Find("Background0");
		// A background placed 11 units behind the player is moved ahead, landing at x = 30 after
		// one frame.
		background.transform.position = new Vector3(Player.position.x - 11, 0, 10);
		Run("wait 0.02");
		Assert.Equal(30, background.transform.position.x);
	}

	[Fact]
	public void PairsLeftBehindMoveAheadAndDifficultyStepsWithThePipeCount() {
		// Starting values: 10 pipes counted, gap range 2.1 to 2.5.
		Assert.Equal(10, Manager._currentNumberOfPipe);
		Assert.Equal((2.1f, 2.5f), (Manager.minDistanceRandom, Manager.maxDistaneRandom));
		Run("wait 4.6");
		Dictionary<PipeSprite, Vector3> before = All<PipeSprite>().ToDictionary(p => p, p => p.transform.position);
		float farthest = before.Values.Max(p => p.x);

		// Jumping the player far ahead leaves every pipe behind, so each one is moved past the old
		// farthest x with a new height. The count goes 10 to 20, and the difficulty values switch.
		Player.position = new Vector3(1000, 0, 0);
		Run("wait 0.02");
		Assert.Equal(20, Manager._currentNumberOfPipe);
		Assert.All(before, pair => Assert.True(pair.Key.transform.position.x > farthest && pair.Key.transform.position.y != pair.Value.y));
		Assert.True(Manager.isTwoPipeFaceToFace);
		Assert.Equal((3f, 4f, 7.7f, 8.6f), (Manager.minDistanceRandom, Manager.maxDistaneRandom, Manager.distanceRandomMin, Manager.distanceRandomMax));
		// pairs 11 to 14 show one pipe, pairs 15 to 20 both
		Assert.Equal(16, All<PipeSprite>().Length);

		// One more frame adds ten more to the count, reaching 30, and the ranges step again.
		Run("wait 0.02");
		Assert.Equal(30, Manager._currentNumberOfPipe);
		Assert.Equal((2f, 3f, 7.5f, 7.8f), (Manager.minDistanceRandom, Manager.maxDistaneRandom, Manager.distanceRandomMin, Manager.distanceRandomMax));
	}

	[Fact]
	public void PassingAPairAddsHundredCountedUpOverASecond() {
		Run("wait 4.6");
		// Places the player 1 unit past the leftmost pipe, so a pair is passed.
		Player.position = new Vector3(FirstPipe("Pipe").transform.position.x + 1, 0, 0);
		Run("wait 0.5");
		Assert.Contains("play sfx_point", _console.ToString());
		// Half a second in, the shown score is still counting up between 1 and 99, and it reaches
		// 100 about a second after the pass.
		Assert.InRange(int.Parse(Label("Score")), 1, 99);
		Run("wait 0.52");
		Assert.Equal("100", Label("Score"));
	}

	[Fact]
	public void LeavingTheBandOrHittingAPipeEndsTheRound() {
		// With no tap, one second after play starts the player has left the allowed band, so it is
		// gone and Retry is shown.
		Run("wait 5.6");
		Assert.Null(Object.FindObjectOfType<Player>());
		Assert.NotNull(GameObject.Find("Retry"));
		Assert.Contains("play sfx_die", _console.ToString());

		Restart();
		Run("wait 4.6");
		// Putting the player on a bottom pipe ends the round within one frame.
		Player.position = FirstPipe("PipeBottom").transform.position;
		Run("wait 0.02");
		Assert.Contains("GameOver", _console.ToString());
		Assert.False(Manager.IsGameStart);
		Assert.Null(Object.FindObjectOfType<Player>());
		Assert.NotNull(GameObject.Find("Retry"));
	}

	[Fact]
	public void EachNewRewardLevelOpensAPopupThatGetItCloses() {
		// A score of 600 wins two levels at once, so two popups open and level 2 is saved. GetIt
		// closes one of them.
		EndWithScore(600);
		Assert.Equal(new[] { "You get BRONZE", "You get SILVER" }, RewardNames());
		Assert.Equal(2, PlayerPrefs.GetInt("reward_level_key", 0));
		Run("click GetIt");
		Assert.Single(All<RewardPopup>());
	}

	[Fact]
	public void RewardLevelsFollowTheScoreAndEachIsWonOnce() {
		// 99 wins nothing and 100 wins BRONZE. Because the saved level persists across Restart,
		// 999 then adds only SILVER.
		EndWithScore(99);
		Assert.Empty(RewardNames());
		Restart();
		EndWithScore(100);
		Assert.Equal(new[] { "You get BRONZE" }, RewardNames());
		Restart();
		EndWithScore(999);
		Assert.Equal(new[] { "You get SILVER" }, RewardNames());
		Restart();
		// 5000 reaches the last two levels. The second popup found has its image hidden.
		EndWithScore(5000);
		Assert.Equal(new[] { "You get GOLD", "You get SPECIAL GIFT" }, RewardNames());
		Assert.False(All<RewardPopup>()[1].rewardImage.gameObject.activeSelf);
		Restart();
		// With level 4 saved, a low score wins nothing again.
		EndWithScore(100);
		Assert.Empty(RewardNames());
		Assert.Equal(4, PlayerPrefs.GetInt("reward_level_key", 0));
	}

	[Fact]
	public void SubmittingTheClaimFormWritesTheUserAndSavesTheTakenItems() {
		EndWithScore(600);
		// The stored record is keyed by name. Its rewardList joins names after "You get" with ",
		// ", while the taken list uses "|".
		Run("type NameInput Alice", "type AddressInput 12 Main St", "type PhoneInput 0901", "click Submit");
		JsonNode user = JsonNode.Parse(File.ReadAllText(FirebaseDatabase.FILE))["users"]["Alice"];
		Assert.Equal("12 Main St", (string)user["address"]);
		Assert.Equal("0901", (string)user["phoneNumber"]);
		Assert.Equal("You get BRONZE, SILVER", (string)user["rewardList"]);
		Assert.Equal(600, (int)user["score"]);
		Assert.Equal("BRONZE|SILVER", PlayerPrefs.GetString("takenitemsavekey", ""));
		Assert.Empty(All<RewardInfomationPopup>());
		Assert.Null(GameObject.Find("RewardBox"));
	}

	[Fact]
	public void ClaimFormRefusesAnEmptyNameOrAddress() {
		EndWithScore(100);
		RewardInfomationPopup form = All<RewardInfomationPopup>().Single();
		Run("type AddressInput 12 Main St", "click Submit");
		Assert.Equal(Color.red, form.nameText.color);
		// Typing with no text empties AddressInput. Each empty required field turns its label red,
		// and a filled one turns back to black.
		Run("type AddressInput", "type NameInput Bob", "click Submit");
		Assert.Equal(Color.black, form.nameText.color);
		Assert.Equal(Color.red, form.addressText.color);
		// The form still exists, and no taken item was saved.
		Assert.True(form);
		Assert.Equal("", PlayerPrefs.GetString("takenitemsavekey", ""));
	}

	[Fact]
	public void ClaimFormHidesAfterItsCountdownUnlessTypingStopsIt() {
		EndWithScore(100);
		Assert.Equal("Skip(20)", Label("Skip"));
		// The Skip label counts down from 20, showing 15 after 5.1 s. By 21.6 s the form has
		// hidden itself.
		Run("wait 5.1");
		Assert.Equal("Skip(15)", Label("Skip"));
		Run("wait 16.5");
		Assert.Empty(All<RewardInfomationPopup>());

		// Clearing preferences again lets BRONZE be won a second time after the reload.
		PlayerPrefs.DeleteAll();
		Restart();
		EndWithScore(100);
		// Typing during the countdown stops it, so the label drops the number and the form stays
		// after 25 s. Skip then closes it, and the reward box remains because nothing was claimed.
		Run("wait 5", "type NameInput A", "wait 20");
		Assert.Equal("Skip", Label("Skip"));
		Run("click Skip");
		Assert.Empty(All<RewardInfomationPopup>());
		Assert.NotNull(GameObject.Find("RewardBox"));
	}

	[Fact]
	public void RewardBoxHandsThePickedRewardsToTheClaimForm() {
		EndWithScore(600);
		Run("click Skip", "click RewardBox");
		Assert.Equal(new[] { "BRONZE", "SILVER" }, All<RewardItem>().Select(i => i.rewardText.text));
		// Take with nothing selected leaves the storage open. After SILVER is selected, Take
		// closes it and passes only SILVER to the form.
		Run("click Take");
		Assert.NotNull(Object.FindObjectOfType<RewardStorage>());
		Run("click SILVER", "click Take");
		Assert.Null(Object.FindObjectOfType<RewardStorage>());
		Assert.Equal(new[] { RewardEnum.SILVER }, All<RewardInfomationPopup>().Single().listItem);

		Run("type NameInput Bob", "type AddressInput 1 Side St", "click Submit");
		Assert.Equal("SILVER", PlayerPrefs.GetString("takenitemsavekey", ""));
		Assert.NotNull(GameObject.Find("RewardBox"));
		// The box stays while BRONZE is untaken and disappears once both items are claimed.
		Run("click RewardBox", "click BRONZE", "click Take", "type NameInput Bob", "type AddressInput 1 Side St", "click Submit");
		Assert.Null(GameObject.Find("RewardBox"));
	}

	[Fact]
	public void UntakenRewardsAreTheSavedLevelsMissingFromTheTakenList() {
		// Level 1 with BRONZE taken: a score of 1000 adds SILVER and GOLD popups without opening a
		// claim form, and the box offers only the untaken two.
		PlayerPrefs.SetInt("reward_level_key", 1);
		PlayerPrefs.SetString("takenitemsavekey", "BRONZE");
		EndWithScore(1000);
		Assert.Equal(new[] { "You get SILVER", "You get GOLD" }, RewardNames());
		Assert.Empty(All<RewardInfomationPopup>());
		Run("click RewardBox");
		Assert.Equal(new[] { "SILVER", "GOLD" }, All<RewardItem>().Select(i => i.rewardText.text));

		// Once every saved level is in the taken list, the check hides the reward box.
		PlayerPrefs.SetString("takenitemsavekey", "GOLD|SILVER|BRONZE");
		Manager.CheckToAbleButtonOpenStorage();
		Assert.Null(GameObject.Find("RewardBox"));
	}

	[Fact]
	public void LanguageButtonSwitchesLabelsAndOpenPopups() {
		EndWithScore(100);
		// Each click flips the language. The wait lets labels, including those in open popups,
		// update.
		Run("click Language", "wait 0.02");
		Assert.Equal("VI", PlayerPrefs.GetString("languagekey", "EN"));
		Assert.Equal("Chơi lại", Label("Retry"));
		Assert.Equal("Bạn nhận được BRONZE", Label("RewardName"));
		Assert.Equal("Nhận", Label("GetIt"));
		Assert.Equal("Bạn nhận được BRONZE", Label("RewardList"));
		Run("click Language", "wait 0.02");
		Assert.Equal("Retry", Label("Retry"));
		Assert.Equal("Get it", Label("GetIt"));
	}

	[Fact]
	public void RetryReloadsTheRoundKeepingRewardsAndLanguage() {
		EndWithScore(100);
		// Retry reloads the round but keeps the language and the saved rewards, so a second 100
		// wins nothing while the untaken BRONZE keeps the box.
		Run("click Language", "click Retry", "wait 0.02");
		Assert.Empty(All<RewardInfomationPopup>());
		Assert.Equal("Sẵn sàng", Label("GetReady"));
		Assert.Null(GameObject.Find("Retry"));
		EndWithScore(100);
		Assert.Empty(RewardNames());
		Assert.NotNull(GameObject.Find("RewardBox"));
	}

	[Fact]
	public void BackgroundsComeOnceARoundAndAPipeSpriteStaysForTenDraws() {
		BackgroundManager manager = BackgroundManager.Instance;
		SpritesHolder holder = Object.FindObjectOfType<SpritesHolder>();
		((List<int>)Private(manager, "_remainBackgroundList").GetValue(manager)).Clear();
		Sprite[] backgrounds = Enumerable.Range(0, 3).Select(_ => manager.GetBackgroundSprite()).ToArray();
		Assert.Equal(holder.backgrounds.OrderBy(s => s.name), backgrounds.OrderBy(s => s.name));

		((List<int>)Private(manager, "_remainPipeList").GetValue(manager)).Clear();
		// Forty draws come in blocks of ten that share one sprite. The four block starters are
		// exactly the comdoms sprites, each used once.
		Private(manager, "_pipeCount").SetValue(manager, 10);
		Sprite[] pipes = Enumerable.Range(0, 40).Select(_ => manager.GetNextPipeSprite()).ToArray();
		Assert.All(Enumerable.Range(0, 40), i => Assert.Same(pipes[i - i % 10], pipes[i]));
		Assert.Equal(holder.comdoms.OrderBy(s => s.name), pipes.Where((s, i) => i % 10 == 0).OrderBy(s => s.name));
	}
}
