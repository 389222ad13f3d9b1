/*
 * Describes one channel of a run: which AmplificationChannel it is, whether it shows in results,
 * and a mix signature string that InputParameters fills and Calculator appends to a sample's
 * result text. The dye name and the color name are derived from Channel on every read. Any value
 * outside the five enum members falls back to an empty name and "White".
 */
namespace MethodicsLib.AmplificationChannels
{
    /// <summary>
    /// A copy read out of an array is independent of the stored element, so change properties
    /// through the array index.
    /// </summary>
    public struct AmplificationChannelDescription
    {
        public bool ShowChannelInResults { get; set; }

        public AmplificationChannel Channel { get; set; }

        public string ChannelName
        {
            get
            {
                switch (Channel)
                {
                    case AmplificationChannel.Orange:
                        return "ROX";
                    case AmplificationChannel.Green:
                        return "FAM";
                    case AmplificationChannel.Yellow:
                        return "R6G";
                    case AmplificationChannel.Red:
                        return "Cy5";
                    case AmplificationChannel.Crimson:
                        return "Cy5.5";
                    default:
                        return string.Empty;
                }
            }
        }

        public string ChannelColorCode
        {
            get
            {
                switch (Channel)
                {
                    case AmplificationChannel.Orange:
                        return "PeachPuff";
                    case AmplificationChannel.Green:
                        return "DarkSeaGreen";
                    case AmplificationChannel.Yellow:
                        return "LemonChiffon";
                    case AmplificationChannel.Red:
                        return "LightPink";
                    case AmplificationChannel.Crimson:
                        return "Plum";
                    default:
                        return "White";
                }
            }
        }
        public string MixesSignature { get; set; }
    }
}
