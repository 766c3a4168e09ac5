namespace Assets.Scripts.DataStructures
{
    /// <summary>
    /// Value type: assignment and parameter passing copy all three fields.
    /// </summary>
    public struct ActionScoreData
    {
        public int Score;
        public string Text;
        public float Explosion;
    }
}
