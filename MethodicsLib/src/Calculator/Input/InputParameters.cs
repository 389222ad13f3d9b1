/*
 * Builds the whole input model for one run from a MethodicInfo: channel descriptions, control name
 * lists, 96 blank samples with one mix each, and six per-channel parameter arrays. The constructor
 * allocates everything with values at zero. SetConstantSettings and SetSettings then overwrite
 * values by channel position counted from the end, so each assumes a minimum channel count. Both
 * write PKOs and the linear ranges, so whichever runs last decides those shared entries.
 * Calculator reads Samples, the name lists and the per-channel arrays by index.
 */
using MethodicsLib.AmplificationChannels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MethodicsLib.Calculator.Input
{
    public class InputParameters
    {
        public const int BlockSize = 96;

        /// <summary>
        /// Value that SetConstantSettings gives to SamplesCts; Calculator uses it as the strict
        /// upper bound for a sample signal.
        /// </summary>
        public const double DETERMINED_VALUE = 80;

        public bool ShowSexColumn { get; set; }

        public bool ShowMixesNum { get; set; }

        public bool ShowLinearRange { get; set; }

        public AmplificationChannelDescription[] Channels { get; set; }

        public string[] NceNames;

        public string[] PceNames;

        public InputSample[] Samples { get; private set; }

        public ChannelValue[] PKOs { get; set; }

        public ChannelValue[] PKOsCts { get; set; }

        public ChannelValue[] OKOsCts { get; set; }

        public ChannelValue[] SamplesCts { get; set; }

        public ChannelValue[] MinLinearRange { get; set; }

        public ChannelValue[] MaxLinearRange { get; set; }

        /// <summary>
        /// Fixed at one, so every index c * MixesCount + j reduces to the channel index c.
        /// </summary>
        public int MixesCount => 1;

        public int ChannelsCount => Channels.Length;

        private InputParameters()
        { }

        /// <summary>
        /// Needs at least two channels. Channel ChannelsCount - 2 gets NaN for PKOs and both range
        /// bounds, and keeps its OKOsCts and SamplesCts. Every other channel gets a NaN OKOsCts,
        /// which never fails a greater-than check in Calculator. With five channels the kept index
        /// is 3, the same as Calculator's vkoChannelNumber.
        /// </summary>
        public void SetConstantSettings()
        {
            for (int i = 0; i < ChannelsCount; i++)
            {
                MaxLinearRange[i].Value = 1e7;
                MinLinearRange[i].Value = 2000;
            }

            // Placed after the loop so it overrides the 2000 just set for the last channel.
            MinLinearRange[ChannelsCount - 1].Value = 200;
            PKOs[ChannelsCount - 2].Value = double.NaN;
            MaxLinearRange[ChannelsCount - 2].Value = double.NaN;
            MinLinearRange[ChannelsCount - 2].Value = double.NaN;

            for (int i = 0; i < ChannelsCount; i++)
            {
                if (i != ChannelsCount - 2)
                {
                    OKOsCts[i].Value = double.NaN;
                    SamplesCts[i].Value = DETERMINED_VALUE;
                }
            }
        }

        /// <summary>
        /// Returns the first matching position, or 0 when the channel is absent, which cannot be
        /// told apart from a match at position 0.
        /// </summary>
        private int getChannelIndex(AmplificationChannel channel)
        {
            for (int i = 0; i < Channels.Count(); i++)
            {
                if (Channels[i].Channel == channel)
                {
                    return i;
                }
            }
            return 0;
        }

        /// <summary>
        /// Needs at least three channels. Rewrites both linear ranges and sets PKOs to 7500, except
        /// 60 for the last channel and 30000 for the third from last. If called after
        /// SetConstantSettings, it replaces that method's NaN entries in PKOs and the ranges. It
        /// leaves the Ct limit arrays alone.
        /// </summary>
        public void SetSettings()
        {
            for (int i = 0; i < ChannelsCount; i++)
            {
                MaxLinearRange[i].Value = 1e7;
                MinLinearRange[i].Value = 2000;
                PKOs[i].Value = 7500;
            }

            MinLinearRange[ChannelsCount - 1].Value = 200;
            PKOs[ChannelsCount - 1].Value = 60;
            PKOs[ChannelsCount - 3].Value = 30000;
        }

        public InputParameters(MethodicInfo info)
        {
            ShowSexColumn = info.ShowSex;
            ShowMixesNum = false; 
            ShowLinearRange = info.ShowLinearRange;

            Channels = info.Channels;
            NceNames = info.NceNames;
            PceNames = info.PceNames;

            // Channel i takes MixesCount entries starting at i * MixesCount, joined by newlines.
            // GetRange throws unless there are at least Channels.Length * MixesCount entries.
            List<string> mixSignatures = info.MixChannelTestValues.ToList();
            for (int i = 0; i < Channels.Length; i++)
            {
                // Writing through the array index updates the stored struct in place.
                Channels[i].MixesSignature =
                    string.Join(Environment.NewLine, mixSignatures.GetRange(i * MixesCount, MixesCount));
            }

            // Always 96 slots numbered from 1. Slots a run does not fill stay nameless and
            // all-zero, and Calculator skips them.
            Samples = new InputSample[BlockSize];
            for (int i = 0; i < Samples.Length; i++)
            {
                Samples[i] = new InputSample();
                Samples[i].Num = i + 1;

                Samples[i].Mixes = new InputMix[MixesCount];
                for (int j = 0; j < MixesCount; j++)
                {
                    InputMix inputMix = new InputMix();
                    inputMix.Num = j + 1;

                    inputMix.ChannelValues = new ChannelValue[info.Channels.Length];
                    for (int l = 0; l < info.Channels.Length; l++)
                    {
                        ChannelValue channelValue = new ChannelValue();
                        channelValue.ColorCode = info.Channels[l].ChannelColorCode;
                        inputMix.ChannelValues[l] = channelValue;
                    }

                    Samples[i].Mixes[j] = inputMix;
                }
            }

            // One entry per channel, each tagged with that channel's color name; values stay zero
            // until a settings method runs.
            PKOs = new ChannelValue[info.ChannelsCount];
            PKOsCts = new ChannelValue[info.ChannelsCount];
            OKOsCts = new ChannelValue[info.ChannelsCount];
            SamplesCts = new ChannelValue[info.ChannelsCount];
            MinLinearRange = new ChannelValue[info.ChannelsCount];
            MaxLinearRange = new ChannelValue[info.ChannelsCount];
            for (int j = 0; j < info.ChannelsCount; j++)
            {
                PKOs[j] = new ChannelValue() { ColorCode = info.Channels[j].ChannelColorCode };
                PKOsCts[j] = new ChannelValue() { ColorCode = info.Channels[j].ChannelColorCode };
                OKOsCts[j] = new ChannelValue() { ColorCode = info.Channels[j].ChannelColorCode };
                SamplesCts[j] = new ChannelValue() { ColorCode = info.Channels[j].ChannelColorCode };
                MinLinearRange[j] = new ChannelValue() { ColorCode = info.Channels[j].ChannelColorCode };
                MaxLinearRange[j] = new ChannelValue() { ColorCode = info.Channels[j].ChannelColorCode };
            }
        }
    }
}
