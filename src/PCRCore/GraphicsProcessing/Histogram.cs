/*
 * Builds fixed-width bins from minL upward and counts how many source values land in each, using
 * bin index floor((value - minL) / interval). The first two GetHistogram overloads write their
 * bins, with start, end and count, to one static array shared by every caller, and
 * GetHistogramData copies that array out. The third overload returns only plain counts and leaves
 * the array untouched. Instances hold no data, so a read reflects whichever of the first two
 * overloads ran last, in any part of the program.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using PCRCore.Utils;

namespace PCRCore.GraphicsProcessing
{
    /// <summary>
    /// 画直方图，第一步先计算原始数据集的数据区间 -> 依据区间数值范围/内存像素，计算得像素区间 -> 统计每个像素区间的原始数数量，以显示直方图
    /// </summary> 
    public class Histogram : IDisposable
    {
        /// <summary>
        /// 主要用于保存单像素与其轨迹图数据，用于轨迹图像素数据使用
        /// </summary>
        private static HistogramData[] histogramData;

        public Histogram()
        {
            
            
        }

        /// <summary>
        /// 计算单通道数据直方图数据
        /// </summary>
        /// <param name="srcData">数据源</param>
        /// <param name="interval">区间宽度</param>
        /// <param name="minL">数据最小值</param>
        /// <param name="maxL">数据最大值</param>
        /// <returns></returns>
        public static bool GetHistogram(List<double> srcData, double interval,
                                        double minL, double maxL)
        {
            // nlen bins cover the range, and one extra bin is allocated so that a value equal to
            // maxL still has a slot. For example, minL 0, maxL 25 and interval 10 give nlen 3 and
            // four bins starting at 0, 10, 20 and 30, and the value 25 goes to bin 2.
            int nlen = (int)Math.Ceiling((maxL - minL) / interval); // 映射后长度，10pt的矩形大小，10和较大的数MaxPixels=6145平衡
            histogramData = new HistogramData[nlen + 1];

            for (int px = 0; px <= nlen;px++)
            {
                histogramData[px].startTimes = minL + px * interval;
                histogramData[px].endTimes = minL + (px + 1) * interval;
                histogramData[px].intervalCounts = 0;
            }
            // 浪费时间
            for (int i = 0; i < srcData.Count;i++)
            {
                // There is no try in this overload: a value below minL gives a negative index, a
                // value far enough above maxL overruns the array, and either one throws to the
                // caller.
                int px = (int)Math.Floor((srcData[i] - minL) / interval);
                histogramData[px].intervalCounts++;
            }

            return true;
        }

        /// <summary>
        /// 实现单通道数据直方图数据
        /// </summary>
        /// <param name="srcData">数据源</param>
        /// <param name="interval">区间宽度</param>
        /// <param name="minL">数据最小值</param>
        /// <param name="maxL">数据最大值</param>
        public static bool GetHistogram(List<double> srcData, double interval, 
                                        double minL, double maxL, ref List<HistogramData> hd)
        {
            try
            {
                int nlen = (int)Math.Ceiling((maxL - minL) / interval); // 映射后长度，10pt的矩形大小，10和较大的数MaxPixels=6145平衡
                // The static bins are replaced here, before any value is counted, so a later
                // failure still leaves GetHistogramData returning this partial run.
                histogramData = new HistogramData[nlen + 1];

                for (int px = 0; px <= nlen; px++)
                {
                    histogramData[px].startTimes = minL + px * interval;
                    histogramData[px].endTimes = minL + (px + 1) * interval;
                    histogramData[px].intervalCounts = 0;
                }
                // 浪费时间
                for (int i = 0; i < srcData.Count; i++)
                {
                    try
                    {
                        // A value whose index falls outside the bins is logged and returns false
                        // without assigning hd.
                        int px = (int)Math.Floor((srcData[i] - minL) / interval);
                        histogramData[px].intervalCounts++;
                    }
                    catch (Exception ex)
                    {
                        LogOutPut.OutErrLogWithMessage(ex);
                        return false;
                    }
                }

                // hd gets a new list holding the bins only after every value was counted.
                hd = new List<HistogramData>(histogramData);
                return true;
            }
            catch (Exception e)
            {
                LogOutPut.OutErrLogWithMessage(e);
                return false;
            }
        }

        /// <summary>
        /// 实现单通道数据直方图数据
        /// </summary>
        /// <param name="srcData">数据源</param>
        /// <param name="interval">区间宽度</param>
        /// <param name="minL">数据最小值</param>
        /// <param name="maxL">数据最大值</param>
        public static bool GetHistogram(List<double> srcData, double interval,
                                        double minL, double maxL, ref List<int> hd)
        {
            try
            {
                int nlen = (int)Math.Ceiling((maxL - minL) / interval); // 映射后长度，10pt的矩形大小，10和较大的数MaxPixels=6145平衡
                // This overload uses a local array only, so it does not change what
                // GetHistogramData returns; the bin layout matches the other overloads.
                int[] frg = new int[nlen + 1];
                for (int px = 0; px <= nlen; px++)
                {
                    frg[px] = 0;
                }
                // 浪费时间
                for (int i = 0; i < srcData.Count; i++)
                {
                    try
                    {
                        int px = (int)Math.Floor((srcData[i] - minL) / interval);
                        frg[px]++;
                    }
                    catch (Exception ex)
                    {
                        LogOutPut.OutErrLogWithMessage(ex);
                        return false;
                    }


                }
                // On failure hd keeps whatever the caller passed in.
                hd = new List<int>(frg);
                return true;
            }
            catch (Exception e)
            {
                LogOutPut.OutErrLogWithMessage(e);
                return false;
            }
        }

        /// <summary>
        /// 使用轨迹Data，以完成各种矩形像素到数据集的转换
        /// </summary>
        public static List<HistogramData> GetHistogramData()
        {
            // The list is copied from the static array, which stays null until one of the first
            // two overloads has run; before that, this call throws.
            return new List<HistogramData>(histogramData);
        }


        #region IDisposable Support
        private bool disposedValue;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 方法中。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

    }
}
