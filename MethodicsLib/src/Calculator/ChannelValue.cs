/*
 * A notifying numeric value tagged with its channel's color name.
 */
namespace MethodicsLib.Calculator
{
    public class ChannelValue : ValuableParameter
    {
        public string ColorCode { get; set; }
    }
}
