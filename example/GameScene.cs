// GameScene built in code, as Unity's scene file and loader would: the objects that the game's
// fields and lookups need, its prefabs under an inactive object, and its resources. Sprites and
// sounds are blank placeholders.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class GameScene {
	public static void Build() {
		SpritesHolder sprites = Make("SpritesHolder").AddComponent<SpritesHolder>();
		sprites.backgrounds = Sprites("background", 3);
		sprites.comdoms = Sprites("pipe", 4);
		sprites.rewards = Sprites("reward", 3);
		foreach (string sound in new[] { "sfx_wing", "sfx_die", "sfx_point" }) {
			Engine.AddResource("Sounds/" + sound, new AudioClip { name = sound });
		}

		GameMananger manager = Make("GameMananger").AddComponent<GameMananger>();
		var backgrounds = new List<GameObject>();
		for (int i = 0; i < 3; i++) {
			GameObject background = Make("Background" + i);
			background.AddComponent<SpriteRenderer>();
			background.transform.position = new Vector3(i * 10, 0, 10);
			backgrounds.Add(background);
		}
		typeof(GameMananger).GetField("_listBackground", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(manager, backgrounds);

		GameObject playerObject = Make("Player");
		playerObject.AddComponent<Rigidbody2D>();
		playerObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
		manager._player = playerObject.AddComponent<Player>();
		manager._player._gameManager = manager;
		manager._pipesParent = Make("Pipes");

		Transform canvas = Make("Canvas").transform;
		manager._lblScore = Label("Score", canvas, "0");
		Text getReady = Label("GetReady", canvas);
		getReady.gameObject.AddComponent<TextReady>()._gameManager = manager;
		manager._dndingObj = Make("Ending", canvas);
		Button retry = Button("Retry", manager._dndingObj.transform, manager.retry);
		manager.openStorageButton = Button("RewardBox", manager._dndingObj.transform, manager.OnTouchOpenStorage);
		manager._dndingObj.SetActive(false);
		Button language = Button("Language", canvas, manager.OnTouchLanguage);
		manager.rewardHolder = Make("RewardHolder", canvas).transform;
		manager.rewardInformationHolder = Make("RewardInformationHolder", canvas).transform;

		LocalizationUpdateComponentText localization = Make("Localization").AddComponent<LocalizationUpdateComponentText>();
		localization.retryText = retry.gameObject;
		localization.rewardBoxText = manager.openStorageButton.gameObject;
		localization.languageText = language.gameObject;
		localization.getReadyText = getReady;

		Transform prefabs = Make("Prefabs").transform;
		prefabs.gameObject.SetActive(false);
		Engine.AddResource("Prefaps/PipeTop", Pipe("PipeTop", prefabs));
		Engine.AddResource("Prefaps/PipeBottom", Pipe("PipeBottom", prefabs));
		manager.rewardPrefab = RewardPopup(prefabs);
		manager.rewardInformationPrefab = RewardInformation(prefabs);
		manager.rewardStoragePrefabs = RewardStorage(prefabs, manager.rewardInformationPrefab);
	}

	static GameObject Pipe(string name, Transform parent) {
		GameObject pipe = Make(name, parent);
		pipe.tag = "Enemies";
		pipe.AddComponent<SpriteRenderer>();
		pipe.AddComponent<BoxCollider2D>().size = new Vector2(1, 4);
		pipe.AddComponent<PipeSprite>();
		return pipe;
	}

	static GameObject RewardPopup(Transform parent) {
		GameObject popupObject = Make("RewardPopup", parent);
		RewardPopup popup = popupObject.AddComponent<RewardPopup>();
		popup.congratulationText = Label("Congratulation", popupObject.transform);
		popup.rewardName = Label("RewardName", popupObject.transform);
		popup.rewardImage = Make("RewardImage", popupObject.transform).AddComponent<Image>();
		popup.getItText = Button("GetIt", popupObject.transform, popup.OnTouchGetIt).GetComponent<Text>();
		return popupObject;
	}

	static GameObject RewardInformation(Transform parent) {
		GameObject formObject = Make("RewardInformation", parent);
		RewardInfomationPopup form = formObject.AddComponent<RewardInfomationPopup>();
		Transform f = formObject.transform;
		form.congratulationInfomationText = Label("Congratulation", f);
		form.rewardInfomationText = Label("Information", f);
		form.rewardNameList = Label("RewardList", f);
		form.rewardInfomationNoteText = Label("Note", f);
		form.rewardInfomationNote2Text = Label("Note2", f);
		form.nameText = Label("NameLabel", f);
		form.userNameInputField = InputField("NameInput", f, "UserName");
		form.userName = form.userNameInputField.textComponent;
		form.addressText = Label("AddressLabel", f);
		form.address = InputField("AddressInput", f, "Address").textComponent;
		form.phoneNumberText = Label("PhoneLabel", f);
		form.phoneNumber = InputField("PhoneInput", f, "PhoneNumber").textComponent;
		form.summitText = Button("Submit", f, form.OnSummitTheForm).GetComponent<Text>();
		form.skipText = Label("SkipLabel", f);
		form.skipButtonText = Button("Skip", f, form.OnTouchSkipTheReward).GetComponent<Text>();
		return formObject;
	}

	static GameObject RewardStorage(Transform parent, GameObject rewardInformationPrefab) {
		GameObject itemObject = Make("RewardItem", parent);
		RewardItem item = itemObject.AddComponent<RewardItem>();
		item.rewardText = itemObject.AddComponent<Text>();
		item.rewardToggle = itemObject.AddComponent<Toggle>();
		item.rewardImage = Make("RewardImage", itemObject.transform).AddComponent<Image>();

		GameObject storageObject = Make("RewardStorage", parent);
		RewardStorage storage = storageObject.AddComponent<RewardStorage>();
		storage.rewardItemPrefab = itemObject;
		storage.itemHolder = Make("Items", storageObject.transform).transform;
		storage.rewardInformationPrefab = rewardInformationPrefab;
		Button("Take", storageObject.transform, storage.OnTouchTake);
		Button("Close", storageObject.transform, storage.OnTouchClose);
		return storageObject;
	}

	static GameObject Make(string name, Transform parent = null) {
		var gameObject = new GameObject(name);
		gameObject.transform.parent = parent;
		return gameObject;
	}

	static Text Label(string name, Transform parent, string text = "") {
		Text label = Make(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	/// <summary>
	/// A button that shows its name until the game sets its label.
	/// </summary>
	static Button Button(string name, Transform parent, Action onClick) {
		Button button = Label(name, parent, name).gameObject.AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}

	static InputField InputField(string name, Transform parent, string textName) {
		InputField field = Make(name, parent).AddComponent<InputField>();
		field.textComponent = Label(textName, field.transform);
		return field;
	}

	static Sprite[] Sprites(string name, int count) {
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++) {
			sprites[i] = new Sprite { name = name + i };
		}
		return sprites;
	}
}
