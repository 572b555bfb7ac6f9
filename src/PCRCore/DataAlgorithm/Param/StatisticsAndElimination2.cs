/*
 * Screens feature rows by their 0.8 and 0.4 widths in three passes. Each pass rebuilds
 * desCharcData from srcCharcData and then points srcCharcData at the result, so each pass works
 * only on what the previous one kept. The first pass keeps rows whose 0.8 width is in range and
 * whose preceding row's 0.8 width is not above the upper limit. The next two passes take the mode
 * of the 0.8 widths and then of the 0.4 widths, clamp the standard deviation, and keep rows within
 * multiples of it around the mode.
 */
using PCRCore.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PCRCore.DataAlgorithm.Param
{
    /// <summary>
    /// 数据筛选
    /// </summary>
    public class StatisticsAndElimination2 : IDisposable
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
                // Reads srcCharcData, which after a screening run is the same object as
                // desCharcData.
                return srcCharcData.pwAve;
            }
        }

        /// <summary>
        /// Holds all limits and multipliers for the passes; only the two-argument constructor
        /// replaces this default instance.
        /// </summary>
        private InputDataObject inputDataObject = new InputDataObject();

        #region 数据和参数设置
        /// <summary>
        /// 无参数
        /// </summary>
        public StatisticsAndElimination2()
        {
            waveformFiltrates = new List<WaveformFiltrate>();
            desCharcData = new CharacteristicValueParam();
        }

        /// <summary>
        /// 设置数据，无参数
        /// </summary>
        /// <param name="sd"></param>
        public StatisticsAndElimination2(CharacteristicValueParam sd)
        {
            waveformFiltrates = new List<WaveformFiltrate>();
            // Keeps a reference to sd, whereas the two-argument constructor works on a copy.
            srcCharcData = sd;
            desCharcData = new CharacteristicValueParam();
        }

        /// <summary>
        /// 设置数据和参数
        /// </summary>
        /// <param name="sd"></param>
        /// <param name="inputData"></param>
        public StatisticsAndElimination2(CharacteristicValueParam sd, InputDataObject inputData)
        {
            waveformFiltrates = new List<WaveformFiltrate>();
            srcCharcData = new CharacteristicValueParam(sd);
            desCharcData = new CharacteristicValueParam();
            inputDataObject = inputData;
        }
        #endregion

        #region 处理过程

        /// <summary>
        /// M值算法释放，保留宽度内结果
        /// </summary>
        /// <returns></returns>
        private bool EliminateWithMPlusAndBoundLimit()
        {
            try
            {
                desCharcData = new CharacteristicValueParam();
                List<double> srcData = srcCharcData.GetBoundWidth08();

                for (int i = 0; i < srcData.Count(); i++)
                {
                    if (srcData[i] >= inputDataObject.Bw08EliMin
                        && srcData[i] <= inputDataObject.Bw08EliMax)
                    {
                        // The first row has no predecessor, so it is kept on the range test alone.
                        if (i == 0)
                        {
                            CharaValuePS charaValue;
                            srcCharcData.GetCharaData(i, out charaValue);

                            desCharcData.AddData(charaValue);
                        }
                        else
                        {
                            // The previous row is read from the unscreened list. Example with
                            // limits 4 to 10 and 0.8 widths 5, 30, 6, 7: rows 0 and 3 are kept,
                            // and row 2 is dropped because 30 precedes it.
                            if (srcData[i - 1] <= inputDataObject.Bw08EliMax)
                            {
                                CharaValuePS charaValue;
                                srcCharcData.GetCharaData(i, out charaValue);

                                desCharcData.AddData(charaValue);
                            }
                        }
                    }
                }

                srcCharcData = desCharcData;

                return true;
            }
            catch (Exception ex)
            {
                LogOutPut.OutErrLogWithMessage(ex);
                return false;
            }
        }

        /// <summary>
        /// Scratch results of the latest mode and deviation pass; the public method copies them
        /// into theBw08 or theBw04 fields before the next pass overwrites them.
        /// </summary>
        double BWmodeValue;
        double BWstdValue;

        /// <summary>
        /// 排除0.4或者0.8值不在界限的数据
        /// </summary>
        /// <returns></returns>
        private bool EliminateWithBoundWidth04Or08(List<double> scrData, 
            double modeMin, double modeMax,
            double cvMin, double cvMax,
            double cvDL, double cvUL)
        {
            //调用方法求众数
            if (!MathMethods.GetModeFormList(scrData, out BWmodeValue, modeMin, modeMax))
                return false;

            //求标准差
            BWstdValue = MathMethods.GetStdFormList(scrData);
            //保留界限内数值
            if (BWstdValue < cvMin)
                BWstdValue = cvMin;
            else if (BWstdValue > cvMax)
            {
                // The deviation is clamped to [cvMin, cvMax]; for example, 5 with limits 1 and 3
                // becomes 3.
                BWstdValue = cvMax;
            }

            // Replaces desCharcData, and the next line makes it the source for the following pass.
            GetResultDataInStdBound(scrData, BWmodeValue, BWstdValue,cvDL,cvUL);

            srcCharcData = desCharcData;

            return true;
        }

        private bool GetResultDataInStdBound(List<double> scrData, double modeValue, double stdValue,double down_std, double up_std)
        {
            //以众数值作为中间值，以偏差值为间距，设置上下界
            double upper_limit = modeValue + up_std * stdValue;
            // Example: mode 20, deviation 1.5 and multipliers 2 and 2 keep values from 17 to 23,
            // both ends included.
            double lower_limit = modeValue - down_std * stdValue;
            // A new instance is built while srcCharcData, whose list scrData is, stays untouched
            // for the GetCharaData calls.
            desCharcData = new CharacteristicValueParam();
            for (int i = 0; i < scrData.Count(); i++)
            {
                if (scrData[i] >= lower_limit && scrData[i] <= upper_limit)
                {
                    CharaValuePS charaValue;
                    srcCharcData.GetCharaData(i, out charaValue);

                    desCharcData.AddData(charaValue);
                }
            }

            return false;
        }
        #endregion

        #region 向上提供的对外方法

        /// <summary>
        /// 根据08，04波宽排除数据
        /// </summary>
        /// <returns></returns>
        public List<double> GetPeakTimePlotDataAfterExcludeByBoundWidth()
        {
            // The passes must run in this order, since each one reads the rows the previous one
            // kept.
            if (!EliminateWithMPlusAndBoundLimit())
                return null;

            //保留08界限内峰谱波形，更新特征值文件
            if (!EliminateWithBoundWidth04Or08(srcCharcData.GetBoundWidth08(), 
                inputDataObject.Bw08EliMin, inputDataObject.Bw08EliMax,
                inputDataObject.Bw08CVMin, inputDataObject.Bw08CVMax,
                inputDataObject.Bw08CVDownL, inputDataObject.Bw08CVUpL))
                return null;
            // Published only when the 0.8 pass succeeds; on a null return the properties keep the
            // values from the last successful run.
            theBw08Mode = BWmodeValue;
            theBw08Std = BWstdValue;

            //保留0.4界限内峰谱波形，更新特征值文件
            if (!EliminateWithBoundWidth04Or08(srcCharcData.GetBoundWidth04(),
                inputDataObject.Bw08EliMin, inputDataObject.Bw08EliMax,
                inputDataObject.Bw04CVMin, inputDataObject.Bw04CVMax,
                inputDataObject.Bw04CVDownL, inputDataObject.Bw04CVUpL))
                return null;
            theBw04Mode = BWmodeValue;
            theBw04Std = BWstdValue;

            // Peak times of the rows that survived all three passes, returned as the live list.
            return srcCharcData.GetPeakTimePlot();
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
        private bool disposedValue;
        // 要检测冗余调用
        protected virtual void Dispose(bool disposing)
        {
            // A second Dispose does nothing; the first only drops references.
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                waveformFiltrates = null;
                srcCharcData = null;
                desCharcData = null;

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

        /// <summary>
        /// 0.4波宽
        /// </summary>
        private double theBw04Mode;
        public double TheBw04Mode
        {
            get { return theBw04Mode; }
            set { theBw04Mode = value; }
        }

        /// <summary>
        /// 0.4波宽统计波动
        /// </summary>
        private double theBw04Std;
        public double TheBw04Std
        {
            get { return theBw04Std; }
            set { theBw04Std = value; }
        }

        /// <summary>
        /// 0.8波宽
        /// </summary>
        private double theBw08Mode;
        public double TheBw08Mode
        {
            get { return theBw08Mode; }
            set { theBw08Mode = value; }
        }

        /// <summary>
        /// 0.8波宽统计波动
        /// </summary>
        private double theBw08Std;
        public double TheBw08Std
        {
            get { return theBw08Std; }
            set { theBw08Std = value; }
        }
    }
}
