/*
 * A mutable bag of tuning values handed to the H and threshold calculations. Each property wraps
 * one private field whose initializer sets the default. There are three constructors: one keeps
 * all defaults, one sets 16 values and leaves the bound-width and CV fields at their defaults, and
 * one copies every field of another instance. All fields are value types, so a copy can be changed
 * without affecting the source.
 */
namespace PCRCore.DataAlgorithm.Param
{
    /// <summary>
    /// 参数H计算或者阈值计算数据输入
    /// </summary>
    public class InputDataObject
    {
        /// <summary>
        /// The H limits default to 9 and 13. Nothing here checks that the down limit stays below
        /// the up limit.
        /// </summary>
        public double PwModeUpLimit { get { return pwModeUpLimit; } set { pwModeUpLimit = value; } }
        public double PwModeDownLimit { get { return pwModeDownLimit; } set { pwModeDownLimit = value; } }
        public double PwStepNum { get { return pwStepNum; } set { pwStepNum = value; } }
        public double SurplusRatio { get { return surplusRatio; } set { surplusRatio = value; } }
        public double ThresholdIncrement { get { return thresholdIncrement; } set { thresholdIncrement = value; } }
        /// <summary>
        /// 最小脉宽度
        /// </summary>
        public double gMinPulse { get { return MinPulse; } set { MinPulse = value; } }
        /// <summary>
        /// 最大脉宽度
        /// </summary>
        public double gMaxPulse { get { return MaxPulse; } set { MaxPulse = value; } }
        /// <summary>
        /// 连续滴计数
        /// </summary>
        public int gContinueTimeCount { get { return ContinueTimeCount; } set { ContinueTimeCount = value; } }
        /// <summary>
        /// 瞬时滴计数
        /// </summary>
        public int gCountPerSecond { get { return CountPerSecond; } set { CountPerSecond = value; } }

        /// <summary>
        /// main参数的计算
        /// </summary>
        public double gK1 { get { return K1; } set { K1 = value; } }
        /// <summary>
        /// K1 and K2 here mirror the crosstalk factors that DecomposeTXT uses in its unmixing
        /// formula.
        /// </summary>
        public double gK2 { get { return K2; } set { K2 = value; } }
        /// <summary>
        /// Defaults to 4,000,000, while DecomposeTXT starts at 400,000 and only changes through
        /// InitParamData.
        /// </summary>
        public double gfsHZ { get { return fsHZ; } set { fsHZ = value; } }
        public int gTransfinitePoints { get { return TransfinitePoints; } set { TransfinitePoints = value; } }

        /// <summary>
        /// Lx and Ly are plain stored values with a default of 3000 each.
        /// </summary>
        public double Lx { get { return lx; } set { lx = value; } }
        public double Ly { get { return ly; } set { ly = value; } }

        /// <summary>
        /// Default 3, settable through the 16-value constructor.
        /// </summary>
        public int DropLimitNums { get { return dropLimitNums; } set { dropLimitNums = value; } }

        /// <summary>
        /// These two rates and the Bw fields below can be changed only through properties or the
        /// copy constructor, not through the 16-value constructor.
        /// </summary>
        public double BoundWidthRate04 { get { return boundWidthRate04; } set { boundWidthRate04 = value; } }
        public double BoundWidthRate08 { get { return boundWidthRate08; } set { boundWidthRate08 = value; } }

        /// <summary>
        /// Defaults 0 and 30.
        /// </summary>
        public double Bw08EliMin { get { return bw08EliMin; } set { bw08EliMin = value; } }
        public double Bw08EliMax { get { return bw08EliMax; } set { bw08EliMax = value; } }

        /// <summary>
        /// 剔除的变异系数
        /// </summary>
        public double Bw08CVDownL { get { return bw08CVDownL; } set { bw08CVDownL = value; } }
        /// <summary>
        /// As initialized, Bw08CVDownL is 4 and Bw08CVUpL is 2. Nothing here requires DownL to be
        /// the smaller of the two.
        /// </summary>
        public double Bw08CVUpL { get { return bw08CVUpL; } set { bw08CVUpL = value; } }

        /// <summary>
        /// 剔除后保留的下限 上限
        /// </summary>

        public double Bw08CVMin { get { return bw08CVMin; } set { bw08CVMin = value; } }
        /// <summary>
        /// Defaults 0 and 2. No validation ties these to the DownL and UpL values.
        /// </summary>
        public double Bw08CVMax { get { return bw08CVMax; } set { bw08CVMax = value; } }

        /// <summary>
        /// The 0.4 set repeats the 0.8 set's defaults: 4, 2, 0 and 2.
        /// </summary>
        public double Bw04CVDownL { get { return bw04CVDownL; } set { bw04CVDownL = value; } }
        public double Bw04CVUpL { get { return bw04CVUpL; } set { bw04CVUpL = value; } }

        /// <summary>
        /// 剔除后保留的下限 上限
        /// </summary>
        public double Bw04CVMin { get { return bw04CVMin; } set { bw04CVMin = value; } }
        public double Bw04CVMax { get { return bw04CVMax; } set { bw04CVMax = value; } }

        /// <summary>
        /// 参数H输入:H最大值
        /// </summary>
        private double pwModeUpLimit = 13;
        /// <summary>
        /// H最小值
        /// </summary>
        private double pwModeDownLimit = 9;
        /// <summary>
        /// 阈值分割个数
        /// </summary>
        private double pwStepNum = 12;
        /// <summary>
        /// 参数H剩余比率
        /// </summary>
        private double surplusRatio = 0.9;
        /// <summary>
        /// 每次阈值增量
        /// </summary>
        private double thresholdIncrement = 1400;


        // 用于单峰的参数

        /// <summary>
        /// 脉宽度的最小阈值
        /// </summary>
        private double MinPulse = 5;
        /// <summary>
        /// 脉宽的最大阈值
        /// </summary>
        private double MaxPulse = 25;

        /// <summary>
        /// 连续的滴
        /// </summary>
        private int ContinueTimeCount = 1;
        /// <summary>
        /// 单位时间的滴数
        /// </summary>
        private int CountPerSecond = 1;

        /// <summary>
        /// 串扰补偿及采样参数
        /// </summary>
        private double K1 = 0;
        /// <summary>
        /// Zero defaults leave the compensation formula as a plain noise subtraction.
        /// </summary>
        private double K2 = 0;
        /// <summary>
        /// Samples per second, the same unit as DecomposeTXT's fsHZ.
        /// </summary>
        private double fsHZ = 4000000.0; //采样频率
        private int TransfinitePoints = 400;

        /// <summary>
        /// Both default to 3000.
        /// </summary>
        private double lx = 3000; //最大X长度
        private double ly = 3000; //最大Y长度

        /// <summary>
        /// Default 3.
        /// </summary>
        private int dropLimitNums = 3; //判断限制点数

        /// <summary>
        /// Default rates of 0.4 and 0.8, matching the 04 and 08 suffixes on the related fields.
        /// </summary>
        private double boundWidthRate04 = 0.4;
        private double boundWidthRate08 = 0.8;

        /// <summary>
        /// 限制上限
        /// </summary>
        private double bw08EliMin = 0;
        /// <summary>
        /// Default upper value 30, paired with a lower value of 0.
        /// </summary>
        private double bw08EliMax = 30;


        /// <summary>
        /// 剔除的变异系数
        /// </summary>
        private double bw08CVDownL = 4;
        /// <summary>
        /// Default 2.
        /// </summary>
        private double bw08CVUpL = 2;
        /// <summary>
        /// 剔除后保留的下限 上限
        /// </summary>
        private double bw08CVMin = 0;
        /// <summary>
        /// Defaults 0 and 2.
        /// </summary>
        private double bw08CVMax = 2;

        /// <summary>
        /// Defaults 4 and 2, the same as the 0.8 set.
        /// </summary>
        private double bw04CVDownL = 4;
        private double bw04CVUpL = 2;
        /// <summary>
        /// 剔除后保留的下限 上限
        /// </summary>
        private double bw04CVMin = 0;
        /// <summary>
        /// Defaults 0 and 2.
        /// </summary>
        private double bw04CVMax = 2;

        /// <summary>
        /// 初始化
        /// </summary>
        public InputDataObject()
        {
            //无参构造函数

        }

        /// <summary>
        /// 有参构造函数
        /// </summary>
        /// <param name="thresholdIncrement_"></param>
        /// <param name="surplusRatio_"></param>
        /// <param name="pwStepNum_"></param>
        /// <param name="pwModeDownLimit_"></param>
        /// <param name="pwModeUpLimit_"></param>
        /// <param name="MinPulse_"></param>
        /// <param name="MaxPulse_"></param>
        /// <param name="ContinueTimeCount_"></param>
        /// <param name="CountPerSecond_"></param>
        /// <param name="K1_"></param>
        /// <param name="K2_"></param>
        /// <param name="fsHZ_"></param>
        /// <param name="TransfinitePoints_"></param>
        /// <param name="lx_"></param>
        /// <param name="ly_"></param>
        /// <param name="dropLimitNums_"></param>
        public InputDataObject(double thresholdIncrement_, double surplusRatio_, double pwStepNum_, double pwModeDownLimit_, double pwModeUpLimit_,
            double MinPulse_, double MaxPulse_, int ContinueTimeCount_, int CountPerSecond_, double K1_, double K2_, double fsHZ_, int TransfinitePoints_, double lx_, double ly_, int dropLimitNums_)
        {
            // The arguments start with thresholdIncrement, then the down limit before the up
            // limit, unlike the property order. Positional callers must follow this order to avoid
            // swapping the H limits.
            thresholdIncrement = thresholdIncrement_;
            surplusRatio = surplusRatio_;
            pwStepNum = pwStepNum_;
            pwModeDownLimit = pwModeDownLimit_;
            pwModeUpLimit = pwModeUpLimit_;

            // Pulse-width bounds and drop counts are assigned as given, with no range checks.
            MinPulse = MinPulse_;
            MaxPulse = MaxPulse_;
            ContinueTimeCount = ContinueTimeCount_;
            CountPerSecond = CountPerSecond_;

            // This sets sampling and crosstalk values only on this object. Nothing in this type
            // pushes them into DecomposeTXT.
            K1 = K1_;
            K2 = K2_;
            fsHZ = fsHZ_;
            TransfinitePoints = TransfinitePoints_;
            lx = lx_;
            ly = ly_;
            dropLimitNums = dropLimitNums_;
        }


        /// <summary>
        /// 拷贝构造函数
        /// </summary>
        /// <param name="inputData"></param>
        public InputDataObject(InputDataObject inputData)
        {
            // Reads the source's private fields directly, which C# allows within the same class. A
            // null source throws NullReferenceException.
            thresholdIncrement = inputData.thresholdIncrement;
            surplusRatio = inputData.surplusRatio;
            pwStepNum = inputData.pwStepNum;
            pwModeDownLimit = inputData.pwModeDownLimit;
            pwModeUpLimit = inputData.pwModeUpLimit;
            MinPulse = inputData.MinPulse;
            MaxPulse = inputData.MaxPulse;
            ContinueTimeCount = inputData.ContinueTimeCount;
            CountPerSecond = inputData.CountPerSecond;

            K1 = inputData.K1;
            K2 = inputData.K2;
            fsHZ = inputData.fsHZ;
            TransfinitePoints = inputData.TransfinitePoints;
            lx = inputData.lx;
            ly = inputData.ly;
            dropLimitNums = inputData.dropLimitNums;

            // These twelve fields are the ones the 16-value constructor leaves at defaults. Here
            // they are copied, so a copy keeps any changes made through the properties.
            boundWidthRate04 = inputData.boundWidthRate04;
            boundWidthRate08 = inputData.boundWidthRate08;
            bw08EliMin = inputData.bw08EliMin;
            bw08EliMax = inputData.bw08EliMax;
            bw08CVDownL = inputData.bw08CVDownL;
            bw08CVUpL = inputData.bw08CVUpL;
            bw08CVMin = inputData.bw08CVMin;
            bw08CVMax = inputData.bw08CVMax;
            bw04CVDownL = inputData.bw04CVDownL;
            bw04CVUpL = inputData.bw04CVUpL;
            bw04CVMin = inputData.bw04CVMin;
            bw04CVMax = inputData.bw04CVMax;
        }

    }
}
