/*
 * Runs the settings panel. Start hooks each button's MouseUp to a handler. Each handler moves one
 * Profile value to its next step, saves the profile, applies the value and calls UpdateButtons to
 * redraw the labels. Resetting scores goes through the shared confirm panel: its Yes button runs
 * ResetScoresConfirm and its No button shows the settings again.
 */
using System;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using System.Linq;

namespace Assets.Scripts.MonoBehaviour
{
    public class SettingsManager : Engine
    {
        public GameButton ExitSettingsButton;
        public GameButton ResetButton;
        public GameButton PerformanceButton;
        public GameButton BrightnessButton;
        public GameButton VolumeEffectsButton;
        public GameButton VolumeMusicButton;

        public void Start()
        {
            ResetButton.MouseUp += TryResetScores;
            PerformanceButton.MouseUp += ChangePerformance;
            VolumeEffectsButton.MouseUp += VolumeEffects;
            VolumeMusicButton.MouseUp += VolumeMusic;
            ExitSettingsButton.MouseUp += PanelManager.GoBack;
            BrightnessButton.MouseUp += ChangeBrightness;
        }

        public void UpdateButtons()
        {
            // The reset button is enabled only while the game state is Ready and disabled in every
            // other state.
            ResetButton.GetComponent<UIButton>().isEnabled = Game.State == GameState.Ready;

            // The label shows 25 times the enum's integer value as a percentage, so a value of 2
            // reads 50%, and the %...% tokens go to SetLocalizedText.
            VolumeEffectsButton.GetComponentInChildren<UILabel>()
                .SetLocalizedText("%effects%" + Environment.NewLine + (25 * (int)Profile.VolumeEffects) + "%");
            // The icon drops to alpha 40 when the volume is Volume0 and is fully opaque otherwise.
            // Single throws unless exactly one child sprite is named Icon.
            VolumeEffectsButton.GetComponentsInChildren<UISprite>().Single(i => i.name == "Icon").color =
                Profile.VolumeEffects == Volume.Volume0 ? ColorHelper.GetColor(255, 255, 255, 40) : ColorHelper.GetColor(255, 255, 255, 255);

            VolumeMusicButton.GetComponentInChildren<UILabel>()
                .SetLocalizedText("%music%" + Environment.NewLine + (25 * (int)Profile.VolumeMusic) + "%");
            VolumeMusicButton.GetComponentsInChildren<UISprite>().Single(i => i.name == "Icon").color =
                Profile.VolumeMusic == Volume.Volume0 ? ColorHelper.GetColor(255, 255, 255, 40) : ColorHelper.GetColor(255, 255, 255, 255);

            PerformanceButton.GetComponentInChildren<UILabel>()
                .SetLocalizedText(string.Format("%{0}%{1}%physx%", Profile.PhysXQuality.ToString().ToLower(), Environment.NewLine));

            BrightnessButton.GetComponentInChildren<UILabel>()
                .SetLocalizedText("%brightness%" + Environment.NewLine + (25 * (int)Profile.Brightness) + "%");
        }

        public void ResetScoresConfirm()
        {
            Profile.Progress = 0;
            Profile.Highscores.Clear();
            Profile.Save();

            InterfaceManager.RefreshLevelPanel();
            PanelManager.ShowPanel(IngamePanel.Settings);
        }

        void ChangePerformance()
        {
            // Steps up through the quality values and wraps to Low after High.
            Profile.PhysXQuality = Profile.PhysXQuality + 1 > PhysXQuality.High ? PhysXQuality.Low : Profile.PhysXQuality + 1;
            // The new value is saved first, then applied through SetPerformance, then the labels
            // are refreshed. The brightness and volume handlers use the same save, apply, refresh
            // order.
            Profile.Save();

            SetPerformance(Profile.PhysXQuality);
            UpdateButtons();
        }

        void ChangeBrightness()
        {
            // Wraps to Brightness0 after Brightness100.
            Profile.Brightness = Profile.Brightness + 1 > Brightness.Brightness100 ? Brightness.Brightness0 : Profile.Brightness + 1;
            Profile.Save();

            SetBrightness(Profile.Brightness);
            UpdateButtons();
        }

        void TryResetScores()
        {
            // The confirm panel's buttons are rewired on every prompt, and UnsubscribeConfirmPanel
            // runs before the new MouseDown handlers are added.
            PanelManager.ShowPanel(IngamePanel.Confirm);
            InterfaceManager.UnsubscribeConfirmPanel();
            InterfaceManager.NoButton.MouseDown += InterfaceManager.ShowSettings;
            InterfaceManager.YesButton.MouseDown += ResetScoresConfirm;
            InterfaceManager.ConfirmMessage.SetLocalizedText("%reset?%");
        }

        void VolumeEffects()
        {
            // This test is for equality with Volume100, so the step after Volume100 is Volume0.
            Profile.VolumeEffects = Profile.VolumeEffects == Volume.Volume100 ? Volume.Volume0 : Profile.VolumeEffects + 1;
            Profile.Save();

            AudioPlayer.VolumeEffects = Profile.VolumeEffects;
            UpdateButtons();
        }

        void VolumeMusic()
        {
            Profile.VolumeMusic = Profile.VolumeMusic == Volume.Volume100 ? Volume.Volume0 : Profile.VolumeMusic + 1;
            Profile.Save();

            AudioPlayer.VolumeMusic = Profile.VolumeMusic;
            UpdateButtons();
        }
    }
}
