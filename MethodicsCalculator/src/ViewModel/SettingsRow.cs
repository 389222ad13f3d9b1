using MethodicsLib.Calculator;

namespace MethodicsCalculator.ViewModel
{
    /// <summary>
    /// A row of the settings table: a value for each channel
    /// </summary>
    public class SettingsRow
    {
        public string Name { get; set; }

        public string GroupName { get; set; }

        /// <summary>
        /// Holds the array taken from InputParameters, so edits in the grid write straight into
        /// Data.
        /// </summary>
        public ChannelValue[] Values { get; set; }
    }
}
