/*
 * Per-sample output; ChannelMixResults is indexed by channel * MixesCount + mix.
 */
namespace MethodicsLib.Calculator.Output
{
    public class OutputSample: ISampleForCalculation
    {
        public int Num { get; set; }
        public string Name { get; set; }
        public string[] ChannelMixResults { get; set; }
        public string Result { get; set; }
    }
}
