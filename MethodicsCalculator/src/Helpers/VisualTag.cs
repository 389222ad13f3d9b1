namespace MethodicsCalculator.Helpers
{
    /// <summary>
    /// Tag of a cell of the samples table: the sample's number, the mix and the channel
    /// </summary>
    public class VisualTag
    {
        public int SampleNum { get; }

        public int MixIndex { get; }

        public int ChannelIndex { get; }

        public VisualTag(int sampleNum, int mixIndex, int channelIndex)
        {
            SampleNum = sampleNum;
            MixIndex = mixIndex;
            ChannelIndex = channelIndex;
        }

        /// <summary>
        /// Value equality over all three indices, so a tag built during key handling finds the cell
        /// that was tagged on Loaded.
        /// </summary>
        public override bool Equals(object obj)
        {
            VisualTag tag = obj as VisualTag;
            return tag != null && tag.SampleNum == SampleNum && tag.MixIndex == MixIndex && tag.ChannelIndex == ChannelIndex;
        }

        /// <summary>
        /// Uses the same three fields that Equals compares, so equal tags hash alike. For example,
        /// (1, 0, 2) gives (31 + 0) * 31 + 2 = 963. Large fields wrap in the default unchecked
        /// context.
        /// </summary>
        public override int GetHashCode()
        {
            return (SampleNum * 31 + MixIndex) * 31 + ChannelIndex;
        }
    }
}
