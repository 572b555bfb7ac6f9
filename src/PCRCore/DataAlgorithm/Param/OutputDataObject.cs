/*
 * A result record for one hole. It holds the noise means, drop counts at each elimination stage,
 * pulse-width statistics, run time, and mode and standard-deviation values for the 0.4 and 0.8
 * bound widths. Every field starts at zero. There is a zeroing default constructor and a copy
 * constructor that copies all 17 fields, all of them value types.
 */
namespace PCRCore.DataAlgorithm.Param
{
    /// <summary>
    /// Every member is a stored value with no derived logic, so consistency between the counts is
    /// up to whatever code fills them.
    /// </summary>
    public class OutputDataObject
    {
        /// <summary>
        /// FamNoise and VicNoise have the same form as DecomposeTXT's GetFamNoiseValue and
        /// GetVicNoiseValue results.
        /// </summary>
        public int HoleIndex { get { return holeIndex; } set { holeIndex = value; } }
        public double FamNoise { get { return famNoise; } set { famNoise = value; } }
        public double VicNoise { get { return vicNoise; } set { vicNoise = value; } }
        /// <summary>
        /// The three drop counts are long, while the two elimination counts below are int.
        /// </summary>
        public long BeforeEliminateDropNum { get { return beforeEliminateDropNum; } set { beforeEliminateDropNum = value; } }
        public long AfterTimeEliminateDropNum { get { return afterTimeEliminateDropNum; } set { afterTimeEliminateDropNum = value; } }
        public long AfterPWEliminateDropNum { get { return afterPWEliminateDropNum; } set { afterPWEliminateDropNum = value; } }
        public double ThePWAve { get { return thePWAve; } set { thePWAve = value; } }
        public double ThePWMode { get { return thePWMode; } set { thePWMode = value; } }
        public double ThePWUpIncrement { get { return thePWUpIncrement; } set { thePWUpIncrement = value; } }
        public double ThePWDownIncrement { get { return thePWDownIncrement; } set { thePWDownIncrement = value; } }
        public int TheUpEliminateNum { get { return theUpEliminateNum; } set { theUpEliminateNum = value; } }
        public int TheDownEliminateNum { get { return theDownEliminateNum; } set { theDownEliminateNum = value; } }
        /// <summary>
        /// Stored exactly as given. The class does not measure time itself.
        /// </summary>
        public double TheRunTimeMS { get { return theRunTimeMS; } set { theRunTimeMS = value; } }

        /// <summary>
        /// The 04 and 08 pairs follow the same mode-and-standard-deviation layout as the 0.4 and
        /// 0.8 rates in InputDataObject.
        /// </summary>
        public double TheBw04Mode { get { return theBw04Mode; } set { theBw04Mode = value; } }
        public double TheBw04Std { get { return theBw04Std; } set { theBw04Std = value; } }
        public double TheBw08Mode { get { return theBw08Mode; } set { theBw08Mode = value; } }
        public double TheBw08Std { get { return theBw08Std; } set { theBw08Std = value; } }


        /// <summary>
        /// 子孔板个数
        /// </summary>
        private int holeIndex = 0;
        /// <summary>
        /// Default 0 for both noise fields until a result is filled in.
        /// </summary>
        private double famNoise = 0;
        private double vicNoise = 0;

        /// <summary>
        /// 未剔除的总数据滴数
        /// </summary>
        private long beforeEliminateDropNum = 0;
        /// <summary>
        /// 时间剔除后的滴数
        /// </summary>
        private long afterTimeEliminateDropNum = 0;
        /// <summary>
        /// 脉宽剔除后的无效点个数
        /// </summary>
        private long afterPWEliminateDropNum = 0;

        /// <summary>
        /// All pulse-width statistics and elimination counts start at 0.
        /// </summary>
        private double thePWAve = 0; //脉宽度均值
        private double thePWMode = 0;//脉宽度峰值
        private double thePWUpIncrement = 0;//脉宽度上升因子
        private double thePWDownIncrement = 0;//脉宽度下降因子
        private int theUpEliminateNum = 0;               //上升波剔除的孔数
        private int theDownEliminateNum = 0;               //下降波剔除的孔数
        private double theRunTimeMS = 0; //运行时间

        private double theBw04Mode = 0;//脉宽度峰值
        private double theBw04Std = 0;//脉宽度上升因子
        private double theBw08Mode = 0;//脉宽度峰值
        private double theBw08Std = 0;//脉宽度下降因子

        /// <summary>
        /// 构造函数
        /// </summary>
        public OutputDataObject()
        {
            // These assignments repeat the field initializers, so removing one changes nothing
            // unless its initializer is changed too.
            holeIndex = 0;
            famNoise = 0;
            vicNoise = 0;
            beforeEliminateDropNum = 0;
            afterTimeEliminateDropNum = 0;
            afterPWEliminateDropNum = 0;
            thePWAve = 0;
            thePWMode = 0;
            thePWUpIncrement = 0;
            thePWDownIncrement = 0;
            theUpEliminateNum = 0;
            theDownEliminateNum = 0;
            theRunTimeMS = 0;

            theBw08Mode = 0.0;//脉宽度峰值
            theBw08Std = 0.0;//脉宽度上升因子
            theBw04Mode = 0.0;//脉宽度峰值
            theBw04Std = 0.0;//脉宽度下降因子
        }

        /// <summary>
        /// 有参构造函数
        /// </summary>
        public OutputDataObject(OutputDataObject outputData)
        {
            // Reads the source's private fields directly. A null argument throws
            // NullReferenceException.
            holeIndex = outputData.holeIndex;
            famNoise = outputData.famNoise;
            vicNoise = outputData.vicNoise;

            beforeEliminateDropNum = outputData.beforeEliminateDropNum;
            afterTimeEliminateDropNum = outputData.afterTimeEliminateDropNum;
            afterPWEliminateDropNum = outputData.afterPWEliminateDropNum;
            thePWAve = outputData.thePWAve;
            thePWMode = outputData.thePWMode;
            thePWUpIncrement = outputData.thePWUpIncrement;
            thePWDownIncrement = outputData.thePWDownIncrement;
            theUpEliminateNum = outputData.theUpEliminateNum;
            theDownEliminateNum = outputData.theDownEliminateNum;
            theRunTimeMS = outputData.theRunTimeMS;


            // All four bound-width values are copied, so the copy matches the source in every
            // field.
            theBw08Mode = outputData.theBw08Mode;//脉宽度峰值
            theBw08Std = outputData.theBw08Std;//脉宽度上升因子
            theBw04Mode = outputData.theBw04Mode;//脉宽度峰值
            theBw04Std = outputData.theBw04Std;//脉宽度下降因子
        }
    }
}
