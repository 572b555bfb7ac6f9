/*
 * Reads a text dump of 16-bit samples into two channel lists (FAM and VIC), estimates a noise
 * baseline for each channel while reading, and turns a list of peak times into crosstalk-corrected
 * fluorescence values. SplitDataFromTxt fills the lists. GetFamAndVicFluorescenceValueData reads
 * them through FIR_Filter.CalcFIRForIndex after GetFilterFIR has loaded the 65 coefficients.
 * InitParamData supplies the sampling rate and the K1/K2 factors, so it must run before
 * compensation if the defaults are not wanted. FIR_Filter also filters whole series, streams
 * samples through its own state buffer, and splits filtering of one series, or of the sum of two,
 * across four tasks.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using PCRCore.Utils;
using PCRCore.Statistics;

namespace PCRCore.DataAlgorithm
{
    /// <summary>
    /// 数据库TXT文件解析
    /// </summary>
    public class DecomposeTXT : IDisposable
    {

        /// <summary>
        /// Replaced by a new list on each file read and set to null by Dispose, so code that holds
        /// an older reference will not see later reads.
        /// </summary>
        public List<UInt16> famDataList;//相应数值集合
        public List<UInt16> vicDataList;//第二通道数值集合

        /// <summary>
        /// Makes Dispose(bool) run its cleanup at most once, whether it is reached from Dispose or
        /// from the finalizer.
        /// </summary>
        private bool disposedValue = false;// 要检测冗余调用
        /// <summary>
        /// Mean of the FAM samples in the noise window, subtracted from every filtered FAM value
        /// during compensation.
        /// </summary>
        private double famNoiseValue;
        private double vicNoiseValue;
        /// <summary>
        /// Set only after a read succeeds: it is the shorter of the two list lengths, because the
        /// channels can end on different rows.
        /// </summary>
        private int fluDataCounts;//荧光数据量

        private double thresholdValueAdd;//每ul阈值增量

        //标定公使所需参数
        /// <summary>
        /// 采样频率 单位HZ
        /// </summary>
        private double fsHZ = 400_000.0;
        /// <summary>
        /// 计算超越点所需数据指数
        /// </summary>
        private int transfinitePoints = 400;
        /// <summary>
        /// With K1 and K2 both 0 the compensation denominator is 1, so values pass through with
        /// only the noise removed.
        /// </summary>
        private double K1 = 0;
        private double K2 = 0;
        /// <summary>
        /// 荧光数据量
        /// </summary>
        public int DataLength { get { return fluDataCounts; } }

        /// <summary>
        /// The reset values repeat the field initializers. K1 and K2 stay 0 until InitParamData
        /// changes them.
        /// </summary>
        public DecomposeTXT()
        {
            famDataList = new List<UInt16>();
            vicDataList = new List<UInt16>();
            fluDataCounts = 0;
            famNoiseValue = 0;
            vicNoiseValue = 0;
            fsHZ = 400_000.0;
            thresholdValueAdd = 1400;
            transfinitePoints = 400;
            K1 = 0;
            K2 = 0;
        }

        /// <summary>
        /// The finalizer runs the same cleanup without the console output, which only happens when
        /// disposing is true.
        /// </summary>
        ~DecomposeTXT()
        {
            Dispose(false);
        }

        /// <summary>
        /// 从文件读取数据
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        public bool GetFamAndVicDataFromTxt(string filePath)
        {
            // Returns false if any line fails to parse or the file cannot be read. In that case
            // the lists may hold a partial read and DataLength keeps its previous value.
            return SplitDataFromTxt(filePath);
        }
        /// <summary>
        /// 初始化采样频率和串扰补偿参数
        /// </summary>
        public void InitParamData(double fs, double k1, double k2)
        {
            // fs is in samples per second. A peak time t seconds maps to sample index round(t ×
            // fs), so a wrong rate moves every lookup.
            fsHZ = fs;
            K1 = k1;
            K2 = k2;
        }

        /// <summary>
        /// 滤波、荧光串扰补偿获取荧光数据
        /// </summary>
        /// <returns></returns>
        public bool GetFamAndVicValueAfterCompensation(List<double> peakTimes, ref List<double> fd, ref List<double> vf)
        {
            // Appends one value per peak time to fd and vf without clearing them first, so results
            // from repeated calls accumulate in caller-owned lists.
            return GetFamAndVicFluorescenceValueData(peakTimes, ref fd, ref vf);
        }

        public double GetFamNoiseValue()
        {
            return famNoiseValue;
        }

        public double GetVicNoiseValue()
        {
            return vicNoiseValue;
        }

        /// <summary>
        /// 分解txt原始数据 固定相对位置
        /// </summary>
        /// <param name="filePath"></param>
        /// <returns></returns>
        private bool SplitDataFromTxt(string filePath)
        {
            // New lists are made before the file is opened, so a failed read still discards the
            // previous data.
            famDataList = new List<ushort>();
            vicDataList = new List<ushort>();
            // Encoding.Default is the platform default text encoding. Each line must hold one
            // unsigned integer in 0..65535, or Convert.ToUInt16 throws and the read fails.
            StreamReader sr = new StreamReader(filePath, Encoding.Default);
            String fluData;
            // Rows repeat in blocks of 25088. Within a block, rows 4..24579 form 8 frames of 3072
            // rows, and the remaining 512 rows of each block are discarded.
            uint allPointsCount = 25088;
            ulong mRowsIndex = 0;
            double famNoiseSum = 0;
            double vicNoiseSum = 0;
            ulong famNoisePoints = 0;
            ulong vicNoisePoints = 0;
            // The first 400,000 samples of each channel are skipped for noise, and the next
            // 2,000,000 samples (5 × 400,000) are summed.
            ulong cyclesPerCount = 400000;
            try
            {
                // mRowsIndex is 1-based, so the first line read has index 1 and falls in the
                // skipped 0..3 range.
                while ((fluData = sr.ReadLine()) != null)
                {
                    mRowsIndex++;
                    UInt64 fixedIndex = mRowsIndex % allPointsCount;
                    // Keeps only rows 4..24579 of each block. Row 25088 gives 0, and rows
                    // 24580..25087 fall outside the range.
                    if (fixedIndex > 3 && fixedIndex < 24580)
                    {
                        // Position inside a 3072-row frame. For example, row 3077 gives 5 (VIC),
                        // row 1030 gives 1030 (FAM), and row 3074 gives 2 (skipped).
                        fixedIndex = fixedIndex % 3072;
                        // Offsets 4..1027 are 1024 VIC samples and 1028..2051 are 1024 FAM
                        // samples. Offsets 0..3 and 2052..3071 are dropped.
                        if (fixedIndex >= 4 && fixedIndex <= 1027)
                        {
                            vicDataList.Add(Convert.ToUInt16(fluData));
                            // The counter stops at 2,400,000, and only counts 400,001 through
                            // 2,400,000 are added to the sum.
                            if (vicNoisePoints < 6 * cyclesPerCount)
                            {
                                vicNoisePoints++;
                                if (vicNoisePoints > cyclesPerCount)
                                    vicNoiseSum += Convert.ToUInt16(fluData);
                            }
                        }
                        else if (fixedIndex >= 1028 && fixedIndex <= 2051)
                        {
                            famDataList.Add(Convert.ToUInt16(fluData));
                            if (famNoisePoints < 6 * cyclesPerCount)
                            {
                                famNoisePoints++;
                                if (famNoisePoints > cyclesPerCount)
                                    famNoiseSum += Convert.ToUInt16(fluData);
                            }
                        }
                        else
                        {
                            //中间空白区域
                        }

                    }
                }
                // Using the shorter length keeps any index below DataLength valid in both lists.
                fluDataCounts = Math.Min(famDataList.Count, vicDataList.Count);
                // The divisor is fixed at 2,000,000. A file with fewer samples in a channel still
                // divides by that count, which gives a smaller mean.
                famNoiseValue = famNoiseSum / (5 * cyclesPerCount);
                vicNoiseValue = vicNoiseSum / (5 * cyclesPerCount);
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the bool result is the caller's only
                // signal of failure.
                LogOutPut.OutErrLogWithMessage(ex);
                return false;
            }
            finally
            {
                // Runs on success and on failure, so the file handle is released either way.
                sr.Close();
            }
            return true;
        }


        private bool SplitDataFromTxt2(string filePath)
        {
            return true;
        }

        /// <summary>
        /// 获取Fam和Vic最终数据
        /// </summary>
        /// <returns></returns>
        private bool GetFamAndVicFluorescenceValueData(List<double> peakTimes, ref List<double> fd, ref List<double> vd)
        {
            // Each peak time gives one FAM and one VIC value. Both are filtered at the same index,
            // have their channel's noise mean removed, and are then unmixed with K1 and K2.
            try
            {
                // The filter is disposed when the loop ends. Its coefficients are held only for
                // the duration of this call.
                using (FIR_Filter ff = new FIR_Filter())
                {
                    // GetFilterFIR runs before each lookup because CalcFIRForIndex reads
                    // filterParameters and fails while that is null. Index example: t = 0.0125 s
                    // at 400,000 Hz gives 5000. An index at or beyond a list's length yields a
                    // filtered value of 0, leaving minus the noise mean.
                    foreach (double time in peakTimes)
                    {
                        //巴特计算
                        ff.GetFilterFIR();

                        // 获取相应峰值时间对应的fam vic数据位置
                        int index = (int)Math.Round(time * fsHZ);

                        // 获取指定位置Index处的Fam和Vic的滤波数据，除噪声
                        double famValue = ff.CalcFIRForIndex(famDataList, index) - famNoiseValue;
                        // A negative time gives a negative index, for which CalcFIRForIndex runs
                        // no terms and returns 0.
                        double vicValue = ff.CalcFIRForIndex(vicDataList, index) - vicNoiseValue;


                        //串扰补偿数值
                        // calibration 
                        if (1 - K1 * K2 != 0)
                        {
                            // The original FAM value is kept because the VIC formula needs it
                            // after famValue has been overwritten.
                            double rawFamValue = famValue;
                            // This solves F = fam + K1·vic and V = vic + K2·fam. Example: K1 =
                            // 0.1, K2 = 0.2, F = 100, V = 50 gives a denominator of 0.98, fam ≈
                            // 96.94 and vic ≈ 30.61. When K1·K2 is exactly 1 this step is skipped
                            // and the noise-corrected values are appended unchanged.
                            famValue = (famValue - K1 * vicValue) / (1 - K1 * K2);
                            vicValue = (vicValue - K2 * rawFamValue) / (1 - K1 * K2);
                        }


                        //加入到fd数组最后面
                        fd.Add(famValue);
                        //加入到vd数组最后面
                        vd.Add(vicValue);
                    }
                }
                // Forces a full garbage collection after each batch of lookups.
                GC.Collect();
            }
            catch (Exception ex)
            {
                LogOutPut.OutErrLogWithMessage(ex);
                return false;
            }

            return true;
        }



        /// <summary>
        /// 用于列表流的释放
        /// </summary>
        /// <param name="listClass"></param>
        /// <typeparam name="T"></typeparam>
        private void ClearList<T>(ref List<T> listClass)
        {
            // Takes the field by ref so the field itself ends up null, not just a local copy.
            if(listClass!=null)
                listClass.Clear();
            listClass = null;
        }


        #region IDisposable 支持


        /// <summary>
        /// 重写Dispose释放方法
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // After this runs, famDataList and vicDataList are null, and later reads or
            // compensation calls fail through their catch blocks.
            if (!disposedValue)
            {
                if (disposing)
                {
                    // Reads famDataList.Count before ClearList sets it to null, so this line must
                    // stay above the clearing calls.
                    Console.WriteLine("famDataList.Clear()" + famDataList.Count.ToString());
                }

                this.ClearList(ref famDataList);
                this.ClearList(ref vicDataList);

                disposedValue = true;
            }
        }


        /// <summary>
        /// 用户使用的Dispose函数
        /// </summary>
        public void Dispose()
        {
            // 不更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
            // Stops the finalizer from running Dispose(false) a second time on an object that is
            // already cleaned up.
            GC.SuppressFinalize(this);
        }
        #endregion
    }



    /// <summary>
    /// 实现巴特fir滤波参数
    /// </summary>
    public class FIR_Filter : IDisposable
    {
        /// <summary>
        /// Tap count. states holds one extra slot so the shift loop in process can write index
        /// FIR_N.
        /// </summary>
        public const uint FIR_N = 65;

        /// <summary>
        /// A symmetric set of 65 coefficients, mirrored around index 32, with zero weight at both
        /// ends. GetFilterFIR copies it into filterParameters.
        /// </summary>
        public double[] FIR_BlackMan =
                {
0.0,
9.58260065529547e-06,
4.35690019212192e-05,
0.000110880574155264,
0.00022210580519494,
0.000389712769522693,
0.00062810850471379,
0.00095351342195587,
0.00138363075998172,
0.00193710517036686,
0.00263277989837151,
0.00348877768041088,
0.00452144534756772,
0.0057442151538551,
0.00716644607778792,
0.00879231497252083,
0.0106198298738062,
0.0126400356851942,
0.0148364758014689,
0.0171849622553228,
0.019653692215691,
0.0222037309229729,
0.0247898614214454,
0.0273617808975035,
0.0298656032877844,
0.0322456093188529,
0.0344461694378097,
0.0364137531969674,
0.0380989313541896,
0.0394582747623807,
0.0404560572603351,
0.0410656781343703,
0.0412707328698469,
0.0410656781343703,
0.0404560572603351,
0.0394582747623807,
0.0380989313541896,
0.0364137531969674,
0.0344461694378097,
0.0322456093188529,
0.0298656032877844,
0.0273617808975035,
0.0247898614214454,
0.0222037309229729,
0.019653692215691,
0.0171849622553228,
0.0148364758014689,
0.0126400356851942,
0.0106198298738062,
0.00879231497252083,
0.00716644607778792,
0.0057442151538551,
0.00452144534756772,
0.00348877768041088,
0.00263277989837151,
0.00193710517036686,
0.00138363075998172,
0.00095351342195587,
0.00062810850471379,
0.000389712769522693,
0.00022210580519494,
0.000110880574155264,
4.35690019212192e-05,
9.58260065529547e-06,
0.0
};
        /// <summary>
        /// Delay line for process: states[i] holds the input from i samples earlier.
        /// ClearDataStatus zeroes it so a new series starts with no history.
        /// </summary>
        private double[] states = new double[FIR_N + 1];
        private bool disposedValue = false;//// 要检测冗余调用
        /// <summary>
        /// A single shared instance created when the type is first used. Its state buffer is common
        /// to all code that uses FF.
        /// </summary>
        public static FIR_Filter FF = new FIR_Filter();
        public FIR_Filter()
        {
            ClearDataStatus();
        }

        ~FIR_Filter()
        {
        }

        /// <summary>
        /// Zeroing all 66 slots makes the first 64 outputs of a series behave as if the input had
        /// been zero before it started.
        /// </summary>
        private void ClearDataStatus()
        {
            for (int i = 0; i < FIR_N + 1; i++)
            {
                states[i] = 0;
            }
        }

        /// <summary>
        /// This is a streaming FIR filter. Each input sample enters states[0], the output is the
        /// sum over i of h[i]·states[i] for 65 taps, and then every slot shifts one place toward
        /// the end. The output has the same length as the input, and N is not used.
        /// </summary>
        private void process(List<ushort> x, ref List<double> y, UInt64 N)
        {
            // 循环需要处理的数据点
            double xValue = 0;
            foreach (ushort item in x)
            {
                xValue = 0;
                // 加入最新数据
                states[0] = item;
                // FIR计算
                for (int i = 0; i < FIR_N; i++)
                {
                    // 累加计算
                    double tmp = FIR_BlackMan[i] * states[i];
                    // states[65] receives a shifted value but is never multiplied, because the sum
                    // only covers indexes 0..64.
                    xValue += tmp;
                }
                // 计算之后，将结果、定标后的结果输出
                y.Add(xValue);

                // 储存器更新
                for (int i = (int)FIR_N - 1; i >= 0; i--)
                    // 储存器位置更新
                    states[i + 1] = states[i];
            }
        }

        /// <summary>
        /// 巴特fir滤波
        /// </summary>
        /// <param name="pReadData"></param>
        /// <param name="pDstData"></param>
        /// <param name="datalength"></param>
        /// <returns></returns>
        public bool BlackFIR(List<ushort> pReadData, ref List<Double> pDstData, UInt64 datalength)
        {
            // An empty input returns false before pDstData is touched, so the caller's list keeps
            // its contents.
            if (pReadData.Count == 0)
            {
                return false;
            }
            // Clearing the output and the state on every call makes results independent of earlier
            // calls on the same instance.
            try
            {
                //初始化输出
                pDstData.Clear();
                //内部数据清零
                ClearDataStatus();

                //滤波实现
                process(pReadData, ref pDstData, datalength);
            }
            catch (Exception e)
            {
                LogOutPut.OutErrLogWithMessage(e);
                return false;
            }
            return true;
        }

        #region 用于计算拐点的巴特滤波
        /// <summary>
        /// 滤波系数
        /// </summary>
        public List<double> filterParameters { get; set; }

        /// <summary>
        /// 获取滤波系数
        /// </summary>
        public void GetFilterFIR()
        {
            // This builds a new list on each call, so calling it again resets any coefficients
            // assigned to filterParameters from outside.
            filterParameters = new List<double>(FIR_BlackMan);
        }

        /// <summary>
        /// 按照原始数据分块滤波后形成一个列表返回
        /// </summary>
        /// <param name="dataSerial"></param>
        /// <param name="FIRResult"></param>
        /// <returns></returns>
        public bool ThreadToCalcFIR(List<uint> dataSerial, ref List<double> FIRResult)
        {
            // The series is split into four ranges filtered in parallel. Each output depends only
            // on the shared input and the coefficients, so the concatenated chunks match a
            // single-pass CalcFIR.
            int length = dataSerial.Count;
            // Math.Round uses round-half-to-even. Length 10 gives 2, so the ranges are [0,2),
            // [2,4), [4,6), [6,10). Length 1 gives 0, so only the last task produces output.
            int readLengthSteps = (int)Math.Round(length / 4.0);

            try
            {
                //获取滤波系数
                GetFilterFIR();
                //开始多线程滤波
                var task1 = System.Threading.Tasks.Task.Run(() => CalcFIR(dataSerial, 0, readLengthSteps));
                var task2 = System.Threading.Tasks.Task.Run(() => CalcFIR(dataSerial, readLengthSteps, 2 * readLengthSteps));
                var task3 = System.Threading.Tasks.Task.Run(() => CalcFIR(dataSerial, 2 * readLengthSteps, 3 * readLengthSteps));
                // The last range ends at length and takes whatever the first three did not cover.
                var task4 = System.Threading.Tasks.Task.Run(() => CalcFIR(dataSerial, 3 * readLengthSteps, length));

                System.Threading.Tasks.Task[] tasks = { task1, task2, task3, task4 };
                // A faulted task makes WaitAll throw, which the catch below turns into a false
                // return.
                System.Threading.Tasks.Task.WaitAll(tasks);

                // The chunks are appended in task order, so the output follows the input order.
                // FIRResult is not cleared first.
                foreach (double item in task1.Result)
                {
                    FIRResult.Add(item);
                }
                task1.Dispose();
                foreach (double item in task2.Result)
                {
                    FIRResult.Add(item);
                }
                task2.Dispose();
                foreach (double item in task3.Result)
                {
                    FIRResult.Add(item);
                }
                task3.Dispose();
                foreach (double item in task4.Result)
                {
                    FIRResult.Add(item);
                }
                task4.Dispose();
            }
            catch (Exception ex)
            {
                LogOutPut.OutErrLogWithMessage(ex);
                return false;
            }

            return true;
        }


        /// <summary>
        /// 根据参数filterParameters对原始数据指定区间进行fir滤波
        /// </summary>
        /// <param name="dataSerial"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns></returns>
        public List<double> CalcFIR(List<uint> dataSerial, int startIndex, int endIndex)
        {
            // This is read outside the try block, so a null filterParameters escapes and faults
            // the calling task.
            int Lfilter = filterParameters.Count;

            List<double> filterData = new List<double>();
            try
            {
                for (int i = startIndex; i < endIndex; i++)//原始数据
                {
                    double filterResult = 0;
                    // Near the start of the series only indexes 0..i exist. For example, i = 2
                    // gives h0·x2 + h1·x1 + h2·x0, which is the same as zero-padding before the
                    // first sample.
                    if (i < Lfilter)
                    {
                        for (int index = 0; index <= i; index++)//滤波器
                        {
                            filterResult += filterParameters[index] * dataSerial[i - index];
                        }
                    }
                    else
                    {
                        for (int index = 0; index < Lfilter; index++)//滤波器
                        {
                            filterResult += filterParameters[index] * dataSerial[i - index];
                        }
                    }
                    filterData.Add(filterResult);
                }
            }
            catch (Exception ex)
            {
                // An error is logged and the list built so far is returned. A failing chunk
                // therefore shortens the combined output instead of failing the call.
                LogOutPut.OutErrLogWithMessage(ex);
            }
            return filterData;
        }

        /// <summary>
        /// 根据参数filterParameters对原始数据进行fir滤波
        /// </summary>
        /// <param name="dataSerial"></param>
        /// <returns></returns>
        public List<double> CalcFIR(List<uint> dataSerial)
        {
            // This overload loads the coefficients itself, so it needs no earlier GetFilterFIR
            // call. It produces exactly one output per input sample.
            int N = dataSerial.Count;
            //巴特滤波计算
            GetFilterFIR();
            int Lfilter = filterParameters.Count;

            List<double> filterData = new List<double>();
            for (int i = 0; i < N; i++)//原始数据
            {
                double filterResult = 0;
                if (i < Lfilter)
                {
                    for (int index = 0; index <= i; index++)//滤波器
                    {
                        filterResult += filterParameters[index] * dataSerial[i - index];
                    }
                }
                else
                {
                    for (int index = 0; index < Lfilter; index++)//滤波器
                    {
                        filterResult += filterParameters[index] * dataSerial[i - index];
                    }
                }
                filterData.Add(filterResult);
            }
            return filterData;
        }

        /// <summary>
        /// 根据参数filterParameters对指定索引原始数据进行fir滤波
        /// </summary>
        /// <param name="dataSerial"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public double CalcFIRForIndex(List<ushort> dataSerial, int index)
        {
            // This reads filterParameters without loading it, so GetFilterFIR must have run on
            // this instance first.
            int N = dataSerial.Count;

            // Out-of-range indexes return 0 instead of throwing. The caller subtracts noise from
            // this 0.
            if (index >= N) return 0;
            //巴特滤波计算
            int Lfilter = filterParameters.Count;

            double filterResult = 0;
            // Uses the same partial sum as CalcFIR for early indexes, so the value equals element
            // index of a full CalcFIR run over the same list.
            if (index < Lfilter)
            {
                for (int fi = 0; fi <= index; fi++)//滤波器
                {
                    filterResult += filterParameters[fi] * dataSerial[index - fi];
                }
            }
            else
            {
                for (int fi = 0; fi < Lfilter; fi++)//滤波器
                {
                    filterResult += filterParameters[fi] * dataSerial[index - fi];
                }
            }
            return filterResult;
        }


        /// <summary>
        /// 按照原始数据分块滤波后形成一个列表返回
        /// </summary>
        /// <param name="dataSerial1"></param>
        /// <param name="dataSerial2"></param>
        /// <param name="dataLength"></param>
        /// <param name="FIRResult"></param>
        /// <returns></returns>
        public bool ThreadToCalcFIR(List<ushort> dataSerial1, List<ushort> dataSerial2, int dataLength, ref List<double> FIRResult)
        {
            // dataLength comes from the caller and must not exceed either list's count. Otherwise
            // the last chunk's indexing throws inside CalcFIR and that chunk comes back short.
            int readLengthSteps = (int)Math.Round(dataLength / 4.0);
            try
            {
                //获取滤波系数
                GetFilterFIR();
                //开始多线程滤波
                var task1 = System.Threading.Tasks.Task.Run(() => CalcFIR(dataSerial1, dataSerial2, 0, readLengthSteps));
                var task2 = System.Threading.Tasks.Task.Run(() => CalcFIR(dataSerial1, dataSerial2, readLengthSteps, 2 * readLengthSteps));
                var task3 = System.Threading.Tasks.Task.Run(() => CalcFIR(dataSerial1, dataSerial2, 2 * readLengthSteps, 3 * readLengthSteps));
                // The last task covers up to dataLength, using the same split rule as the
                // single-series overload.
                var task4 = System.Threading.Tasks.Task.Run(() => CalcFIR(dataSerial1, dataSerial2, 3 * readLengthSteps, dataLength));

                System.Threading.Tasks.Task[] tasks = { task1, task2, task3, task4 };
                System.Threading.Tasks.Task.WaitAll(tasks);

                // Appends without clearing, in chunk order, exactly as the single-series overload
                // does.
                foreach (double item in task1.Result)
                {
                    FIRResult.Add(item);
                }
                task1.Dispose();
                foreach (double item in task2.Result)
                {
                    FIRResult.Add(item);
                }
                task2.Dispose();
                foreach (double item in task3.Result)
                {
                    FIRResult.Add(item);
                }
                task3.Dispose();
                foreach (double item in task4.Result)
                {
                    FIRResult.Add(item);
                }
                task4.Dispose();
            }
            catch (Exception ex)
            {
                LogOutPut.OutErrLogWithMessage(ex);
                return false;
            }

            return true;
        }


        /// <summary>
        /// 根据参数filterParameters对两路原始数据之和进行fir滤波
        /// </summary>
        /// <param name="dataSerial1"></param>
        /// <param name="dataSerial2"></param>
        /// <param name="startIndex"></param>
        /// <param name="endIndex"></param>
        /// <returns></returns>
        public List<double> CalcFIR(List<ushort> dataSerial1, List<ushort> dataSerial2, int startIndex, int endIndex)
        {
            // Filters the element-wise sum of the two series. Both lists must be long enough at
            // every index inside [startIndex, endIndex).
            int Lfilter = filterParameters.Count;

            List<double> filterData = new List<double>();
            try
            {
                for (int i = startIndex; i < endIndex; i++)//原始数据
                {
                    double filterResult = 0;
                    if (i < Lfilter)
                    {
                        for (int index = 0; index <= i; index++)//滤波器
                        {
                            // Each ushort pair is added as int, so 65535 + 65535 gives 131070
                            // without wrapping.
                            filterResult += filterParameters[index] * (dataSerial1[i - index] + dataSerial2[i - index]);
                        }
                    }
                    else
                    {
                        for (int index = 0; index < Lfilter; index++)//滤波器
                        {
                            filterResult += filterParameters[index] * (dataSerial1[i - index] + dataSerial2[i - index]);
                        }
                    }
                    filterData.Add(filterResult);
                }
            }
            catch (Exception ex)
            {
                LogOutPut.OutErrLogWithMessage(ex);
            }

            return filterData;
        }

        #endregion


        #region IDisposable 支持


        /// <summary>
        /// 处理Dispose相应操作
        /// </summary>
        /// <param name="disposing"></param>
        protected virtual void Dispose(bool disposing)
        {
            // Only drops the coefficients. Any use of CalcFIR* after this needs another
            // GetFilterFIR call, and CalcFIRForIndex fails until then.
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                //清空滤波系数
                filterParameters = null;

                disposedValue = true;
            }
        }


        /// <summary>
        /// 用户使用的Dispose函数
        /// </summary>
        public void Dispose()
        {
            // 不更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
            // The finalizer is empty, so suppressing it only skips an empty call.
            GC.SuppressFinalize(this);
        }
        #endregion

    }



}
