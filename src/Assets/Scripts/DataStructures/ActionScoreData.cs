/*
 * Groups a score amount, its display text and an explosion value.
 */
namespace Assets.Scripts.DataStructures
{
    public struct ActionScoreData
    {
        public int Score;
        public string Text;
        public float Explosion;
    }
}
