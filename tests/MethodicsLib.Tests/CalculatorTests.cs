/*
 * xUnit tests of the calculator's control checks and sample interpretation. Each test gets a fresh
 * parameter set under the invariant culture, with threshold settings filled in and samples written
 * by index into mix 0. The local Calculate runs the negative-control check, then the
 * positive-control check, and runs the sample step on a newly built result only when both pass.
 * Assertions read the formatted strings the calculator writes into each OutputSample.
 */
using MethodicsLib;
using MethodicsLib.Calculator;
using MethodicsLib.Calculator.Input;
using MethodicsLib.Calculator.Output;
using System.Globalization;
using System.Linq;
using Xunit;

namespace MethodicsLibTests
{
    public class CalculatorTests
    {
        /// <summary>
        /// Used both as a channel index into the settings arrays and as the position of the fourth
        /// Ct passed to Fill.
        /// </summary>
        const int Vko = 3; // Red, Cy5

        readonly InputParameters parameters = new InputParameters(MethodicInfo.Instance);
        CalculationResult result;

        public CalculatorTests()
        {
            // The invariant culture keeps the point-decimal expected strings independent of the
            // machine's locale.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            parameters.SetSettings();
            parameters.SetConstantSettings();
            // All positive-control thresholds are 30, and the Red thresholds for negative controls
            // and samples are 33; the InlineData Cts sit around these limits.
            foreach (ChannelValue ct in parameters.PKOsCts) ct.Value = 30;
            parameters.OKOsCts[Vko].Value = 33;
            parameters.SamplesCts[Vko].Value = 33;
        }

        /// <summary>
        /// Writes the name and the given Cts into mix 0 from channel 0 upward; channels past
        /// cts.Length keep their current value.
        /// </summary>
        void Fill(int index, string name, params double[] cts)
        {
            parameters.Samples[index].Name = name;
            for (int c = 0; c < cts.Length; c++) parameters.Samples[index].Mixes[0].ChannelValues[c].Value = cts[c];
        }

        void FillGoodControls()
        {
            // Both controls pass: the negative control has only a Red Ct of 25, under 33, and the
            // positive control has every channel at 20, under 30.
            Fill(0, "Отрицательный контроль (Б)", 0, 0, 0, 25, 0);
            Fill(1, "Положительный контроль (Д)", 20, 20, 20, 20, 20);
        }

        void NewResult()
        {
            result = new CalculationResult()
            {
                SampleResults = parameters.Samples.Select(s => new OutputSample()
                {
                    Num = s.Num,
                    Name = s.Name,
                    ChannelMixResults = new string[parameters.ChannelsCount * parameters.MixesCount]
                }).ToArray()
            };
        }

        // The steps of Calculator.Calculate, in its order, without its MessageBox
        (bool errNce, bool errPce) Calculate()
        {
            NewResult();
            // Receives per-channel positive-control values from the positive-control step and
            // passes them to the sample step.
            double[] pce = new double[parameters.ChannelsCount * parameters.MixesCount];
            bool errNce = Calculator.NceErrAndCalc(parameters.Samples, ref result, parameters.NceNames, parameters.OKOsCts, parameters);
            bool errPce = Calculator.PceErrAndCalc(parameters.Samples, ref result, ref pce, parameters.PceNames, parameters.PKOsCts, parameters);
            if (!errNce && !errPce)
                Calculator.SampleCalc(parameters.Samples, ref result, pce, parameters.NceNames.Concat(parameters.PceNames).ToArray(),
                    parameters.SamplesCts, errPce, parameters);
            return (errNce, errPce);
        }

        [Fact]
        public void PlateGivesCopyNumbersAndTargets()
        {
            FillGoodControls();
            Fill(2, "Образец 1", 22, 0, 21, 21, 0);

            Assert.Equal((false, false), Calculate());

            OutputSample sample = result.SampleResults[2];
            Assert.Equal("ОК", result.SampleResults[0].Result);
            Assert.Equal("ОК", result.SampleResults[1].Result);
            // ПКО value / 2^(Ct - ПКО Ct - (ВКО Ct - ПКО ВКО Ct))
            Assert.Equal("3.75E+03", sample.ChannelMixResults[0]);
            // With the formula above, channel 2 gives 21 - 20 - (21 - 20) = 0, so its result
            // equals its positive-control value; channel 0 gives an exponent of 1, which halves
            // its value.
            Assert.Equal("3E+04", sample.ChannelMixResults[2]);
            // Channel 1 had no Ct, so its slot stays null; the Red slot is left null as well.
            Assert.Null(sample.ChannelMixResults[1]);
            Assert.Null(sample.ChannelMixResults[Vko]);
            Assert.Equal("Образец с данными выделениями: Мишень 1, Мишень 3", sample.Result);
            // Sample 3 was never filled and gets no result text.
            Assert.Null(result.SampleResults[3].Result);
        }

        /// <summary>
        /// Rows cover matching the name regardless of case, a negative control with a Green Ct, and
        /// a Red Ct that is missing or above 33.
        /// </summary>
        [Theory]
        [InlineData("отрицательный контроль (б)", 0, 25, "ОК", false)]
        [InlineData("Отрицательный контроль (Е)", 30, 25, "Контаминация", true)]
        [InlineData("Отрицательный контроль (Б)", 0, 0, "Ошибки контролей", true)]
        [InlineData("Отрицательный контроль (Б)", 0, 35, "Ошибки контролей", true)]
        public void NegativeControlIsChecked(string name, double green, double vko, string expected, bool errNce)
        {
            Fill(0, name, green, 0, 0, vko, 0);
            Fill(1, "Положительный контроль (Д)", 20, 20, 20, 20, 20);

            Assert.Equal(errNce, Calculate().errNce);
            Assert.Equal(expected, result.SampleResults[0].Result);
        }

        /// <summary>
        /// A Green Ct of 0 (missing) or 31 (above the threshold of 30) fails the positive control.
        /// </summary>
        [Theory]
        [InlineData(20, "ОК", false)]
        [InlineData(0, "Ошибки контролей", true)]
        [InlineData(31, "Ошибки контролей", true)]
        public void PositiveControlIsChecked(double green, string expected, bool errPce)
        {
            Fill(0, "Отрицательный контроль (Б)", 0, 0, 0, 25, 0);
            Fill(1, "положительный контроль (д)", green, 20, 20, 20, 20);

            Assert.Equal(errPce, Calculate().errPce);
            Assert.Equal(expected, result.SampleResults[1].Result);
        }

        /// <summary>
        /// Per channel, the smallest Ct among accepted positive controls is kept. Sample 2 has no
        /// Red Ct and is left out, so channel 0 gets min(20, 19) = 19 and channel 1 gets min(20,
        /// 21) = 20.
        /// </summary>
        [Fact]
        public void MinimumCtOfGoodPositiveControlsIsCarriedOn()
        {
            Fill(0, "Положительный контроль (Д)", 20, 20, 20, 20, 20);
            Fill(1, "Положительный контроль (A)", 19, 21, 20, 20, 20);
            Fill(2, "Положительный контроль (A)", 15, 15, 15, 0, 15);
            double[] pce = new double[parameters.ChannelsCount];
            NewResult();

            Calculator.PceErrAndCalc(parameters.Samples, ref result, ref pce, parameters.PceNames, parameters.PKOsCts, parameters);

            Assert.Equal(new double[] { 19, 20, 20, 20, 20 }, pce);
        }

        /// <summary>
        /// Green Ct 35 and 5 give bounded answers, a Red Ct of 0 or 24 makes Green show ч/с, and
        /// with no Green Ct the answer depends on whether Red is present and under 33.
        /// </summary>
        [Theory]
        [InlineData(35, 20, "< 2E+03", "Образец с данными выделениями: Мишень 1")]
        [InlineData(5, 20, "> 1E+07", "Образец с данными выделениями: Мишень 1")]
        [InlineData(22, 0, "ч/с", "Образец с данными выделениями: Мишень 1")]
        [InlineData(22, 24, "ч/с", "Образец с данными выделениями: Мишень 1")]
        [InlineData(0, 21, null, "Отсутствие выделения")]
        [InlineData(0, 0, null, "Отсутствие обнаружения")]
        [InlineData(0, 34, null, "Отсутствие обнаружения")]
        public void SampleAnswerFollowsRules(double green, double vko, string expectedGreen, string expected)
        {
            FillGoodControls();
            Fill(2, "Образец 1", green, 0, 0, vko, 0);

            Calculate();

            Assert.Equal(expectedGreen, result.SampleResults[2].ChannelMixResults[0]);
            Assert.Equal(expected, result.SampleResults[2].Result);
        }
    }
}
