/*
 * Turns two raw UInt16 channels into a list of pulse features. FIR_Filter combines and filters the
 * channels into ADDDataList, then one of two state machines walks the filtered samples and adds
 * one CharaValuePS per detected pulse to characteristicValueParam. A SetParam overload should come
 * before GetCharacteristicValue or GetCharacteristicValue2, or the constructor defaults apply. The
 * first detector measures width from the rising inflection to a falling inflection and marks
 * back-to-back pulses. The second measures widths at two fractional levels of the peak height
 * above the noise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PCRCore.Utils;
using PCRCore.DataFilter;

namespace PCRCore.DataAlgorithm
{
    public class WaveFeatureExtraction : IDisposable
    {
        #region Private Field Value Type
        private bool disposedValue;

        /// <summary>
        /// Rebuilt on every filter call and set to null by Dispose.
        /// </summary>
        private List<double> ADDDataList;
        /// <summary>
        /// Replaced with a new object at the start of each GetCharacteristicValue call, so results
        /// never accumulate across calls; it is null until the first such call.
        /// </summary>
        public Param.CharacteristicValueParam characteristicValueParam;
        private double thresholdValue;
        private double fsHZ;
        private int transfinitePoints;
        /// <summary>
        /// Stored as 1 minus the rate, so a rate of 0.4 becomes 0.6 and the crossing level sits at
        /// noise plus 60 percent of (peak minus noise).
        /// </summary>
        private double boundWidthRate04;
        private double boundWidthRate08;
        /// <summary>
        /// Threshold minus its increment; only the second detector uses it.
        /// </summary>
        private double noise;
        #endregion

        #region Construct Fuction
        public WaveFeatureExtraction()
        {
            ADDDataList = new List<double>();
            thresholdValue = 5000.0;
            fsHZ = 400000.0;
            transfinitePoints = 400;
            boundWidthRate04 = 1 - 0.4;
            boundWidthRate08 = 1 - 0.8;
            noise = 0.0;
        }
        ~WaveFeatureExtraction()
        {

        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Fixes the width rates at 0.4 and 0.8; noise becomes threshold minus increment, for
        /// example 5000 minus 1000 gives 4000.
        /// </summary>
        public void SetParam(double threshold, double fs, int gTransfinitePoints, double thresholdIncrement)
        {
            thresholdValue = threshold;
            fsHZ = fs;
            transfinitePoints = gTransfinitePoints;
            boundWidthRate04 = 1 - 0.4;
            boundWidthRate08 = 1 - 0.8;
            noise = threshold - thresholdIncrement;
        }
        /// <summary>
        /// Same as the other overload but takes the sample rate, point limit, width rates and
        /// increment from inputData.
        /// </summary>
        public void SetParam(double threshold, Param.InputDataObject inputData)
        {
            thresholdValue = threshold;
            fsHZ = inputData.gfsHZ;
            transfinitePoints = inputData.gTransfinitePoints;
            boundWidthRate04 = 1 - inputData.BoundWidthRate04;
            boundWidthRate08 = 1 - inputData.BoundWidthRate08;
            noise = threshold - inputData.ThresholdIncrement;
        }
        /// <summary>
        /// A length of 0 returns false before characteristicValueParam is replaced. A negative
        /// length passes this test, resets the result, and then fails in the filter step.
        /// </summary>
        public bool GetCharacteristicValue(List<UInt16> famDataList, List<UInt16> vicDataList, int dataLength = 0)
        {
            if (dataLength == 0)
                return false;

            characteristicValueParam = new Param.CharacteristicValueParam();
            if (GetADDDataForBlackManFIRFilter(famDataList, vicDataList, dataLength))
            {
                return GetCharacteristicValueFromADD(ADDDataList, ref characteristicValueParam, thresholdValue, fsHZ, transfinitePoints);
            }
            else
            {
                return false;
            }
        }
        public bool GetCharacteristicValue2(List<UInt16> famDataList, List<UInt16> vicDataList, int dataLength = 0)
        {
            if (dataLength == 0)
                return false;

            characteristicValueParam = new Param.CharacteristicValueParam();
            if (GetADDDataForBlackManFIRFilter(famDataList, vicDataList, dataLength))
            {
                return GetCharacteristicValueFromADD2(ADDDataList, ref characteristicValueParam, thresholdValue, fsHZ, transfinitePoints,noise,boundWidthRate04,boundWidthRate08);
            }
            else
            {
                return false;
            }
        }
        #endregion

        #region Private Medthods

        /// <summary>
        /// Adds the two channels sample by sample as doubles. An index past either list's end is
        /// caught, logged, and returns false with the list partly filled.
        /// </summary>
        private bool CombineFamAndVic(List<UInt16> famDataList, List<UInt16> vicDataList, int dataLength = 0)
        {
            ADDDataList = new List<double>();
            if (dataLength <= 0)
                return false;
            try
            {

                for (int i = 0; i < dataLength; i++)
                {
                    ADDDataList.Add(famDataList[i] + vicDataList[i]);
                }
                return true;
            }
            catch (Exception e)
            {
                LogOutPut.OutErrLogWithMessage(e);
                return false;
            }
        }
        /// <summary>
        /// Filtering and combining both happen inside FIR_Filter.ThreadToCalcFIR, which fills
        /// ADDDataList by reference; any exception is logged and turned into false.
        /// </summary>
        private bool GetADDDataForBlackManFIRFilter(List<UInt16> famDataList, List<UInt16> vicDataList, int dataLength = 0)
        {
            if (dataLength <= 0)
                return false;
            ADDDataList = new List<double>();
            try
            {
                using (FIR_Filter firFilter = new FIR_Filter())
                {
                    return firFilter.ThreadToCalcFIR(famDataList, vicDataList, dataLength, ref ADDDataList);
                }
            }
            catch (Exception e)
            {
                LogOutPut.OutErrLogWithMessage(e);
                return false;
            }
        }


        /// <summary>
        /// Needs more than 10 samples, but the loop stops 20 samples before the end so that
        /// look-ahead up to i + 7 stays in range. With 11 to 20 samples the loop never runs and the
        /// method returns true with no pulses. Peak time is y2/fs seconds. Width is (y3 - y1)
        /// samples divided by fs/100000, which is time in units of 10 microseconds: at fs = 400000,
        /// 40 samples give 10.
        /// </summary>
        private bool GetCharacteristicValueFromADD(List<double> scrDataList, ref Param.CharacteristicValueParam cvp, double thr_min, double fs, int Nmin)
        {
            if(scrDataList.Count<=10)
                return false;
            int Stage = 0;
            int y1 = 0;
            int y2 = 0;
            int y3 = 0;
            double y22 = 0;
            // Index where the current pulse's Nmin timeout starts; states 20, 30, 40 and 80
            // compare i - temp with Nmin.
            int temp = 0; //脉冲最低点时间刻度
            List<int> outputarrYs = new List<int>();
            Param.CharaValuePS characteristicValuePS = new Param.CharaValuePS();
            int i = 0;

            try
            {
                for (i = 0; i < scrDataList.Count - 20; i++)
                {
                    switch (Stage)
                    {
                        case 0: //状态0
                            {
                                // Arms when eight consecutive samples reach the threshold.
                                if ((scrDataList[i] >= thr_min) && (scrDataList[i + 1] >= thr_min) && (scrDataList[i + 2] >= thr_min) &&
                                (scrDataList[i + 3] >= thr_min) && (scrDataList[i + 4] >= thr_min) && (scrDataList[i + 5] >= thr_min) &&
                                (scrDataList[i + 6] >= thr_min) && (scrDataList[i + 7] >= thr_min))//后面加7个点大于阈值
                                {
                                    Stage = 10;
                                    temp = i;
                                    // Cancels the loop's increment so state 10 starts at the same
                                    // sample.
                                    i = i - 1;
                                }
                                else
                                {
                                    Stage = 0;
                                }
                                break;
                            }

                        case 10: //状态10
                            {
                                double a0 = scrDataList[i + 1] - scrDataList[i];
                                double a1 = scrDataList[i + 2] - scrDataList[i + 1];
                                // Any falling step sends the machine back to state 0; state 10 has
                                // no timeout and waits as long as the rise continues.
                                if ((a0 < 0) || (a1 < 0))//判断一阶导数是否都大于0 点 1到3一阶导数正序
                                {
                                    Stage = 0;
                                }
                                else
                                {
                                    double a2 = (a1 - a0);
                                    // A negative second difference while still rising marks the
                                    // rising inflection, saved as y1 = i + 1. For example, samples
                                    // 100, 130, 150 give steps 30 and 20, so the second difference
                                    // is -10.
                                    if (a2 < 0)//判断二阶导数是否小于0 点2 到4二阶导数逆序
                                    {
                                        Stage = 20;
                                        y1 = i + 1; //y1位置为拐点位置
                                        outputarrYs.Clear();
                                    }
                                    else
                                    {
                                        Stage = 10;
                                    }
                                }
                                break;
                            }
                        case 20: //状态20
                            {
                                if (scrDataList[i] >= thr_min)
                                {
                                    // A local maximum at or above the threshold is accepted as the
                                    // peak only if the next six samples never rise; otherwise the
                                    // search continues in state 20.
                                    if ((scrDataList[i] >= scrDataList[i - 1]) && (scrDataList[i] >= scrDataList[i + 1]))
                                    {
                                        outputarrYs.Add(i);
                                        if ((scrDataList[i + 6] <= scrDataList[i + 5]) && (scrDataList[i + 5] <= scrDataList[i + 4]) &&
                                        (scrDataList[i + 4] <= scrDataList[i + 3]) && (scrDataList[i + 3] <= scrDataList[i + 2]) &&
                                        (scrDataList[i + 2] <= scrDataList[i + 1]) && (scrDataList[i + 1] <= scrDataList[i]))//后面6个点单调下降
                                        {
                                            Stage = 30;
                                            y2 = i;
                                            y22 = scrDataList[i];
                                        }
                                        else
                                        {
                                            Stage = 20;
                                        }
                                    }
                                    else
                                    {
                                        // The Nmin timeout is checked only on samples that are not
                                        // local maxima.
                                        if (i - temp > Nmin)
                                        {
                                            Stage = 0;
                                        }
                                        else
                                        {
                                            Stage = 20;
                                        }
                                    }
                                }
                                else
                                {
                                    Stage = 0;
                                }
                                break;
                            }
                        case 30: //状态30
                            {
                                // Waits until the signal drops below 80 percent of the peak value
                                // y22, or below the threshold.
                                if ((scrDataList[i] < (y22 * 0.8)) || (scrDataList[i] < thr_min))//y22为峰值
                                {
                                    // A positive second difference on the falling edge marks the
                                    // falling inflection y3.
                                    if ((scrDataList[i + 2] - scrDataList[i + 1] - (scrDataList[i + 1] - scrDataList[i])) > 0)//点3到5二阶导数正序
                                    {
                                        y3 = i;
                                        Stage = 40;
                                        // Rewinds two samples, so state 40 starts at y3 - 1.
                                        i = i - 2;
                                    }
                                    else
                                        Stage = 30;
                                }
                                else
                                {
                                    if (i - temp > Nmin)
                                    {
                                        Stage = 0;
                                    }
                                    else
                                    {
                                        Stage = 30;
                                    }
                                }
                                break;
                            }
                        case 40: //状态40
                            {
                                // A timeout or a drop below the threshold ends the pulse, which is
                                // recorded as type 0.
                                if ((i - temp > Nmin) || (scrDataList[i] < thr_min))
                                {
                                    Stage = 0;
                                    characteristicValuePS.pluseType = 0;
                                    characteristicValuePS.peakTimePlot = y2 * 1.0 / fs;
                                    characteristicValuePS.pluseWidth = (y3 - y1) / (1.0 * fs / 100000.0);
                                    cvp.AddData(characteristicValuePS);
                                }
                                else
                                {
                                    // A local minimum restarts the timeout from this sample.
                                    if ((scrDataList[i] <= scrDataList[i + 1]) && (scrDataList[i] <= scrDataList[i - 1]))//局部最小点，计时器重置
                                    {
                                        temp = i;
                                        // Three non-decreasing samples after the minimum mean
                                        // another pulse follows at once. The finished pulse is
                                        // recorded as type 1 and the machine moves to state 50 to
                                        // track the next one.
                                        if ((scrDataList[i + 3] >= scrDataList[i + 2]) && (scrDataList[i + 2] >= scrDataList[i + 1]) && (scrDataList[i + 1] >= scrDataList[i]))
                                        {
                                            Stage = 50; //连续符合一阶导数逐步扩大，进入状态50
                                            characteristicValuePS.pluseType = 1;
                                            characteristicValuePS.peakTimePlot = y2 * 1.0 / fs;
                                            characteristicValuePS.pluseWidth = (y3 - y1) / (1.0 * fs / 100000.0);
                                            cvp.AddData(characteristicValuePS);
                                            // Rewinds one sample so state 50 examines the minimum
                                            // itself.
                                            i = i - 1;//回退一点，因为最外层循环for一开始会加一的
                                        }
                                        else if (i - temp > Nmin)//大于Nmin，直接退出
                                        {
                                            Stage = 0; //超出正常边界，进入0
                                            characteristicValuePS.pluseType = 0;
                                            characteristicValuePS.peakTimePlot = y2 * 1.0 / fs;
                                            characteristicValuePS.pluseWidth = (y3 - y1) / (1.0 * fs / 100000.0);
                                            cvp.AddData(characteristicValuePS);
                                        }
                                        else//不大于Nmin还在状态机40中
                                        {
                                            Stage = 40;
                                        }
                                    }
                                    else
                                        Stage = 40;

                                }
                                break;
                            }
                        case 50: //状态50 case10对应的是40
                            {
                                // States 50 to 80 repeat states 10 to 40 for the chained pulse.
                                // Here the rising inflection resets both y1 and the timeout start
                                // to i + 1.
                                if ((scrDataList[i + 2] - scrDataList[i + 1] - (scrDataList[i + 1] - scrDataList[i])) < 0) //二阶导<0,点3——>5
                                {
                                    Stage = 60;
                                    temp = i + 1;
                                    y1 = i + 1;
                                    outputarrYs.Clear();
                                }
                                else
                                {
                                    Stage = 50;
                                }
                                break;
                            }
                        case 60: //状态60 case11对应的是20
                            {
                                if (scrDataList[i] >= thr_min)
                                {
                                    if ((scrDataList[i] >= scrDataList[i - 1]) && (scrDataList[i] >= scrDataList[i + 1]))
                                    {
                                        outputarrYs.Add(i);
                                        if ((scrDataList[i + 6] <= scrDataList[i + 5]) && (scrDataList[i + 5] <= scrDataList[i + 4]) &&
                                        (scrDataList[i + 4] <= scrDataList[i + 3]) && (scrDataList[i + 3] <= scrDataList[i + 2]) &&
                                        (scrDataList[i + 2] <= scrDataList[i + 1]) && (scrDataList[i + 1] <= scrDataList[i]))//后面6个点单调下降
                                        {
                                            // Same peak test as state 20, leading to state 70.
                                            Stage = 70;
                                            y2 = i;
                                            y22 = scrDataList[i];
                                        }
                                        else
                                        {
                                            Stage = 60;
                                        }
                                    }
                                    else
                                    {
                                        if (i - temp > Nmin)
                                        {
                                            Stage = 0;
                                        }
                                        else
                                        {
                                            Stage = 60;
                                        }
                                    }
                                }
                                else
                                {
                                    Stage = 0;
                                }
                                break;
                            }
                        case 70: //状态70 case12对应的是30
                            {
                                if ((scrDataList[i] < (y22 * 0.8)) || (scrDataList[i] < thr_min))
                                {
                                    if ((scrDataList[i + 2] - scrDataList[i + 1] - (scrDataList[i + 1] - scrDataList[i])) > 0)//点3到5二阶导数正序
                                    {
                                        Stage = 80;
                                        // Unlike state 30, this saves i + 1 as the falling
                                        // inflection and does not rewind.
                                        y3 = i + 1;
                                    }
                                    else
                                        Stage = 70;
                                }
                                else
                                {
                                    if (i - temp > Nmin)
                                    {
                                        Stage = 0;
                                    }
                                    else
                                    {
                                        Stage = 70;
                                    }
                                }
                                break;
                            }
                        case 80: //状态80 case13对应的是40：2
                            {
                                // Records the chained pulse as type 1 once it times out or falls
                                // below the threshold. This state does not look for a further
                                // minimum, so a third pulse in a row is not chained.
                                if ((i - temp > Nmin) || (scrDataList[i] < thr_min))
                                {
                                    Stage = 0;
                                    characteristicValuePS.pluseType = 1;
                                    characteristicValuePS.peakTimePlot = y2 * 1.0 / fs;
                                    characteristicValuePS.pluseWidth = (y3 - y1) / (1.0 * fs / 100000.0);
                                    cvp.AddData(characteristicValuePS);
                                }
                                else
                                {
                                    {
                                        Stage = 80;
                                    }
                                }
                                break;
                            }
                    }
                }
            }
            catch(Exception e)
            {
                // Pulses found before the exception stay in cvp even though false is returned.
                LogOutPut.OutErrLogWithMessage(e);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Needs more than 20 samples because look-ahead reaches i + 15. The peak is found by a
        /// coarse three-sample-step test. Widths are then taken at two crossing levels between the
        /// noise and the peak. Only pulses whose two widths differ are kept.
        /// </summary>
        private bool GetCharacteristicValueFromADD2(List<double> scrDataList, ref Param.CharacteristicValueParam cvp, double thr_min, double fs, int Nmin
            ,double noise,double bwRate04,double bwRate08)
        {
            if (scrDataList.Count <= 20)
                return false;
            /*
             * 变量初始化
             */
            int N = Nmin/2;
            int Stage = 0;
            int y1 = 0;
            int t1 = 0;
            int t2 = 0;
            int tempLeftCross = 0;
            int tempRightCross = 0;
            // Timeout start for state 10, set when the threshold run begins.
            int tempMin = 0;            //门限终止状态计数器
            double y3 = 0;
            Param.CharaValuePS characteristicValuePS = new Param.CharaValuePS();
            // Set by state 40 when a pulse ends in a valley before its lower crossing. The next
            // pulse then bounds its leftward search at that valley (forwardIndex) instead of y1 -
            // N.
            bool isT1LessY1 = false;
            int forwardIndex = 0;
            int searchBound = 0;
            double leftCrossValue = 0d;
            double rightCrossValue = 0d;


            try
            {
                for (int i = 0; i < scrDataList.Count - 20; i++)
                {
                    switch (Stage)
                    {
                        case 0: //状态0
                            {
                                if ((scrDataList[i] >= thr_min) && (scrDataList[i + 1] >= thr_min) && (scrDataList[i + 2] >= thr_min) &&
                                (scrDataList[i + 3] >= thr_min) && (scrDataList[i + 4] >= thr_min) && (scrDataList[i + 5] >= thr_min) &&
                                (scrDataList[i + 6] >= thr_min) && (scrDataList[i + 7] >= thr_min))//后面加7个点大于阈值
                                {
                                    Stage = 10;
                                    tempMin = i;
                                    // Cancels the loop's increment so state 10 tests the sample
                                    // that armed the machine.
                                    i = i - 1;
                                }
                                else
                                {
                                    Stage = 0;
                                }
                                break;
                            }

                        case 10: //状态10
                            {
                                if (scrDataList[i] >= thr_min)
                                {
                                    // Peak test on every third sample: the five steps back over 15
                                    // samples must never fall, and the i >= 15 guard keeps those
                                    // indexes in range.
                                    if (i >= 15 && scrDataList[i] >= scrDataList[i - 3] && scrDataList[i - 3] >= scrDataList[i - 6]
                                        && scrDataList[i - 6] >= scrDataList[i - 9] && scrDataList[i - 9] >= scrDataList[i - 12]
                                        && scrDataList[i - 12] >= scrDataList[i - 15])
                                    {
                                        // The five steps forward over 15 samples must never rise;
                                        // i + 15 stays in range because the loop stops 20 samples
                                        // before the end.
                                        if (scrDataList[i] >= scrDataList[i + 3] && scrDataList[i + 3] >= scrDataList[i + 6]
                                        && scrDataList[i + 6] >= scrDataList[i + 9] && scrDataList[i + 9] >= scrDataList[i + 12]
                                        && scrDataList[i + 12] >= scrDataList[i + 15])
                                        {
                                            Stage = 20;
                                            // The peak is taken one sample after the tested point,
                                            // and its value sets both crossing levels.
                                            y1 = i + 1;
                                            y3 = scrDataList[i + 1];
                                            // Worked example: noise 4000, peak 10000, stored rates
                                            // 0.6 and 0.2 give a left level of 7600 and a right
                                            // level of 5200. The right level is always the lower
                                            // one when the 0.8 rate exceeds the 0.4 rate.
                                            rightCrossValue = (y3 - noise) * bwRate08 + noise;
                                            leftCrossValue = (y3 - noise) * bwRate04 + noise;
                                            // Leaves the switch at once, so the timeout test below
                                            // does not undo the move to state 20.
                                            break;
                                        }
                                        else
                                        {
                                            Stage = 10;
                                        }
                                    }

                                    if (i - tempMin > Nmin)
                                    {
                                        Stage = 0;
                                    }
                                    else
                                    {
                                        Stage = 10;
                                    }
                                }
                                else
                                {
                                    Stage = 0;
                                }
                                break;
                            }
                        case 20: //状态20
                            {
                                // State 20 uses a single loop iteration and scans from y1 instead
                                // of i.
                                if(isT1LessY1)
                                {
                                    tempLeftCross = forwardIndex;
                                    tempRightCross = forwardIndex;
                                    searchBound = forwardIndex;
                                    isT1LessY1 = false;
                                    // Scans leftward from the peak for rising crossings.
                                    // tempLeftCross keeps the furthest-left crossing of the higher
                                    // level found so far. The scan stops at the first crossing of
                                    // the lower level.
                                    for (int m = y1; m >= searchBound; m--)                         //查找左边界交点
                                    {
                                        if (scrDataList[m] > leftCrossValue && scrDataList[m - 1] <= leftCrossValue)
                                            tempLeftCross = m;
                                        if (scrDataList[m] > rightCrossValue && scrDataList[m - 1] <= rightCrossValue)   //找出右边界限的交点
                                        {
                                            tempRightCross = m;
                                            break;
                                        }
                                    }
                                    // If no crossing was found, both points fall back to y1 - N,
                                    // the same default as the ordinary search.
                                    if ((tempLeftCross == forwardIndex) && (tempRightCross == forwardIndex))
                                    {
                                        tempLeftCross = y1 - N;
                                        tempRightCross = y1 - N;
                                    }
                                }
                                else
                                {
                                    // When y1 - N is 0 or less, the check at m - 1 indexes below
                                    // zero; the exception is caught below and the method returns
                                    // false.
                                    tempLeftCross = y1 - N;     //初始化波形点
                                    tempRightCross = y1 - N;
                                    searchBound = y1 - N;
                                    for (int m = y1; m >= searchBound; m--)                         //查找左边界交点
                                    {
                                        if (scrDataList[m] > leftCrossValue && scrDataList[m - 1] <= leftCrossValue)
                                            tempLeftCross = m;
                                        if (scrDataList[m] > rightCrossValue && scrDataList[m - 1] <= rightCrossValue)   //找出右边界限的交点
                                        {
                                            tempRightCross = m;
                                            break;
                                        }
                                    }

                                }
                                // Moves on whether or not a crossing was found; the defaults then
                                // become the left ends of both widths.
                                Stage = 30;
                                break;
                            }
                        case 30: //状态30
                            {
                                // The falling edge must be found within N samples after the peak.
                                // Otherwise t1 = i and the pulse is dropped without recording.
                                if (i - y1 < N)                                                 //峰值右侧超过N个点停止
                                {
                                    if (scrDataList[i] >leftCrossValue && scrDataList[i + 1] <= leftCrossValue)//下降沿过第一个交点
                                    {
                                        t1 = i;
                                        Stage = 40;
                                    }
                                    else if (scrDataList[i] < scrDataList[i - 3] && scrDataList[i - 3] < scrDataList[i - 6] &&
                                        scrDataList[i] < scrDataList[i + 3] && scrDataList[i + 3] < scrDataList[i + 6])
                                    {
                                        // A valley at or below the threshold drops the pulse. A
                                        // valley above it records the pulse with both right ends
                                        // at y1 + N.
                                        if (scrDataList[i] <= thr_min)                          //噪声中的极小值
                                            Stage = 0;
                                        else
                                        {
                                            t1 = y1 + N;
                                            t2 = y1 + N;
                                            Stage = 60;
                                        }
                                    }
                                    else
                                    {
                                        Stage = 30;
                                    }
                                }
                                else
                                {
                                    // t1 is assigned, but state 0 discards the pulse.
                                    t1 = i;
                                    Stage = 0;
                                }
                                break;
                            }
                        case 40: //状态40
                            {
                                // Looks for the lower crossing within the same N-sample window
                                // after the peak.
                                if (i - y1 < N)
                                {
                                    // Both falling crossings are found; state 50 waits for the
                                    // pulse to end before recording it.
                                    if (scrDataList[i] > rightCrossValue && scrDataList[i + 1] <= rightCrossValue)//下降沿过第二个交点
                                    {
                                        t2 = i;
                                        Stage = 50;                             //  以t1为起点，t2为终点计算脉宽
                                    }
                                    else if (scrDataList[i] < scrDataList[i - 3] && scrDataList[i - 3] < scrDataList[i - 6] &&
                                        scrDataList[i] < scrDataList[i + 3] && scrDataList[i + 3] < scrDataList[i + 6])
                                    {
                                        t2 = y1 + N;
                                        Stage = 60;//直接转化到60状态，计算值
                                        // Saves the valley so the next pulse's leftward search in
                                        // state 20 stops here.
                                        forwardIndex = i;//记录噪声最低值
                                        isT1LessY1 = true;
                                    }
                                    else
                                    {
                                        Stage = 40;
                                    }
                                }
                                else
                                {
                                    // Past the window, the current sample becomes the lower
                                    // crossing and the pulse is recorded anyway.
                                    t2 = i;
                                    Stage = 60;//直接转化到60状态，计算值
                                }
                                break;
                            }
                        case 50: //状态50 
                            {
                                // There is no timeout here; the pulse is recorded only after a
                                // sample at or below the threshold or a valley.
                                if (scrDataList[i] <= thr_min)          //计算宽度，返回状态0
                                {
                                    Stage = 0;
                                    characteristicValuePS.pluseType = 0;
                                    characteristicValuePS.peakTimePlot = y1 * 1.0 / fs;
                                    characteristicValuePS.peakValue = scrDataList[y1];
                                    characteristicValuePS.pluseWidth = 0;
                                    // Each width runs from a left crossing to the matching right
                                    // crossing and is converted to 10-microsecond units: 48
                                    // samples at fs = 400000 give 12.
                                    characteristicValuePS.bandWidth04 = (t1 - tempLeftCross) / (1.0 * fs / 100000.0);
                                    characteristicValuePS.bandWidth08 = (t2 - tempRightCross) / (1.0 * fs / 100000.0);
                                    // Pulses whose two widths are equal are not added.
                                    if (characteristicValuePS.bandWidth04 != characteristicValuePS.bandWidth08)             //异常点删除，宽度相同的一般为单点
                                        cvp.AddData(characteristicValuePS);
                                }
                                else if (scrDataList[i] < scrDataList[i - 3] && scrDataList[i - 3] < scrDataList[i - 6] &&
                                        scrDataList[i] < scrDataList[i + 3] && scrDataList[i + 3] < scrDataList[i + 6])
                                {
                                    // A valley ends the pulse the same way a drop below the
                                    // threshold does.
                                    Stage = 0;                       //噪声中的极小值，直接计算值
                                    characteristicValuePS.pluseType = 0;
                                    characteristicValuePS.peakTimePlot = y1 * 1.0 / fs;
                                    characteristicValuePS.peakValue = scrDataList[y1];
                                    characteristicValuePS.pluseWidth = 0;
                                    characteristicValuePS.bandWidth04 = (t1 - tempLeftCross) / (1.0 * fs / 100000.0);
                                    characteristicValuePS.bandWidth08 = (t2 - tempRightCross) / (1.0 * fs / 100000.0);
                                    if (characteristicValuePS.bandWidth04 != characteristicValuePS.bandWidth08)             //异常点删除，宽度相同的一般为单点
                                        cvp.AddData(characteristicValuePS);
                                }
                                else
                                {
                                    Stage = 50;

                                }
                                break;
                            }
                        // Reached from states 30 or 40 and records the pulse on the next iteration
                        // without looking at the current sample.
                        case 60: //状态60 
                            {
                                //记录脉冲
                                Stage = 0;
                                characteristicValuePS.pluseType = 0;
                                characteristicValuePS.peakTimePlot = y1 * 1.0 / fs;
                                characteristicValuePS.peakValue = scrDataList[y1];
                                characteristicValuePS.pluseWidth = 0;
                                characteristicValuePS.bandWidth04 = (t1 - tempLeftCross) / (1.0 * fs / 100000.0);
                                characteristicValuePS.bandWidth08 = (t2 - tempRightCross) / (1.0 * fs / 100000.0);
                                if (characteristicValuePS.bandWidth04 != characteristicValuePS.bandWidth08)             //异常点删除，宽度相同的一般为单点
                                    cvp.AddData(characteristicValuePS);
                                break;
                            }

                    }
                }
            }
            catch(Exception e)
            {
                // Pulses added before the exception remain in cvp even though false is returned.
                LogOutPut.OutErrLogWithMessage(e);
                return false;
            }
            return true;
        }
        #endregion

        #region IDisposable Support
        #region Protected Methods

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                // Drops the filtered buffer so that nothing reachable from this object still holds
                // the samples.
                ADDDataList = null;
                disposedValue = true;
            }
        }
        #endregion

        #region Public Methods
        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
        #endregion

    }
}
