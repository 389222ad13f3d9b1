/*
 * Five channel identifiers, numbered zero to four in declaration order.
 */
namespace MethodicsLib.AmplificationChannels
{
    public enum AmplificationChannel
    {//max 5 channels count
        Green,
        Yellow,
        Orange,
        Red,
        Crimson
    }
}
