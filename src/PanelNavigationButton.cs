/*
 * Adds a GameButton to its object at Start; releasing that button shows the chosen IngamePanel
 * through PanelManager.
 */
using UnityEngine;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;

public class PanelNavigationButton : MonoBehaviour
{
	public IngamePanel IngamePanel;
	public bool Darkness;

	public void Start()
	{
		var button = gameObject.AddComponent<GameButton>();
		button.MouseUp += () => Finder.FindObjectOfType<PanelManager>().ShowPanel(IngamePanel);
	}
}
