/*
 * Five volume steps; member names give the percent, and Profile stores them by name.
 */
namespace Assets.Scripts.Enums
{
    public enum Volume
    {
        Volume0,
        Volume25,
        Volume50,
        Volume75,
        Volume100
    }
}
