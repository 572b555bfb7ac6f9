namespace PCRCore.DataAlgorithm.Param
{
    /// <summary>
    /// 特征值结构体
    /// </summary>
    public struct CharaValuePS
    {
        /// <summary>
        /// 类型
        /// </summary>
        public int pluseType;
        /// <summary>
        /// 峰谱时刻
        /// </summary>
        public double peakTimePlot;
        /// <summary>
        /// 峰谱幅度
        /// </summary>
        public double peakValue;
        /// <summary>
        /// 脉宽
        /// </summary>
        public double pluseWidth;
        /// <summary>
        /// 0.4波宽
        /// </summary>
        public double bandWidth04;
        /// <summary>
        /// 0.8波宽
        /// </summary>
        public double bandWidth08;
    }
}
