/*
 * Single shared description of the method: one channel entry per AmplificationChannel enum value,
 * with Red hidden from results. It also holds upper-cased control sample names from resource
 * strings, per-channel test labels, and flags for the sex and linear-range inputs.
 */
using MethodicsLib.AmplificationChannels;
using System;
using System.Linq;

namespace MethodicsLib
{
    public class MethodicInfo
    {
        public static MethodicInfo Instance { get; } = new MethodicInfo();

        public bool ShowSex => false;

        public bool ShowLinearRange => true;

        //канал ВКО (Red, Cy5) в результатах не показывается
        public AmplificationChannelDescription[] Channels { get; } =
            ((AmplificationChannel[])Enum.GetValues(typeof(AmplificationChannel)))
            .Select(c => new AmplificationChannelDescription() { Channel = c, ShowChannelInResults = c != AmplificationChannel.Red })
            .ToArray();

        public string[] NceNames { get; } = { Resources.nceName1.ToUpper(), Resources.nceName2.ToUpper() };

        public string[] PceNames { get; } = { Resources.pceName1.ToUpper(), Resources.pceName2.ToUpper() };

        public string[] MixChannelTestValues { get; } = { "Мишень 1", "Мишень 2", "Мишень 3", "ВКО", "Мишень 4" };

        /// <summary>
        /// ChannelsCount follows the enum, so each added enum value adds a channel wherever this
        /// count is used.
        /// </summary>
        public int ChannelsCount => Channels.Length;
    }
}
