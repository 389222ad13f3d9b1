/*
 * One mix of a sample: its number and per-channel values.
 */
namespace MethodicsLib.Calculator.Input
{
    public class InputMix
    {
        public int Num { get; set; }
        public ChannelValue[] ChannelValues { get; set; }
    }
}
