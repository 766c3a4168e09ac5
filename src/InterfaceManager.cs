/*
 * Drives the in-game menus. At Start it wires each button's events to handlers, builds the level
 * grid and runs the splash before the start panel appears. Handlers switch panels through
 * PanelManager and move the game between running and paused by setting Game.State alongside Pause
 * and Resume. One confirm panel serves the restart, stop and error prompts: known handlers are
 * cleared before new ones are added. The score screen and the level buttons both derive their
 * stars from the saved per-level highscores in Profile. Floating score texts and waves appear at
 * bubble positions mapped from the main camera to the UI camera.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

public class InterfaceManager : Engine
{
	public UILabel SplashText;
	public GameObject ProgressBar;

	public GameButton LevelButtonBack;

	public GameButton ScoreButton;
	public UILabel ScoreLabel;
	public UILabel TargetLabel;

	public GameButton RestartButton;
	public GameButton ContinueButton;
	public GameButton AbortButton;

	public GameButton ShowScoresButton;
	public GameButton MenuButton;
	public GameButton ReplayButton;
	public GameButton ExitScoresButton;

	public UILabel ConfirmMessage;
	public GameButton YesButton;
	public GameButton NoButton;

	public Transform ActionScoreAnchor;
	public GameButton RateButton;
	public GameObject MenuBackgound;

	public UILabel ScoreText;
	public UILabel BestScoreText;

	/// <summary>
	/// Counts failed results in a row. A win resets it, and so does any start from the level grid;
	/// each failed score screen adds one.
	/// </summary>
	public static int Retries = 0;

	public void Start()
	{
		LevelButtonBack.MouseUp += PanelManager.GoBack;
		ContinueButton.MouseUp += ResumeGame;
		AbortButton.MouseUp += TryStopGame;
		MenuButton.MouseUp += CompleteGame;
		RestartButton.MouseUp += TryRestartGame;
		ReplayButton.MouseUp += ReplayGame;
		ShowScoresButton.MouseUp += ShowHighscores;
		ScoreButton.MouseDown += PauseGame;
		RateButton.MouseUp += GoRate;
		ExitScoresButton.MouseUp += PanelManager.GoBack;

		RefreshLevelPanel();

		PanelManager.ShowPanelImmediately(IngamePanel.Splash);

		// The splash lasts 1 s in debug mode and 2 s otherwise. The progress bar finishes 0.5 s
		// earlier, e.g. at 1.5 s of a 2 s splash, so it is full before GameReady shows the start
		// panel.
		var seconds = Settings.DebugMode ? 1 : 2f;
		TaskScheduler.CreateTask(GameReady, seconds);
		ShowSplash(seconds - 0.5f);
	}

	private static void GoRate()
	{
		Application.OpenURL("market://details?id=com.JuicyBubbles");
	}

	public void OnApplicationPause(bool pause)
	{
		// Only going into pause matters, and only a running game gets the pause panel; every other
		// state keeps its current panel.
		if (pause == false)
			return;

		if (Game.State == GameState.Running)
		{
			InterfaceManager.PauseGame();
		}
	}

	public void UpdateScore()
	{
		ScoreLabel.SetLocalizedText(string.Format("{0}", Game.GameData.Score));
	}

	public void UpdateTargetScore()
	{
		int target;

		var highscore = 0;
		if (Profile.Highscores.ContainsKey(Game.ActiveLevel.Id))
		{
			highscore = Profile.Highscores[Game.ActiveLevel.Id];
		}

		// Picks the next goal. Once the highscore beats the third target, the highscore itself is
		// the goal; otherwise the goal is the target above the highest one that the highscore or
		// the current score has passed. With targets 100/200/300, a highscore of 150 and a score
		// of 50 give 200, while a highscore of 350 gives 350.
		if (highscore > Game.ActiveLevel.TargetScore3)
		{
			target = highscore;
		}
		else if (highscore > Game.ActiveLevel.TargetScore2 || Game.GameData.Score > Game.ActiveLevel.TargetScore2)
		{
			target = Game.ActiveLevel.TargetScore3;
		}
		else if (highscore > Game.ActiveLevel.TargetScore1 || Game.GameData.Score > Game.ActiveLevel.TargetScore1)
		{
			target = Game.ActiveLevel.TargetScore2;
		}
		else
		{
			target = Game.ActiveLevel.TargetScore1;
		}

		TargetLabel.SetLocalizedText(string.Format("/{0}", target));
	}

	public void ShowCurrentScore(int score, int max, LevelId levelId, int targetScore1, int targetScore2, int targetScore3)
	{
		PanelManager.ShowPanel(IngamePanel.Score);

		// Reaching the first target counts as a win. It decides the score colour, whether Retries
		// resets or grows, happy or sad monsters, and the menu button colour.
		var win = score >= targetScore1;
		ScoreText.SetLocalizedText(Convert.ToString(score));
		ScoreText.color = !win ? GameColor.Red : GameColor.Green;
		// A max of 0 is treated as no best yet and shown as "?".
		BestScoreText.SetLocalizedText(max == 0 ? "?" : Convert.ToString(max));

		// Stars animate only on a win that equals or beats max.
		UpdateStars(levelId, PanelManager.ScorePanel.gameObject, targetScore1, targetScore2, targetScore3, 48, win && (score >= max));

		Retries = win ? 0 : Retries + 1;

		if (win)
		{
			MonstersManager.ShowHappyMonstersVertical();
		}
		else
		{
			MonstersManager.ShowSadMonstersVertical();
		}

		// An ad is queued only when five minutes have passed since the stored ad time and one is
		// ready. The new time is saved before the show, which runs after 0.5 s.
		if (DateTime.UtcNow > Profile.ShowAdTime.AddMinutes(5) && AdBuddizBinding.IsReadyToShowAd())
		{
			Profile.ShowAdTime = DateTime.UtcNow;
			Profile.Save();
			TaskScheduler.CreateTask(AdBuddizBinding.ShowAd, 0.5f);
		}

		UpdateScorePanel(true, win);
	}

	private void ShowHighscores()
	{
		// This overload is reached from the pause menu, so the game must already be paused; it
		// shows the active level's stored best without a current score.
		Contract.Assert(Game.State == GameState.Paused);
		ShowHighscores(Game.ActiveLevel.Id, Game.ActiveLevel.TargetScore1, Game.ActiveLevel.TargetScore2, Game.ActiveLevel.TargetScore3);
	}

	private void ShowHighscores(LevelId levelId, int targetScore1, int targetScore2, int targetScore3)
	{
		PanelManager.ShowPanel(IngamePanel.Score);

		// Browsing mode hides the result buttons and shows only exit. Stars never animate here,
		// and the score reads "?" in white.
		UpdateScorePanel(false, false);

		UpdateStars(levelId, PanelManager.ScorePanel.gameObject, targetScore1, targetScore2, targetScore3, 48, false);

		ScoreText.color = Color.white;
		ScoreText.SetLocalizedText("?");
		BestScoreText.SetLocalizedText(Profile.Highscores.ContainsKey(levelId) ? Convert.ToString(Profile.Highscores[levelId]) : "?");
	}

	private void UpdateScorePanel(bool showButtons, bool levelPassed)
	{
		// Result mode shows menu, replay and rate and hides exit; browsing mode does the reverse
		// and leaves the menu button colour alone.
		MenuButton.gameObject.SetActive(showButtons);
		ReplayButton.gameObject.SetActive(showButtons);
		ExitScoresButton.gameObject.SetActive(!showButtons);
		RateButton.gameObject.SetActive(showButtons);

		if (showButtons == false)
			return;

		MenuButton.Background.color = levelPassed ? GameColor.Green : GameColor.Red;
	}

	public void CreateActionScore(string text, Vector3 bubblePosition, float delay)
	{
		// Both cameras are looked up by name on every call; Single throws unless exactly one
		// camera matches each name.
		var camera = Finder.FindObjectsOfType<Camera>().Single(i => i.name == "MainCamera");
		var uiCamera = Finder.FindObjectsOfType<Camera>().Single(i => i.name == "Camera");

		// Viewport coordinates run from 0 to 1 across the main camera's view, so the same point
		// can be placed through the UI camera.
		var screenPoint = camera.WorldToViewportPoint(bubblePosition);

		// ensure panel is visible
		screenPoint.x = Mathf.Max(screenPoint.x, 0.1f);
		// A bubble at viewport x 0.97 is pulled in to 0.9 and one at -0.2 to 0.1, which keeps the
		// text a tenth of the screen away from each edge.
		screenPoint.x = Mathf.Min(screenPoint.x, 0.9f);
		screenPoint.y = Mathf.Max(0.1f, screenPoint.y);
		screenPoint.y = Mathf.Min(0.9f, screenPoint.y);

		var worldPoint = uiCamera.ViewportToWorldPoint(screenPoint);

		var actionScore = PrefabsHelper.InstantiateActionScore();
		actionScore.transform.parent = ActionScoreAnchor;
		actionScore.transform.position = new Vector3(worldPoint.x, worldPoint.y, 0);
		actionScore.transform.localScale = Vector3.one;

		actionScore.GetComponentInChildren<UILabel>().SetLocalizedText(text);

		// The text rises 100 local units over delay. It starts fading at half of delay, fades for
		// the remaining half and is destroyed at delay; with delay 1, the fade runs from 0.5 s to
		// 1 s.
		TweenPosition.Begin(actionScore, delay, actionScore.transform.localPosition + new Vector3(0, 100));
		TaskScheduler.CreateTask(() => TweenAlpha.Begin(actionScore, delay / 2, 0), delay / 2);
		Destroy(actionScore, delay);
	}

	public void CreateWave(Vector3 bubblePosition, float delay)
	{
		var camera = Finder.FindObjectsOfType<Camera>().Single(i => i.name == "MainCamera");
		var uiCamera = Finder.FindObjectsOfType<Camera>().Single(i => i.name == "Camera");

		var screenPoint = camera.WorldToViewportPoint(bubblePosition);
		// Unlike action scores, the wave position is not clamped, so it stays on the bubble even
		// near the edges.
		var worldPoint = uiCamera.ViewportToWorldPoint(screenPoint);

		var wave = PrefabsHelper.InstantiateWave();
		wave.transform.parent = ActionScoreAnchor;
		wave.transform.position = new Vector3(worldPoint.x, worldPoint.y, 0);
		// Starts at scale 20 and grows to 400 on x and y over delay, while turning 90 degrees
		// about z and fading out; it is then destroyed.
		wave.transform.localScale = 20 * Vector3.one;

		TweenScale.Begin(wave.gameObject, delay, 20 * 20 * Vector2.one);
		TweenRotation.Begin(wave.gameObject, delay, Quaternion.Euler(0, 0, 90));
		TweenAlpha.Begin(wave.gameObject, delay, 0);

		Destroy(wave, delay);
	}

	public void ShowError(Exception exception)
	{
		// An exception that was created but never thrown has no stack trace, so the current call
		// stack is appended in its place.
		var msg = exception.StackTrace == null ?
			string.Format("{0}{1}{2}", exception, Environment.NewLine, new System.Diagnostics.StackTrace()) :
			string.Format("{0}", exception);

		msg += string.Format(
			"{0}{0}SystemInfo: " +
			"operatingSystem={1}, " +
			"processorType={2}, " +
			"processorCount={3}, " +
			"systemMemorySize={4}, " +
			"graphicsDeviceName={5}, " +
			"graphicsMemorySize={6}, " +
			"systemLanguage={7}",
			Environment.NewLine,
			SystemInfo.operatingSystem,
			SystemInfo.processorType,
			SystemInfo.processorCount,
			SystemInfo.systemMemorySize,
			SystemInfo.graphicsDeviceName,
			SystemInfo.graphicsMemorySize,
			Application.systemLanguage);

		Debug.Log(msg);

		PanelManager.ShowPanel(IngamePanel.Confirm);
		ConfirmMessage.SetLocalizedText("%error%");

		// Known confirm handlers are removed first, so the error prompt cannot also restart, stop
		// or reset; both answers then quit the application.
		UnsubscribeConfirmPanel();

		NoButton.MouseDown += Application.Quit;
		YesButton.MouseDown += Application.Quit;
	}

	public void PauseGame()
	{
		PanelManager.ShowPanel(IngamePanel.Pause);
		Pause();
		// The state changes after the pause panel and the Pause call, so GoBack and
		// OnApplicationPause see Paused from then on.
		Game.State = GameState.Paused;
	}

	public void ResumeGame()
	{
		PanelManager.ShowPanel(IngamePanel.Game);
		Resume();
		// Game.State goes back to Running only after 0.2 s, so it still reads Paused during that
		// window.
		TaskScheduler.CreateTask(() => { Game.State = GameState.Running; }, 0.2f);
		PanelManager.SwitchDarkness(false, 0.9f);
	}

	public void ShowSettings()
	{
		PanelManager.ShowPanel(IngamePanel.Settings);
	}

	public void RefreshLevelPanel()
	{
		// The panel is activated for the rebuild because GetComponentsInChildren skips inactive
		// objects by default, which would leave the old buttons unfound. It is deactivated again
		// at the end.
		PanelManager.LevelPanel.gameObject.SetActive(true);
		const int width = 4;

		var levelButtonAnchor = new Vector2(-180, 400);
		var levelButtonStep = new Vector2(120, -140);

		// Every UIButton except the back button is removed before the new buttons are built, so
		// repeated refreshes do not stack buttons.
		var oldButtons = PanelManager.LevelPanel.GetComponentsInChildren<UIButton>().Where(i => i.GetComponent<GameButton>() != LevelButtonBack);
		foreach (var oldButton in oldButtons)
		{
			Destroy(oldButton.gameObject);
		}

		// Sorting by Progress sets the grid order, so button index follows unlock order.
		Levels.Sort((x, y) => x.Progress.CompareTo(y.Progress));

		for (var i = 0; i < Levels.Count(); i++)
		{
			var progress = Levels[i].Progress;
			var levelId = Levels[i].Id;
			var levelName = levelId.ToString();
			var button = PrefabsHelper.InstantiateLevelButton();
			button.name = levelName + "LevelButton";
			button.transform.parent = PanelManager.LevelPanel.transform;
			button.transform.localScale = Vector3.one;
			// Buttons fill rows of four from (-180, 400), stepping 120 right and 140 down. Index 5
			// falls in column 1, row 1, which is (-60, 260).
			button.transform.localPosition = new Vector3(levelButtonAnchor.x + levelButtonStep.x * (i % width), levelButtonAnchor.y + Mathf.Floor(i / ((float)width)) * levelButtonStep.y, 0);
			// progress and levelId are declared inside the loop, so each handler captures the
			// values of its own level.
			button.GetComponent<GameButton>().MouseUp += () => StartGame(progress, levelId);
			button.GetComponent<GameButton>().Icon.spriteName = levelName;

			if (!Settings.DebugMode)
			{
				// Outside debug mode a level is clickable only once the profile's progress reaches
				// the level's progress.
				button.GetComponent<UIButton>().isEnabled = Profile.Progress >= Levels[i].Progress;
			}

			if (Levels[i].Progress == Profile.Progress)
			{
				button.GetComponent<GameButton>().Background.color = GameColor.Green;
			}

			UpdateStars(
				levelId,
				button,
				Levels[i].TargetScore1,
				Levels[i].TargetScore2,
				Levels[i].TargetScore3,
				24,
				false);
		}

		PanelManager.LevelPanel.gameObject.SetActive(false);
	}

	private static void GameReady()
	{
		AudioPlayer.VolumeEffects = Profile.VolumeEffects;
		AudioPlayer.VolumeMusic = Profile.VolumeMusic;
		AudioPlayer.PlayMusic();

		PanelManager.ShowPanel(IngamePanel.Start);
	}

	private static void UpdateStars(LevelId levelId, GameObject parent, int targetScore1, int targetScore2, int targetScore3, float size, bool animate)
	{
		var targets = new[] { targetScore1, targetScore2, targetScore3 };
		UISprite gold = null;

		for (var i = 0; i < targets.Length; i++)
		{
			// Target i maps to the child sprite Star1 to Star3. A star lights when the saved
			// highscore reaches its target, and gold ends up as the last lit star in that order.
			var star = parent.GetComponentsInChildren<UISprite>().Single(j => j.name == "Star" + (i + 1));

			if (Profile.Highscores.ContainsKey(levelId) && Profile.Highscores[levelId] >= targets[i])
			{
				star.spriteName = "Star";
				star.color = Color.white;
				gold = star;
			}
			else
			{
				star.spriteName = "StarInactive";
				star.color = new Color(1, 1, 1, 0.7058824f);
			}

			star.transform.localScale = size * Vector3.one;
		}

		if (gold != null && animate)
		{
			// After 1 s the gold star grows to 1.4 times size, e.g. from 48 to 67.2.
			TaskScheduler.CreateTask(() => TweenScale.Begin(gold.gameObject, 0.4f, 1.4f * size * Vector3.one), 1f);
		}
	}

	private void StartGame(int progress, LevelId id)
	{
		// Retries is reset before the lock check, so even an ignored start clears it. Outside
		// debug mode a level whose progress is above the profile's is not started.
		Retries = 0;

		if (!Settings.DebugMode && Profile.Progress < progress)
			return;

		PanelManager.ShowPanel(IngamePanel.Game);
		Game.StartGame(id);
	}

	private void TryRestartGame()
	{
		PanelManager.ShowPanel(IngamePanel.Confirm);
		// Handlers from any earlier prompt are removed, so only this prompt's pair fires; No
		// returns to the pause panel.
		UnsubscribeConfirmPanel();
		NoButton.MouseDown += PauseGame;
		YesButton.MouseDown += RestartGameConfirm;
		ConfirmMessage.SetLocalizedText("%restart%");
	}

	private void TryStopGame()
	{
		PanelManager.ShowPanel(IngamePanel.Confirm);
		UnsubscribeConfirmPanel();
		NoButton.MouseDown += PauseGame;
		YesButton.MouseDown += StopGameConfirm;
		ConfirmMessage.SetLocalizedText("%playanother%");
	}

	/// <summary>
	/// Removes each handler that the restart, stop and settings prompts attach; removing a handler
	/// that is not attached has no effect.
	/// </summary>
	public void UnsubscribeConfirmPanel()
	{
		NoButton.MouseDown -= PauseGame;
		NoButton.MouseDown -= ShowSettings;
		YesButton.MouseDown -= Engine.SettingsManager.ResetScoresConfirm;
		YesButton.MouseDown -= RestartGameConfirm;
		YesButton.MouseDown -= StopGameConfirm;
	}

	private void RestartGameConfirm()
	{
		Game.CleanupGame();
		PanelManager.HidePanels();

		// Panels are hidden at once. After 2 s the same level starts again and is resumed, which
		// brings back the game panel and lifts the darkness.
		TaskScheduler.CreateTask(
			() =>
			{
				Game.StartGame(Game.ActiveLevel.Id);
				ResumeGame();
			}, 2);
	}

	private static void StopGameConfirm()
	{
		Game.CleanupGame();
		PanelManager.HidePanels();

		// After 2 s the level list is shown and the active level is marked inactive.
		TaskScheduler.CreateTask(
			() =>
			{
				PanelManager.ShowPanel(IngamePanel.Levels);
				Game.ActiveLevel.Active = false;
			}, 2);
	}

	private void ReplayGame()
	{
		Game.CleanupGame();
		PanelManager.HidePanels();
		// Unlike the confirmed restart, a replay from the score panel starts again at once,
		// without the 2 s gap.
		Game.StartGame(Game.ActiveLevel.Id);
		ResumeGame();
	}

	private static void CompleteGame()
	{
		Game.CleanupGame();
		Game.ActiveLevel.Active = false;
		PanelManager.ShowPanel(IngamePanel.Levels);
	}

	private void ShowSplash(float delay)
	{
		var scale = ProgressBar.transform.localScale;

		// The bar's x scale is set to zero and tweened back to its set-up scale over delay.
		ProgressBar.transform.localScale = new Vector3(0, scale.y, scale.z);
		TweenScale.Begin(ProgressBar, delay, scale);
	}
}
