/*
 * Builds game objects in code in place of prefab assets: a bubble with physics, a light and a
 * halo, a score pop-up label, a wave sprite and a level button with its sprites. Each method makes
 * a new root GameObject with no parent and returns it for the caller to place.
 */
using Assets.Scripts.Enums;
using UnityEngine;

namespace Assets.Scripts.Helpers
{
    /// <summary>
    /// Builds the game's prefabs.
    /// </summary>
    public static class PrefabsHelper
    {
        /// <summary>
        /// A bubble carries a light that is off and a halo; a magnet also pulls its fruit.
        /// </summary>
        public static GameObject InstantiateBubble(BubbleType type, BubbleAbility ability)
        {
            // The object is named after the type, e.g. Apple gives "AppleBubble".
            var gameObject = new GameObject(string.Format("{0}Bubble", type));
            var bubble = gameObject.AddComponent<Bubble>();
            bubble.Type = type;
            bubble.Ability = ability;
            gameObject.AddComponent<Rigidbody>();
            gameObject.AddComponent<SphereCollider>().radius = 0.5f;
            // The light is added switched off, and the Halo component sits on a separate child
            // object.
            gameObject.AddComponent<Light>().enabled = false;

            var halo = new GameObject("Halo");
            halo.transform.parent = gameObject.transform;
            halo.AddComponent<Halo>();

            // Only the Magneto ability adds BubbleMagneto.
            if (ability == BubbleAbility.Magneto)
                gameObject.AddComponent<BubbleMagneto>();
            return gameObject;
        }

        public static GameObject InstantiateActionScore()
        {
            var gameObject = new GameObject("ActionScore");
            gameObject.AddComponent<UILabel>();
            return gameObject;
        }

        public static GameObject InstantiateWave()
        {
            var gameObject = new GameObject("Wave");
            gameObject.AddComponent<UISprite>().spriteName = "Wave";
            return gameObject;
        }

        public static GameObject InstantiateLevelButton()
        {
            var gameObject = new GameObject("LevelButton");
            gameObject.AddComponent<GameButton>();
            gameObject.AddComponent<UIButton>();
            // Five child sprites whose spriteName equals their object name; Describe leaves out
            // the one named Background.
            foreach (var name in new[] { "Icon", "Background", "Star1", "Star2", "Star3" })
            {
                var sprite = new GameObject(name);
                sprite.transform.parent = gameObject.transform;
                sprite.AddComponent<UISprite>().spriteName = name;
            }
            return gameObject;
        }
    }
}
