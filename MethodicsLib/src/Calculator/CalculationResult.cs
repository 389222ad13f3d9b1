/*
 * Per-sample outputs that Calculator fills, position-matched to InputParameters.Samples.
 */
using MethodicsLib.Calculator.Output;

namespace MethodicsLib.Calculator
{
    public class CalculationResult
    {
        public OutputSample[] SampleResults { get; set; }
    }
}
