/*
 * Five brightness steps; each member name gives its percent, 0 to 100.
 */
namespace Assets.Scripts.Enums
{
    public enum Brightness
    {
        Brightness0,
        Brightness25,
        Brightness50,
        Brightness75,
        Brightness100
    }
}
