namespace PCRCore.GraphicsProcessing
{
    /// <summary>
    /// 象限枚举
    /// </summary>
    public enum QuadrantNumsEnum
    {
        PosPos,
        PosNeg,
        NegNeg,
        NegPos
    }

    /// <summary>
    /// 通道枚举
    /// </summary>
    public  enum ChannelNumsEnum
    {
        CH1,
        CH2
    }

    /// <summary>
    /// 统计结果数据结构
    /// </summary>
    public struct HistogramData
    {
        /// <summary>
        /// 统计节点开始时间
        /// </summary>
        public double startTimes;
        /// <summary>
        /// 统计节点结束时间
        /// </summary>
        public double endTimes;
        /// <summary>
        /// 统计节点内数值数量
        /// </summary>
        public int intervalCounts;
    }
}
