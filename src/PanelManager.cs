/*
 * Controls which TweenPanels are visible. ShowPanel maps a panel choice to the panels to show,
 * hides every other displayed panel and shows the chosen ones. It then refreshes their labels and
 * matches the monsters, darkness and settings buttons to the choice. Hidden panels are deactivated
 * once their hide time has passed. Update sends Escape to GoBack, which uses the displayed panels
 * and Game.State to choose where to go.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

public  class PanelManager : Engine
{
	public TweenPanel SplashPanel;
	public TweenPanel StartPanel;
	public TweenPanel SettingsPanel;
	public TweenPanel LevelPanel;
	public TweenPanel GamePanel;
	public TweenPanel PausePanel;
	public TweenPanel ScorePanel;
	public TweenPanel ConfirmPanel;
	public TweenPanel CreditsPanel;

	public GameObject Darkness;

	public void Start()
	{
		SwitchDarkness(true, 0.9f);
	}

	public void Update()
	{
		if (!InputHelper.EscapeMouseUp)
			return;

		GoBack();
	}

	public void ShowPanel(IngamePanel panel)
	{
		ShowPanel(false, panel);
	}

	public void ShowPanelImmediately(IngamePanel panel)
	{
		ShowPanel(true, panel);
	}

	public void HidePanels()
	{
		HidePanels(false, Panels);
	}


	private IEnumerable<TweenPanel> Panels
	{
		// Lists every managed panel; ShowPanel hides each of these that was not chosen.
		get { return new[] { SplashPanel, StartPanel, SettingsPanel, ConfirmPanel, LevelPanel, GamePanel, PausePanel, ScorePanel, CreditsPanel }; }
	}

	private void ShowPanel(bool immediately, IngamePanel panel)
	{
		var panels = new List<TweenPanel>();

		// Every choice except Game darkens the background, and Settings also shows the credits
		// panel. A value not listed here throws.
		switch (panel)
		{
			case IngamePanel.Splash:
				SwitchDarkness(true, 0.9f);
				panels.Add(SplashPanel);
				break;

			case IngamePanel.Start:
				SwitchDarkness(true, 0.9f);
				panels.Add(StartPanel);
				break;

			case IngamePanel.Settings:
				SwitchDarkness(true, 0.9f);
				panels.Add(SettingsPanel);
				panels.Add(CreditsPanel);
				break;

			case IngamePanel.Levels:
				SwitchDarkness(true, 0.9f);
				panels.Add(LevelPanel);
				break;

			case IngamePanel.Game:
				panels.Add(GamePanel);
				break;

			case IngamePanel.Pause:
				SwitchDarkness(true, 0.9f);
				panels.Add(PausePanel);
				break;

			case IngamePanel.Score:
				SwitchDarkness(true, 0.9f);
				panels.Add(ScorePanel);
				break;

			case IngamePanel.Confirm:
				SwitchDarkness(true, 0.9f);
				panels.Add(ConfirmPanel);
				break;

			default:
				throw new Exception();
		}

		var hiddenPanels = Panels.Except(panels);
		HidePanels(immediately, hiddenPanels);

		foreach (var p in panels)
		{
			p.gameObject.SetActive(true);
			// An immediate show uses a duration of 0; otherwise the panel's own timeout applies.
			p.Show(immediately ? 0 : p.DefaultTimeout);

			// Each label is set again from its own text, so localized lookups are applied anew
			// whenever the panel appears.
			p.GetComponentsInChildren<UILabel>().ToList().ForEach(i => i.SetLocalizedText(i.text));
		}

		switch (panel)
		{
			case IngamePanel.Start:
			case IngamePanel.Pause:
				MonstersManager.ShowRandomMonstersVertical();
				break;
			
			case IngamePanel.Settings:
				MonstersManager.ShowRandomMonstersHorizontal();
				break;
			
			default:
				MonstersManager.HideMonsters();
				break;
		}

		if (panel == IngamePanel.Settings)
		{
			SettingsManager.UpdateButtons();
		}
	}

	private static void HidePanels(bool immediately, IEnumerable<TweenPanel> panels)
	{
		// Only displayed panels are hidden. Deactivation waits until the hide is over and is
		// skipped if the panel was shown again in the meantime.
		foreach (var p in panels.Where(i => i.Displayed))
		{
			p.Hide(immediately ? 0 : p.DefaultTimeout);
			TaskScheduler.CreateTask(() =>
				{
					if (!p.Displayed)
					{
						p.gameObject.SetActive(false);
					}
				}, immediately ? 0 : p.DefaultTimeout);
		}
	}

	public void GoBack()
	{
		// Checks run top-down and the first match wins. Start quits, levels returns to start,
		// confirm goes to settings when Ready or to pause when Paused, settings goes to start or
		// pause in the same way, and a running game pauses.
		if (StartPanel.Displayed)
		{
			Application.Quit();
		}
		else if (LevelPanel.Displayed)
		{
			ShowPanel(IngamePanel.Start);
		}
		else if (ConfirmPanel.Displayed)
		{
			switch (Game.State)
			{
				case GameState.Ready:
					InterfaceManager.ShowSettings();
					break;
				case GameState.Paused:
					InterfaceManager.PauseGame();
					break;
			}
		}
		else if (SettingsPanel.Displayed)
		{
			switch (Game.State)
			{
				case GameState.Ready:
					ShowPanel(IngamePanel.Start);
					break;
				case GameState.Paused:
					InterfaceManager.PauseGame();
					break;
			}
		}
		else if (GamePanel.Displayed && Game.State == GameState.Running)
		{
			InterfaceManager.PauseGame();
		}
		else if (Game.State == GameState.Paused)
		{
			// While paused, the pause panel resumes the game and the score panel goes back to the
			// pause panel.
			if (PausePanel.Displayed)
			{
				InterfaceManager.ResumeGame();
			}
			else if (ScorePanel.Displayed)
			{
				ShowPanel(IngamePanel.Pause);
			}
		}
	}

	public void SwitchDarkness(bool darkness, float value = 0.9f)
	{
		// Fades the darkness overlay to value, or to clear, over 0.2 s.
		TweenAlpha.Begin(Darkness, 0.2f, darkness ? value : 0f);
	}
}
