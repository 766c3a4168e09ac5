/*
 * Three physics quality levels; Profile saves and reloads the chosen one by name.
 */
namespace Assets.Scripts.Enums
{
    public enum PhysXQuality
    {
        Low,
        Medium,
        High
    }
}
