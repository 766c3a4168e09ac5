/*
 * Assert throws a plain Exception whose message starts with "Assertion failed: " when the
 * condition is false; Hang instead sets the game state to Error and passes the exception to the
 * interface manager's ShowError.
 */
using System;
using Assets.Scripts.Enums;

namespace Assets.Scripts.Helpers
{
    public static class Contract
    {
        public static void Assert(bool condition)
        {
            Assert(condition, string.Empty);
        }

        public static void Assert(bool condition, string message)
        {
            if (!condition)
                throw new Exception(string.Format("Assertion failed: {0}", message));
        }

        /// <summary>
        /// Stops the game and shows the error dialog, whose buttons quit.
        /// </summary>
        public static void Hang(Exception exception)
        {
            Engine.Game.State = GameState.Error;
            Engine.InterfaceManager.ShowError(exception);
        }
    }
}
