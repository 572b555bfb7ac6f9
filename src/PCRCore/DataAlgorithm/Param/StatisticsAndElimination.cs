/*
 * Screens feature rows in two passes and keeps the survivors in desCharcData. The time pass bins
 * peak times into a histogram and finds windows that begin with three consecutive occupied bins.
 * It keeps the rows whose peak time lies in a window, after which srcCharcData and desCharcData
 * are one object. The pulse-width pass finds the width mode and widens a band around it in 0.25
 * steps until the band holds surplusRatio of the rows. It then copies the rows inside the band
 * into a new desCharcData. That pass reads desCharcData, so the time pass must run first.
 */
using PCRCore.GraphicsProcessing;
using PCRCore.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PCRCore.DataAlgorithm.Param
{
    /// <summary>
    /// 数据筛选（分布/脉宽）
    /// </summary>
    public class StatisticsAndElimination : IDisposable
    {
        /// <summary>
        /// 存放蜂簇数据
        /// </summary>
        private List<WaveformFiltrate> waveformFiltrates;
        /// <summary>
        /// 原始特征值数据
        /// </summary>
        private CharacteristicValueParam srcCharcData;
        /// <summary>
        /// 筛选过后剩余特征值数据
        /// </summary>
        private CharacteristicValueParam desCharcData;
        /// <summary>
        /// 筛选过后剩余结果数据数量
        /// </summary>
        public long desCharcDataLenth
        {
            get
            {
                return desCharcData == null ? 0 : desCharcData.lengths;
            }
        }

        public double desCharcDataPWAve
        {
            get
            {
                // Reads desCharcData directly, so it throws while that holds no rows, because an
                // empty list has no average.
                return desCharcData.pwAve;
            }
        }

        #region 参数设置
        /// <summary>
        /// 按时刻统计数据
        /// </summary>
        private List<HistogramData> histogramDataPT = new List<HistogramData>();
        /// <summary>
        /// 检测蜂簇的统计间隔
        /// </summary>
        private double intervalStatis = 1;
        /// <summary>
        /// 统计起始时刻
        /// </summary>
        private double minLStatis = 0;
        /// <summary>
        /// 统计结束时刻
        /// </summary>
        private double maxLStatis = 122;

        /// <summary>
        /// 脉宽排除界限参数，统计众数的上界限
        /// </summary>
        private double pwModeUpLimit = 15;
        /// <summary>
        /// Together with PwModeDownLimit, this sets the range in which the pulse-width mode is
        /// searched, 9 to 15 by default; set both before the pulse-width pass.
        /// </summary>
        public double PwModeUpLimit
        {
            get { return pwModeUpLimit; }
            set { pwModeUpLimit = value; }
        }

        /// <summary>
        /// 脉宽排除界限参数，统计众数的下界限
        /// </summary>
        private double pwModeDownLimit = 9;
        public double PwModeDownLimit
        {
            get { return pwModeDownLimit; }
            set { pwModeDownLimit = value; }
        }

        /// <summary>
        /// 脉宽排除界限参数，上下界限搜索次数限制
        /// </summary>
        private double pwStepNum = 12;
        /// <summary>
        /// Maximum number of widening steps of 0.25; with the default 12, the band can reach the
        /// mode ± 3.
        /// </summary>
        public double PwStepNum
        {
            get { return pwStepNum; }
            set { pwStepNum = value; }
        }

        /// <summary>
        /// 剩余数据占比
        /// </summary>
        private double surplusRatio = 0.9;
        /// <summary>
        /// Share of rows the pulse-width band must hold before widening stops; with the default 0.9
        /// and 100 rows, the target is 90.
        /// </summary>
        public double SurplusRatio
        {
            get { return surplusRatio; }
            set { surplusRatio = value; }
        }
        #endregion

        #region 参数获取
        /// <summary>
        /// 统计的脉宽众数
        /// </summary>
        private double pwMode = 0;
        public double PwMode
        {
            get { return pwMode; }
        }

        /// <summary>
        /// 计算结果脉宽平均数
        /// </summary>
        private double pwAve = 0;
        public double PwAve
        {
            get { return pwAve;}
        }

        /// <summary>
        /// 计算的脉宽上界限
        /// </summary>
        private double thePWUpIncrement;
        public double ThePWUpIncrement
        {
            get { return thePWUpIncrement; }
        }

        /// <summary>
        /// 计算的脉宽下界限
        /// </summary>
        private double thePWDownIncrement;
        public double ThePWDownIncrement
        {
            get { return thePWDownIncrement; }
        }

        /// <summary>
        /// 脉宽上界限值之上的筛掉的数据数量
        /// </summary>
        private int theUpEliminateNum;
        public int TheUpEliminateNum
        {
            get { return theUpEliminateNum; }
        }

        /// <summary>
        /// 脉宽下界限值之下的筛掉的数据数量
        /// </summary>
        private int theDownEliminateNum;
        public int TheDownEliminateNum
        {
            get { return theDownEliminateNum; }
        }
        #endregion

        private bool disposedValue;

        #region 数据和参数设置
        /// <summary>
        /// 无参数
        /// </summary>
        public StatisticsAndElimination()
        {
            // This constructor leaves srcCharcData null, so the screening methods need data from
            // one of the other constructors.
            waveformFiltrates = new List<WaveformFiltrate>();
            desCharcData = new CharacteristicValueParam();
        }

        /// <summary>
        /// 设置数据，无参数
        /// </summary>
        /// <param name="sd"></param>
        public StatisticsAndElimination(CharacteristicValueParam sd)
        {
            waveformFiltrates = new List<WaveformFiltrate>();
            // Keeps a reference to sd rather than a copy; the four-argument constructor copies it
            // instead.
            srcCharcData = sd;
            desCharcData = new CharacteristicValueParam();
        }

        /// <summary>
        /// 设置数据和参数
        /// </summary>
        /// <param name="sd"></param>
        /// <param name="interval"></param>
        /// <param name="minL"></param>
        /// <param name="maxL"></param>
        public StatisticsAndElimination(CharacteristicValueParam sd, double interval, double minL, double maxL)
        {
            waveformFiltrates = new List<WaveformFiltrate>();
            intervalStatis = interval;
            minLStatis = minL;
            maxLStatis = maxL;
            // Copies sd and replaces the default time range (interval 1, from 0 to 122) with the
            // given values.
            srcCharcData = new CharacteristicValueParam(sd);
            desCharcData = new CharacteristicValueParam();
        }
        #endregion

        #region 处理过程
        /// <summary>
        /// 根据时间统计数据并剔除连续性差的数据
        /// </summary>
        /// <returns></returns>
        private bool StatisticsFormTimesAndFiltrate()
        {
            // Fills histogramDataPT with peak-time counts from minLStatis to maxLStatis in steps
            // of intervalStatis.
            return Histogram.GetHistogram(srcCharcData.GetPeakTimePlot(), intervalStatis, minLStatis, maxLStatis, ref histogramDataPT);
        }

        private bool GetValidTimeQuantum()
        {
            WaveformFiltrate waveformData = new WaveformFiltrate();
            bool start = false;
            // Stops two bins early so the look-ahead at i + 2 stays below (maxLStatis −
            // minLStatis) / intervalStatis; with the defaults, i runs from 0 to 119. A window
            // still open when the scan ends is not added.
            for (int i = 0; i < (int)((maxLStatis - minLStatis) / intervalStatis) - 2; i++)
            {
                // Example: counts 0, 2, 1, 3, 0 open a window at bin 1's startTimes. At bin 3,
                // whose next bin is empty, the window closes with bin 3's endTimes. One or two
                // isolated occupied bins never open a window.
                if (!start && histogramDataPT[i].intervalCounts != 0
                    && histogramDataPT[i + 1].intervalCounts != 0
                    && histogramDataPT[i + 2].intervalCounts != 0)
                {
                    waveformData.start = histogramDataPT[i].startTimes;
                    start = true;
                }
                else if (start && histogramDataPT[i].intervalCounts != 0
                    && histogramDataPT[i + 1].intervalCounts == 0)
                {
                    waveformData.end = histogramDataPT[i].endTimes;
                    start = false;
                    waveformFiltrates.Add(waveformData);
                }
            }

            return true;
        }

        private bool GetResultDataInValidTime()
        {
            List<double> ptpData = srcCharcData.GetPeakTimePlot();
            for (int i = 0; i < ptpData.Count(); i++)
            {
                for (int j = 0; j < waveformFiltrates.Count(); j++)
                {
                    // Each window is half-open, [start, end), and the break adds a row only once
                    // even if it falls in overlapping windows.
                    if (ptpData[i] >= waveformFiltrates[j].start && ptpData[i] < waveformFiltrates[j].end)
                    {
                        CharaValuePS charaValue;
                        srcCharcData.GetCharaData(i, out charaValue);

                        desCharcData.AddData(charaValue);
                        break;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 剔除脉宽数据，得到可接受脉宽下界和上界
        /// </summary>
        /// <param name="srcPWData"></param>
        /// <param name="boundPW"></param>
        /// <returns></returns>
        private bool GetPluseWidthEliminateBound(List<double> srcPWData, ref WaveformFiltrate boundPW)
        {
            // The same 0.25 is used for the bin width and for the widening step, so each step
            // moves indexMin down and indexMax up by one.
            double interval = 0.25;
            List<HistogramData> histDataPW = new List<HistogramData>();
            try
            {
                double modeTemp;
                // If no mode is found in the limit range, the method returns false and pwMode
                // keeps its previous value.
                if (MathMethods.GetModeFormList(srcPWData, out modeTemp, pwModeDownLimit, pwModeUpLimit))
                {
                    pwMode = modeTemp;

                    double increasedNum = modeTemp;
                    double  decreasedNum = modeTemp;

                    if (!Histogram.GetHistogram(srcPWData, interval, 0, srcPWData.Max(), ref histDataPW))
                        return false;

                    double srcCountd = srcPWData.Count * surplusRatio;
                    // Example with mode 12: the first step gives the band 11.75 to 12.25, with
                    // indexes 47 and 49. If those bins hold at least srcCountd rows the loop
                    // breaks; otherwise the band widens to 11.5 to 12.5. When pwStepNum steps pass
                    // without reaching the target, the last and widest band is used.
                    for (int i = 0; i < pwStepNum; i++)
                    {
                        increasedNum = Math.Round(increasedNum + interval, 2);
                        decreasedNum = Math.Round(decreasedNum - interval, 2);

                        int indexMin = (int)(decreasedNum / interval);
                        int indexMax = (int)(increasedNum / interval);

                        double sumNum;
                        MathMethods.GetSumFormListByIndex(histDataPW, indexMin, indexMax, out sumNum);

                        if (sumNum >= srcCountd)
                        {
                            break;
                        }
                    }

                    boundPW.start = decreasedNum;
                    boundPW.end = increasedNum;

                    // Stores how far each edge ended up from the mode; for example, 0.5 on both
                    // sides after two steps from 12.
                    thePWUpIncrement = increasedNum - pwMode;

                    thePWDownIncrement = pwMode - decreasedNum;

                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                LogOutPut.OutErrLogWithMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// 取脉宽界限中的数据
        /// </summary>
        /// <param name="srcData"></param>
        /// <param name="desData"></param>
        /// <param name="boundPW"></param>
        /// <returns></returns>
        private bool GetResultDataInPluseWidthBound(CharacteristicValueParam srcData, ref CharacteristicValueParam desData, WaveformFiltrate boundPW)
        {
            // desData is replaced by a new object rather than cleared. After the time pass,
            // srcData and desCharcData are the same object, so the new instance leaves the rows
            // being read intact.
            desData = new CharacteristicValueParam();
            List<double> pwData = srcData.GetPluseWidth();
            theDownEliminateNum = 0;
            theUpEliminateNum = 0;
            for (int i = 0; i < pwData.Count(); i++)
            {
                // The band includes both ends; rows below start count as down eliminations and
                // rows above end as up eliminations, and both counts are reset on each call.
                if (pwData[i] >= boundPW.start && pwData[i] <= boundPW.end)
                {
                    CharaValuePS charaValue;
                    srcData.GetCharaData(i, out charaValue);

                    desData.AddData(charaValue);
                }
                else if (pwData[i] < boundPW.start)
                {
                    theDownEliminateNum += 1;
                }
                else
                {
                    theUpEliminateNum += 1;
                }
            }
            // If no row falls inside the band, this throws, because an empty list has no average.
            pwAve = desData.pwAve;

            return true;
        }
        #endregion

        #region 向上提供的对外方法
        /// <summary>
        /// 根据时间连续性筛选数据
        /// </summary>
        /// <returns></returns>
        public bool GetDataScreeningIndexForContinuityOfTime()
        {
            //统计时间数据
            if (!StatisticsFormTimesAndFiltrate())
                return false;

            //获取有效时间界限
            GetValidTimeQuantum();

            //剔除无效时间数据
            GetResultDataInValidTime();

            // Makes the time-screened rows the source for the pulse-width pass; both fields now
            // refer to one object.
            srcCharcData = desCharcData;

            return true;
        }

        /// <summary>
        /// 根据脉宽界限筛选数据，返回筛选过后peakTimePlot数据
        /// </summary>
        /// <returns></returns>
        public List<double> GetPeakTimePlotDataAfterExcludeByPluseWidth()
        {
            WaveformFiltrate pwBound = new WaveformFiltrate();

            //得到脉宽界限值上下界
            if (GetPluseWidthEliminateBound(desCharcData.GetPluseWidth(), ref pwBound))
            {
                if (GetResultDataInPluseWidthBound(srcCharcData, ref desCharcData, pwBound))
                {
                    // The returned list is the live peak-time column of the new desCharcData.
                    return desCharcData.GetPeakTimePlot();
                }
            }

            return null;
        }

        /// <summary>
        /// 获取计算过后的数据
        /// </summary>
        /// <returns></returns>
        public CharacteristicValueParam GetDataScreeningForIndex()
        {
            return desCharcData;
        }
        #endregion

        #region IDisposable Support
        // 要检测冗余调用
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                // Only drops references; afterwards desCharcDataLenth returns 0.
                waveformFiltrates = null;
                srcCharcData = null;
                desCharcData = null;
                histogramDataPT = null;

                disposedValue = true;
            }
        }

        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 不要更改此代码。请将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
