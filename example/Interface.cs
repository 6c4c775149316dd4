// The NGUI screens under "UI Root": every UIState with its labels, buttons (UIButtonMessage wired
// to the methods the screens define), check boxes, sliders, grids and row prefabs, the message and
// confirm boxes, the fruit widget and the tutorial prompt. Static captions are left out: the start
// prints a button by its name.
using System.Collections.Generic;
using UnityEngine;

namespace Start
{
	/// <summary>
	/// Builds the NGUI screen tree under one root and keeps what GameScene reads from it: the
	/// manager, the root and the fonts.
	/// </summary>
	class Interface
	{
		public UIManager manager;
		public GameObject root;
		public readonly UIFont defaultFont, glowFont, headersFont;
		public readonly List<FontForLanguage> fonts = new List<FontForLanguage>();

		/// <summary>
		/// Order matters here. Fonts come first because Label reads defaultFont. InGame must run
		/// before Tutorial, which takes _pauseButton, and Options must run before the tab
		/// assignments at the end.
		/// </summary>
		public Interface()
		{
			defaultFont = Font("DefaultFont");
			glowFont = Font("GlowFont");
			headersFont = Font("HeadersFont");
			// Each call adds three fonts for one language, e.g. Cyrillic, CyrillicGlow and
			// CyrillicHeaders for ru-RU.
			AddFonts("en-US", "Latin");
			AddFonts("ru-RU", "Cyrillic");
			AddFonts("ja-JP", "Japanese");
			AddFonts("zh-CN", "Chinese");

			// Every screen hangs under this root on the UI layer, with UIRoot set to a manual
			// height of 720.
			root = Build.Obj("UI Root");
			root.layer = Layers.UI;
			root.Add<UIRoot>().manualHeight = 720;
			manager = root.Add<UIManager>();

			// State builds each screen inactive, so none of them wakes here.
			manager.startingState = InitialLoading();
			manager.mainMenuUIState = MainMenu();
			manager.comicUIState = Comic();
			manager.inGameUIState = InGame();
			manager.pauseUIState = Pause();
			manager.resumeGameCountdownUIState = Countdown();
			manager.postGameUIState = Results();
			manager.optionsUIState = Options();
			manager.creditsUIState = Credits();
			manager.achievementsUIState = Achievements();
			manager.statsUIState = Stats();
			manager.leaderboardsUIState = Leaderboards();
			manager.buyUnlockUIState = BuyUnlock();
			manager.buyFruitUIState = BuyFruits();
			manager.changeEnvironmentUIState = ChangeEnvironment();
			manager.tutorialUI = Tutorial();
			manager.confirmUI = Confirm();
			manager.messageUI = Message();
			manager.fruitWidget = FruitWidget();
			// The pause screen gets the settings tab and the results screen gets the social tab,
			// both made by Options.
			manager.pauseUIState.optionTab = _settingsTab;
			manager.postGameUIState.optionTab = _socialTab;
		}

		/// <summary>
		/// A font asset, made as a prefab so it never wakes.
		/// </summary>
		static UIFont Font(string name)
		{
			return Build.Prefab(name).Add<UIFont>();
		}

		void AddFonts(string language, string family)
		{
			fonts.Add(new FontForLanguage { languageID = language, defaultLabels = Font(family), glow = Font(family + "Glow"), headers = Font(family + "Headers") });
		}

		// ------------------------------------------------------------------ parts

		UILabel Label(GameObject parent, string name, string text = "")
		{
			// Every label uses defaultFont, so that font must be assigned before any label is
			// made.
			UILabel label = Build.Obj(name, parent).Add<UILabel>();
			label.font = defaultFont;
			label.text = text;
			return label;
		}

		static UISprite Sprite(GameObject parent, string name, string sprite)
		{
			UISprite s = Build.Obj(name, parent).Add<UISprite>();
			s.spriteName = sprite;
			return s;
		}

		/// <summary>
		/// UIButtonMessage sends function to target on click, and the button object goes on the UI
		/// layer. ShopRow passes a null target and an empty function.
		/// </summary>
		static GameObject Button(GameObject parent, string name, GameObject target, string function)
		{
			GameObject b = Build.Obj(name, parent);
			b.layer = Layers.UI;
			UIButtonMessage message = b.Add<UIButtonMessage>();
			message.target = target;
			message.functionName = function;
			return b;
		}

		/// <summary>
		/// Toggles that share a non-zero group act as one radio set, while group 0 toggles stand
		/// alone.
		/// </summary>
		static UIToggle Toggle(GameObject parent, string name, GameObject receiver, string function, int group = 0, bool on = false)
		{
			UIToggle t = Build.Obj(name, parent).Add<UIToggle>();
			t.group = group;
			t.eventReceiver = receiver;
			t.functionName = function;
			t.isChecked = on;
			return t;
		}

		static UISlider Slider(GameObject parent, string name, GameObject receiver, string function)
		{
			UISlider s = Build.Obj(name, parent).Add<UISlider>();
			s.eventReceiver = receiver;
			s.functionName = function;
			return s;
		}

		// The count of what can be bought, hidden when nothing can.
		void Badge(GameObject parent, UIBuyableCounter.BuyableType what)
		{
			// The count label is a child named Count.
			UIBuyableCounter badge = Build.Obj("Buyable", parent).Add<UIBuyableCounter>();
			badge.whatToShow = what;
			badge.label = Label(badge.gameObject, "Count");
		}

		/// <summary>
		/// The object is deactivated before the UIState is added, so that component does not wake
		/// at build time. Every screen gets Open and Close clips of 0.25 s.
		/// </summary>
		T State<T>(string name) where T : UIState
		{
			GameObject go = Build.Obj(name, root).Inactive();
			go.layer = Layers.UI;
			Build.ScreenClips(go);
			return go.Add<T>();
		}

		/// <summary>
		/// Pages("StartComic", 3) gives the textures StartComic1, StartComic2 and StartComic3.
		/// </summary>
		static Texture[] Pages(string name, int count)
		{
			Texture[] pages = new Texture[count];
			for (int i = 0; i < count; i++)
				pages[i] = new Texture(name + (i + 1));
			return pages;
		}

		// ------------------------------------------------------------------ screens

		UIState InitialLoading()
		{
			InitialLoadingUIState s = State<InitialLoadingUIState>("InitialLoading");
			s.splash = Sprite(s.gameObject, "Splash", "splash");
			return s;
		}

		MainMenuUIState MainMenu()
		{
			MainMenuUIState s = State<MainMenuUIState>("MainMenu");
			GameObject go = s.gameObject;
			// MainMenuUIState and CharacterSelectionUIState sit on the same object, and the
			// buttons here target that object, so each message reaches both components.
			CharacterSelectionUIState sel = go.Add<CharacterSelectionUIState>();
			s.titlelPanel = Build.ScreenClips(Build.Obj("Title", go));
			Sprite(s.titlelPanel.gameObject, "Logo", "logo");
			GameObject panel = Build.Obj("Panel", go);
			// The inner panel uses OpenFromBottom and CloseToBottom instead of the default clip
			// names; the title keeps Open and Close.
			s.internalPanel = Build.ScreenClips(panel, "OpenFromBottom", "CloseToBottom");
			Button(panel, "Play", go, "PlayButton");
			s.versionLabel = Label(panel, "Version");
			sel.charPrev = Button(panel, "CharPrev", go, "CharPrevPressed");
			sel.charNext = Button(panel, "CharNext", go, "CharNextPressed");
			sel.charNameLabel = Label(panel, "Character");
			sel.lockedChar = Sprite(panel, "CharacterLocked", "lock");
			sel.envPrev = Button(panel, "EnvPrev", go, "EnvPrevPressed");
			sel.envNext = Button(panel, "EnvNext", go, "EnvNextPressed");
			sel.envLabel = Label(panel, "Environment");
			sel.envSprite = Sprite(panel, "EnvironmentPicture", "");
			sel.lockedEnv = Sprite(panel, "EnvironmentLocked", "lock");
			sel.loadingObject = Sprite(panel, "Loading", "loading").gameObject;
			s.optionButton = Button(go, "Options", go, "OptionsButtonPressed");
			Badge(s.optionButton, UIBuyableCounter.BuyableType.SumOfBoth);
			s.moreAppsButton = Button(go, "MoreApps", go, "OnMoreAppsPressed");
			s.startRunComic = Pages("StartComic", 3);
			return s;
		}

		ComicUIState Comic()
		{
			ComicUIState s = State<ComicUIState>("Comic");
			GameObject go = s.gameObject;
			// The comic page is a 1024 by 768 texture; start holds one button and end holds three.
			s.comic = Build.Obj("Page", go).Add<UITexture>();
			s.comic.width = 1024;
			s.comic.height = 768;
			s.start = new[] { Button(go, "Next", go, "Next") };
			s.end = new[] { Button(go, "Follow", go, "ButtonFollow"), Button(go, "Home", go, "ButtonHome"), Button(go, "Replay", go, "ButtonReplay") };
			return s;
		}

		/// <summary>
		/// Set by InGame and read by Tutorial, so the tutorial gets the in-game pause button.
		/// </summary>
		GameObject _pauseButton;

		InGameUIState InGame()
		{
			InGameUIState s = State<InGameUIState>("InGame");
			GameObject go = s.gameObject;
			GameObject top = Build.Obj("Top", go);
			Build.ScreenClips(top);
			// The top panel's Animation comes from ScreenClips. bottomPanels is an empty array
			// rather than null.
			s.topPanel = new[] { top.GetComponent<Animation>() };
			s.scoreValue = Label(top, "Score");
			s.distanceValue = Label(top, "Distance");
			s.fruitValue = Label(top, "Fruits");
			s.multiplier = Label(top, "Multiplier");
			_pauseButton = Button(top, "Pause", go, "PauseButtonPressed");
			GameObject bottom = Build.Obj("Bottom", go);
			s.mainBottomPanel = Build.ScreenClips(bottom, "OpenFromBottom", "CloseToBottom");
			s.bottomPanels = new Animation[0];
			// Both bonus buttons start inactive.
			s.slowMotionButton = Button(bottom, "SlowMotion", go, "SlowMotionButtonPressed").Inactive();
			s.mangoSaladButton = Button(bottom, "MangoSalad", go, "MangoSaladButtonPressed").Inactive();
			UIBonusCooldown cooldown = Build.Obj("BonusCooldown", bottom).Add<UIBonusCooldown>();
			cooldown.backgroundSprite = Sprite(cooldown.gameObject, "Icon", "");
			cooldown.filledSprite = Sprite(cooldown.gameObject, "Fill", "");
			// Sprite names the cooldown display uses for each power-up's icon.
			cooldown.iconBurstID = "icon_burst";
			cooldown.iconMagnetID = "icon_magnet";
			cooldown.iconShieldID = "icon_shield";
			cooldown.iconMultiplierID = "icon_double";
			return s;
		}

		PauseUIState Pause()
		{
			PauseUIState s = State<PauseUIState>("Pause");
			GameObject go = s.gameObject;
			Button(go, "Resume", go, "ResumeButtonPressed");
			Button(go, "Options", go, "OptionsButtonPressed");
			Button(go, "Exit", go, "ExitButtonPressed");
			return s;
		}

		ResumeGameCountdownUIState Countdown()
		{
			ResumeGameCountdownUIState s = State<ResumeGameCountdownUIState>("ResumeCountdown");
			s.countdownLabel = Label(s.gameObject, "Countdown");
			return s;
		}

		PostGameUIState Results()
		{
			PostGameUIState s = State<PostGameUIState>("Results");
			GameObject go = s.gameObject;
			s.fruitsValue = Label(go, "Fruits");
			s.distanceValue = Label(go, "Distance");
			s.bestDistanceValue = Label(go, "BestDistance");
			s.bestDistanceImage = Sprite(go, "BestDistanceBadge", "best");
			s.scoreValue = Label(go, "Score");
			s.bestScoreValue = Label(go, "BestScore");
			s.bestScoreImage = Sprite(go, "BestScoreBadge", "best");
			s.multiplierValue = Label(go, "Multiplier");
			Button(go, "MultiplierHelp", go, "MultiplierQuestionButtonPressed");
			s.getUpLabel = Label(go, "GetUp");
			s.countdownLabel = Label(go, "Countdown");
			// countdownSeconds is 5.
			s.countdownSeconds = 5;
			GameObject ok = Button(go, "Continue", go, "ContinueOkButtonPressed");
			// Continue carries both a UIButtonMessage and a UIButton; buttonOK refers to the
			// UIButton.
			s.buttonOK = ok.Add<UIButton>();
			Button(go, "No", go, "ContinueNoButtonPressed");
			Button(go, "Social", go, "SocialButtonPressed");
			s.endRunBranches = Pages("EndComicBranches", 1);
			s.endRunSavannah = Pages("EndComicSavannah", 1);
			return s;
		}

		/// <summary>
		/// Set by Options and read back at the end of the constructor.
		/// </summary>
		OptionsTab _settingsTab;
		SocialTab _socialTab;

		OptionsUIState Options()
		{
			OptionsUIState s = State<OptionsUIState>("Options");
			GameObject go = s.gameObject;
			// The screen's UIPanel is also handed to Tabs.
			UIPanel panel = go.Add<UIPanel>();
			s.loadingObject = Sprite(go, "Loading", "loading").gameObject;
			Button(go, "Back", go, "Back");
			GameObject tabsObject = Build.Obj("Tabs", go);
			Tabs tabs = tabsObject.Add<Tabs>();
			tabs.panel = panel;
			s.tabs = tabs;
			s.arrows = Build.Obj("Arrows", go);
			// The arrows call Prev and Next on the Tabs object, not on the screen.
			Button(s.arrows, "PrevTab", tabsObject, "Prev");
			Button(s.arrows, "NextTab", tabsObject, "Next");

			// Each tab's controls report to that tab's own object.
			GameObject settings = Build.Obj("Settings", tabsObject);
			OptionsTab o = settings.Add<OptionsTab>();
			o.musicSlider = Slider(settings, "Music", settings, "OnMusicSliderChange");
			o.soundSlider = Slider(settings, "Sound", settings, "OnSoundSliderChange");
			o.sensSlider = Slider(settings, "Sensitivity", settings, "OnSensivitySliderChange");
			o.extraButtons = Build.Obj("ExtraButtons", settings);
			o.tutorialCheck = Toggle(o.extraButtons, "Tutorial", settings, "OnTutorialCheckPressed");
			Button(settings, "Credits", settings, "CreditsButtonPressed");

			GameObject social = Build.Obj("Social", tabsObject);
			SocialTab st = social.Add<SocialTab>();
			st.leaderboardButton = Button(social, "Leaderboard", social, "LeaderboardButtonPressed");
			st.playServicesButton = Button(social, "GooglePlay", social, "GooglePlayButtonPressed");
			// The signed-in check mark is a child of the Google Play button.
			st.playServicesCheck = Sprite(st.playServicesButton, "SignedIn", "check").gameObject;
			Button(social, "Achievements", social, "AchievementsButtonPressed");
			Button(social, "Stats", social, "StatsButtonPressed");

			GameObject upgrades = Build.Obj("Upgrades", tabsObject);
			UpgradeTab ut = upgrades.Add<UpgradeTab>();
			ut.grid = Build.Obj("Grid", upgrades).Add<UIGrid>();
			ut.uiSingleSlotPrefab = UpgradeRow();
			Badge(upgrades, UIBuyableCounter.BuyableType.Upgrades);

			GameObject bonuses = Build.Obj("Bonuses", tabsObject);
			BonusTab bt = bonuses.Add<BonusTab>();
			bt.grid = Build.Obj("Grid", bonuses).Add<UIGrid>();
			bt.uiSingleSlotPrefab = ShopRow<UIShopItem>("BonusRow");
			Badge(bonuses, UIBuyableCounter.BuyableType.Bonuses);

			// Each tab gets Tabs as its master. tabs lists them in the order settings, social,
			// upgrades, bonuses.
			foreach (Tab t in new Tab[] { o, st, ut, bt })
				t.master = tabs;
			tabs.tabs = new Tab[] { o, st, ut, bt };
			_settingsTab = o;
			_socialTab = st;
			return s;
		}

		// A shop row: icon, name, description, price, owned count and a buy button right below it.
		GameObject ShopRow<T>(string name) where T : UIShopItem
		{
			// The row is built as a prefab. Its Buy button has no target and no function here, and
			// buyButtonMessage exposes that UIButtonMessage.
			GameObject row = Build.Prefab(name);
			T item = row.Add<T>();
			item.icon = Sprite(row, "Icon", "");
			item.nameLabel = Label(row, "Name");
			item.descriptionLabel = Label(row, "Description");
			item.priceLabel = Label(row, "Price");
			item.ownedLabel = Label(row, "Owned");
			item.quantityBkg = Sprite(row, "OwnedBackground", "badge");
			item.buyButtonMessage = Button(row, "Buy", null, "").GetComponent<UIButtonMessage>();
			return row;
		}

		GameObject UpgradeRow()
		{
			GameObject row = ShopRow<UIUpgradeItem>("UpgradeRow");
			UIUpgradeItem item = row.GetComponent<UIUpgradeItem>();
			GameObject bar = Build.Obj("Level", row);
			item.upgradeSlotContainer = bar.transform;
			item.upgradeBarSlotGrid = bar.Add<UIGrid>();
			// Five full and five empty slots, Full1 to Full5 and Empty1 to Empty5, one pair for
			// each level up to the upgrades' maxLevel of 5.
			item.upgradeBarSlot_enabled = new GameObject[5];
			item.upgradeBarSlot_disabled = new GameObject[5];
			for (int i = 0; i < 5; i++)
			{
				item.upgradeBarSlot_enabled[i] = Sprite(bar, "Full" + (i + 1), "level_full").gameObject;
				item.upgradeBarSlot_disabled[i] = Sprite(bar, "Empty" + (i + 1), "level_empty").gameObject;
			}
			return row;
		}

		CreditsUIState Credits()
		{
			CreditsUIState s = State<CreditsUIState>("Credits");
			Label(s.gameObject, "Text", "Made by the project's developers");
			Button(s.gameObject, "Back", s.gameObject, "BackButtonPressed");
			return s;
		}

		AchievementsUIState Achievements()
		{
			AchievementsUIState s = State<AchievementsUIState>("Achievements");
			GameObject go = s.gameObject;
			s.panel = go.Add<UIPanel>();
			s.grid = Build.Obj("Grid", go).Add<UIGrid>();
			// The row's sprites are chosen by name: achievement and row normally, achievement_off
			// and row_off when disabled.
			GameObject row = Build.Prefab("AchievementRow");
			UIAchievement a = row.Add<UIAchievement>();
			Sprite(row, "Icon", "");
			Sprite(row, "Background", "");
			a.nameLabel = Label(row, "Title");
			a.descriptionLabel = Label(row, "Description");
			a.normalIcoSprite = "achievement";
			a.disabledIcoSprite = "achievement_off";
			a.normalBkgSprite = "row";
			a.disabledBkgSprite = "row_off";
			s.achievementPrefab = row;
			Button(go, "Back", go, "BackButtonPressed");
			Button(go, "GooglePlay", go, "GooglePlayButtonPressed");
			return s;
		}

		StatsUIState Stats()
		{
			StatsUIState s = State<StatsUIState>("Stats");
			GameObject go = s.gameObject;
			s.bestCoinsValueLabel = Label(go, "BestFruits");
			s.bestScoreValueLabel = Label(go, "BestScore");
			s.bestDistanceValueLabel = Label(go, "BestDistance");
			s.totalCoinsValueLabel = Label(go, "TotalFruits");
			s.totalPowerUpsValueLabel = Label(go, "TotalPowerUps");
			s.totalDistanceValueLabel = Label(go, "TotalDistance");
			s.totalJumpsValueLabel = Label(go, "TotalJumps");
			s.totalSlideValueLabel = Label(go, "TotalSlides");
			s.totalChangeLaneValueLabel = Label(go, "TotalLaneChanges");
			Button(go, "Back", go, "BackButtonPressed");
			return s;
		}

		LeaderboardsUIState Leaderboards()
		{
			LeaderboardsUIState s = State<LeaderboardsUIState>("Leaderboards");
			GameObject go = s.gameObject;
			GameObject view = Build.Obj("Scores", go);
			// Scores sit in a UIScrollView, and the rows go into its grid.
			s.panel = view.Add<UIScrollView>();
			s.grid = Build.Obj("Grid", view).Add<UIGrid>();
			s.loadingObject = Sprite(go, "Loading", "loading").gameObject;
			GameObject row = Build.Prefab("ScoreRow");
			UILeaderboardItem item = row.Add<UILeaderboardItem>();
			item.positionLabel = Label(row, "Rank");
			item.nicknameLabel = Label(row, "Name");
			item.scoreLabel = Label(row, "Score");
			s.uiLeaderboardItemPrefab = row;
			GameObject next = Build.Prefab("NextPage");
			// The page buttons get only a function name and no target.
			next.Add<UIButtonMessage>().functionName = "NextButtonPressed";
			Label(next, "Caption", "Next");
			s.uiLeaderboardNextItemPrefab = next;
			GameObject prev = Build.Prefab("PreviousPage");
			prev.Add<UIButtonMessage>().functionName = "PrevButtonPressed";
			Label(prev, "Caption", "Previous");
			s.uiLeaderboardPrevItemPrefab = prev;
			// Group 1 picks Daily, Weekly or Overall, with Overall on at start. Group 2 picks
			// Global or Friends, with Global on at start.
			Toggle(go, "Daily", go, "OnDailyButtonPressed", 1);
			Toggle(go, "Weekly", go, "OnWeeklyButtonPressed", 1);
			Toggle(go, "Overall", go, "OnOverallButtonPressed", 1, true);
			Toggle(go, "Global", go, "OnGlobalButtonPressed", 2, true);
			Toggle(go, "Friends", go, "OnFriendsButtonPressed", 2);
			Button(go, "Back", go, "BackButtonPressed");
			Button(go, "GooglePlay", go, "GooglePlayButtonPressed");
			return s;
		}

		// The unlock screen: one fixed row per unlock item; a row's name is the target that sorts it
		// first, its itemID the store item it sells.
		BuyXUIState BuyUnlock()
		{
			BuyXUIState s = State<BuyXUIState>("BuyUnlock");
			GameObject go = s.gameObject;
			s.panel = go.Add<UIPanel>();
			s.loadingObject = Sprite(go, "Loading", "loading").gameObject;
			GameObject view = Build.Obj("Items", go);
			view.Add<UIScrollView>();
			GameObject list = Build.Obj("List", view);
			Items items = list.Add<Items>();
			// Rows are 120 high. topItem is the all-unlock row, the only one with a premium
			// threshold, 2; the rows' itemIDs match Store's unlock localIDs.
			items.itemHeight = 120f;
			items.topItem = UnlockItem(list, s.panel, "all", "unlock#all", 2);
			UnlockItem(list, s.panel, "branches", "environment#branches", 0);
			UnlockItem(list, s.panel, "savannah", "environment#savannah", 0);
			Button(go, "Back", go, "BackButtonPressed");
			return s;
		}

		/// <summary>
		/// The row is named after name, and its Buy button reports to the row itself, where Item
		/// lives.
		/// </summary>
		Item UnlockItem(GameObject list, UIPanel panel, string name, string itemID, int premiumThreshold)
		{
			GameObject row = Build.Obj(name, list);
			Item item = row.Add<Item>();
			item.target = panel;
			item.itemID = itemID;
			item.premiumPackTheresold = premiumThreshold;
			item.priceLabel = Label(row, "Price");
			Button(row, "Buy", row, "UnlockButtonPressed");
			return item;
		}

		BuyXUIState BuyFruits()
		{
			BuyXUIState s = State<BuyXUIState>("BuyFruits");
			GameObject go = s.gameObject;
			s.panel = go.Add<UIPanel>();
			s.loadingObject = Sprite(go, "Loading", "loading").gameObject;
			// Fruit packs fill this grid from a row prefab that adds a discount display to the
			// plain shop row.
			s.grid = Build.Obj("Grid", go).Add<UIGrid>();
			GameObject row = ShopRow<UIStoreItem>("FruitPackRow");
			UIStoreItem item = row.GetComponent<UIStoreItem>();
			DiscountContainer discount = Build.Obj("Discount", row).Add<DiscountContainer>();
			discount._amount = Label(discount.gameObject, "Amount");
			discount._text = Label(discount.gameObject, "Text");
			item.discoutContainer = discount;
			s.uiSingleSlotPrefab = row;
			Button(go, "Back", go, "BackButtonPressed");
			return s;
		}

		ChangeEnvironmentUIState ChangeEnvironment()
		{
			ChangeEnvironmentUIState s = State<ChangeEnvironmentUIState>("ChangeEnvironment");
			s.label = Label(s.gameObject, "Progress");
			s.splash = Sprite(s.gameObject, "Splash", "loading_environment");
			return s;
		}

		TutorialUI Tutorial()
		{
			// Tutorial, confirm and message boxes start inactive under the root. They are not
			// UIStates, so they get no screen clips.
			GameObject go = Build.Obj("Tutorial", root).Inactive();
			TutorialUI t = go.Add<TutorialUI>();
			GameObject arrow = Build.Obj("Arrow", go);
			// Four looping arrow clips, one for each swipe direction.
			t.arrow = Build.Animated(arrow, Build.Clip("ArrowSwipeRight", 1f, WrapMode.Loop), Build.Clip("ArrowSwipeLeft", 1f, WrapMode.Loop), Build.Clip("ArrowSwipeUp", 1f, WrapMode.Loop), Build.Clip("ArrowSwipeDown", 1f, WrapMode.Loop));
			t.textLabel = Label(go, "Text");
			t.pauseButton = _pauseButton;
			return t;
		}

		ConfirmUI Confirm()
		{
			GameObject go = Build.Obj("Confirm", root).Inactive();
			ConfirmUI c = go.Add<ConfirmUI>();
			c.label = Label(go, "Text");
			Button(go, "Yes", go, "YesButtonPressed");
			Button(go, "No", go, "NoButtonPressed");
			return c;
		}

		MessageUI Message()
		{
			GameObject go = Build.Obj("Message", root).Inactive();
			MessageUI m = go.Add<MessageUI>();
			m.label = Label(go, "Text");
			Button(go, "OK", go, "OkButtonPressed");
			return m;
		}

		// Slides in and out by its own clips, which fade its panel.
		FruitWidget FruitWidget()
		{
			GameObject go = Build.Obj("FruitWidget", root);
			FruitWidget w = go.Add<FruitWidget>();
			// Alpha starts at 0, so the widget is invisible until OpenFruitWidget plays. Unlike
			// the boxes above, it stays active.
			go.Add<UIPanel>().alpha = 0f;
			AnimationClip open = Build.Clip("OpenFruitWidget", 0.25f);
			// The empty path animates the UIPanel on this object: open takes alpha from 0 to 1
			// over 0.25 s, and close takes it from 1 to 0.
			open.SetCurve("", typeof(UIPanel), "alpha", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(0.25f, 1f)));
			AnimationClip close = Build.Clip("CloseFruitWidget", 0.25f);
			close.SetCurve("", typeof(UIPanel), "alpha", new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(0.25f, 0f)));
			Build.Animated(go, open, close);
			w.label = Label(go, "Count");
			// Plus calls ShowBuyFruits on the widget's own object.
			w.plusButton = Button(go, "Plus", go, "ShowBuyFruits");
			return w;
		}
	}
}
