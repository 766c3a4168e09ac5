/*
 * Passes press and release to the MouseDown and MouseUp subscribers, but only while the nearest
 * TweenPanel above it is displayed, and records the current pressed state.
 */
using Assets.Scripts.Helpers;
using UnityEngine;
using System;
using System.Linq;

public class GameButton : MonoBehaviour
{
	/// <summary>
	/// Both events start with an empty handler, so raising them with no subscribers does not throw.
	/// </summary>
	public event Action MouseDown = () => { };
	public event Action MouseUp = () => { };
	[HideInInspector]
	public bool Pressed;
	private TweenPanel _panel;


	public void Start()
	{
		var parent = transform.parent;
		// Climbs at most 100 ancestors looking for the enclosing panel; OnPress reads it, so Start
		// must run first.
		for (var i = 0; _panel == null && i < 100; i++)
		{
			_panel = parent.GetComponent<TweenPanel>();
			parent = parent.parent;
		}

		Contract.Assert(_panel != null);
	}

	public void OnPress(bool down)
	{
		if (!_panel.Displayed)
			return;

		Pressed = down;

		if (down)
		{
			MouseDown();
		}
		else
		{
			MouseUp();
		}
	}

	public UISprite Icon
	{
		get { return GetComponentsInChildren<UISprite>().Single(i => i.name == "Icon"); }
	}

	public UISprite Background
	{
		get { return GetComponentsInChildren<UISprite>().Single(i => i.name == "Background"); }
	}
}
