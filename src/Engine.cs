using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;

/// <summary>
/// Base of the scene's scripts: each finds the others through these properties, which look the
/// object up in the scene and look again once it is destroyed.
/// </summary>
public class Engine : MonoBehaviour
{
    static Game _game;
    static InterfaceManager _interfaceManager;
    static PanelManager _panelManager;
    static Assets.Scripts.MonoBehaviour.SettingsManager _settingsManager;
    static MonstersManager _monstersManager;
    static TaskScheduler _taskScheduler;
    static Timer _timer;
    static WaterSimulator _waterSimulator;
    static LightSwitch _lightSwitch;
    static List<LevelBase> _levels;

    public static Game Game { get { return Find(ref _game); } }
    public static InterfaceManager InterfaceManager { get { return Find(ref _interfaceManager); } }
    public static PanelManager PanelManager { get { return Find(ref _panelManager); } }
    public static Assets.Scripts.MonoBehaviour.SettingsManager SettingsManager { get { return Find(ref _settingsManager); } }
    public static MonstersManager MonstersManager { get { return Find(ref _monstersManager); } }
    public static TaskScheduler TaskScheduler { get { return Find(ref _taskScheduler); } }
    public static Timer Timer { get { return Find(ref _timer); } }
    public static WaterSimulator WaterSimulator { get { return Find(ref _waterSimulator); } }
    public static LightSwitch LightSwitch { get { return Find(ref _lightSwitch); } }

    /// <summary>
    /// The same list is handed out on every call, since callers sort it in place and then index
    /// it.
    /// </summary>
    public static List<LevelBase> Levels
    {
        get
        {
            if (_levels == null || _levels.Any(i => i == null))
                _levels = Finder.FindObjectsOfType<LevelBase>().ToList();
            return _levels;
        }
    }

    static T Find<T>(ref T found) where T : Object
    {
        if (found == null)
            found = Finder.FindObjectOfType<T>();
        return found;
    }

    public static void Pause()
    {
        Time.timeScale = 0;
    }

    public static void Resume()
    {
        Time.timeScale = 1;
    }

    public static void SetPerformance(PhysXQuality quality)
    {
        Time.fixedDeltaTime = quality == PhysXQuality.Low ? 0.04f : quality == PhysXQuality.Medium ? 0.02f : 0.01f;
    }

    /// <summary>
    /// Each step is a quarter of full light, from black to white.
    /// </summary>
    public static void SetBrightness(Brightness brightness)
    {
        var value = 0.25f * (int)brightness;
        RenderSettings.ambientLight = new Color(value, value, value, 1);
    }
}
