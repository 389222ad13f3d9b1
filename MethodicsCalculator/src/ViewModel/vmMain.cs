/*
 * Main view model: it builds input parameters from the shared method description and exposes
 * setting rows for the settings table. It runs the calculator into a freshly built result set and
 * pastes tab-separated clipboard text into sample names and Ct values. Settings rows take their
 * Values from Data's per-channel arrays. Results is replaced whole on each calculation and raises
 * a change notification so bound views refresh.
 */
using MethodicHelpers;
using MethodicsCalculator.Properties;
using MethodicsLib;
using MethodicsLib.Calculator;
using MethodicsLib.Calculator.Input;
using MethodicsLib.Calculator.Output;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;

namespace MethodicsCalculator.ViewModel
{
    public class vmMain : PropertyChangedBase
    {
        private OutputSample[] _results;

        public InputParameters Data { get; }

        public List<SettingsRow> Settings { get; }

        public OutputSample[] Results
        {
            get
            {
                return _results;
            }
            set
            {
                _results = value;
                OnPropertyChanged(nameof(Results));
            }
        }

        public vmMain()
        {
            Data = new InputParameters(MethodicInfo.Instance);
            // Both setting calls run before the rows below read Data's per-channel arrays.
            Data.SetSettings();
            Data.SetConstantSettings();

            Settings = new List<SettingsRow>()
            {
                new SettingsRow() { Name = Resources.PKOsText, GroupName = Resources.PceGroupText, Values = Data.PKOs },
                new SettingsRow() { Name = Resources.PKOsCtsText, GroupName = Resources.ThresholdGroupText, Values = Data.PKOsCts },
                new SettingsRow() { Name = Resources.OKOsCtsText, GroupName = Resources.ThresholdGroupText, Values = Data.OKOsCts },
                new SettingsRow() { Name = Resources.SamplesCtsText, GroupName = Resources.ThresholdGroupText, Values = Data.SamplesCts }
            };
            // Data.ShowLinearRange decides whether the two linear range rows are appended after
            // the four fixed rows.
            if (Data.ShowLinearRange)
            {
                Settings.Add(new SettingsRow() { Name = Resources.MinLinearRangeText, GroupName = Resources.LinearRangeGroupText, Values = Data.MinLinearRange });
                Settings.Add(new SettingsRow() { Name = Resources.MaxLinearRangeText, GroupName = Resources.LinearRangeGroupText, Values = Data.MaxLinearRange });
            }
        }

        public void Calculate()
        {
            // Each output sample gets one result slot per channel and mix, all null until the
            // calculator writes them; e.g. 5 channels and 1 mix give 5 slots.
            CalculationResult result = new CalculationResult()
            {
                SampleResults = Data.Samples.Select(s => new OutputSample()
                {
                    Num = s.Num,
                    Name = s.Name,
                    ChannelMixResults = new string[Data.ChannelsCount * Data.MixesCount]
                }).ToArray()
            };
            new Calculator().Calculate(Data, result);
            // Assigning the new array raises PropertyChanged for Results.
            Results = result.SampleResults;
        }

        /// <summary>
        /// Pastes the clipboard's table: a line a row from the sample (and mix) on, cells split by tabs
        /// </summary>
        public void PasteTextFromClipboard(int sampleIndex, int channelIndex, int mixIndex, bool isName)
        {
            StringToDoubleConverter converter = new StringToDoubleConverter();
            // Trailing line breaks are trimmed so a final newline adds no empty row; splitting on
            // \n leaves a \r on each line, which is removed below.
            string[] lines = Clipboard.GetText().TrimEnd('\r', '\n').Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                int row = sampleIndex * Data.MixesCount + mixIndex + i;
                // Lines past the last sample's last mix are dropped.
                if (row >= Data.Samples.Length * Data.MixesCount) break;

                InputSample sample = Data.Samples[row / Data.MixesCount];
                List<string> cells = lines[i].TrimEnd('\r').Split('\t').ToList();
                // When pasting into the name column, the first cell is the sample name and the
                // remaining cells start at channelIndex.
                if (isName)
                {
                    sample.Name = cells[0];
                    cells.RemoveAt(0);
                }
                // Cells beyond the last channel are ignored.
                for (int c = 0; c < cells.Count && channelIndex + c < Data.ChannelsCount; c++)
                {
                    // ConvertBack accepts a comma or a point as the decimal mark and returns 0 for
                    // text it cannot parse, so blank or bad cells become 0.
                    sample.Mixes[row % Data.MixesCount].ChannelValues[channelIndex + c].Value =
                        (double)converter.ConvertBack(cells[c], typeof(double), null, CultureInfo.CurrentCulture);
                }
            }
        }
    }
}
