/*
 * Holds the two-channel scatter data of one well and divides its points into quadrants or
 * user-selected regions. Whenever PointConverter.Converter builds points, channel 1's scatter
 * values serve as X, channel 0's as Y and the heat map's values as Z. Callers load raw values with
 * SetchVec or SetUnitWell, then build scatter data with SetchScatterVec, which immediately reruns
 * threshold division. CalculationZValueNew rebuilds the heat map from the current scatter data.
 * The threshold and shape methods then classify the points through QuandrantPartData, using
 * Lengths as the point count.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

using PCRCore.Utils;

namespace PCRCore.GraphicsProcessing
{
    /// <summary>
    /// 在一个PCRWell中关于散点图的数据结构，以及计算和排序函数
    /// </summary>
    public class HoleUnitOperate : IDisposable
    {
        /// <summary>
        /// Fixed channel count: holeData and every per-channel loop are sized from it, so 0 and 1
        /// are the only valid channel indices.
        /// </summary>
        private static readonly int channelNums = 2;
        private HoleUnitEntity[] holeData = new HoleUnitEntity[channelNums];
        public HoleUnitEntity[] HoleData => holeData;

        // 热力图
        private HeapMap heapMapData;

        public HeapMap HeapMapData => heapMapData;

        //系统阈值&&任意四象限数据
        private QuandrantPartData quandrantPart;

        public QuandrantPartData QuandrantPart => quandrantPart;

        /// <summary>
        /// Point count passed to PointConverter.Converter by every division method. It is set by
        /// the constructor and by SetUnitWell, but SetchVec leaves it unchanged.
        /// </summary>
        private int lengths = 0;
        public int Lengths => lengths;

        public HoleUnitOperate(int varLengths)
        {
            lengths = varLengths;
            for (int i = 0; i < channelNums; i++)
            {
                holeData[i] = new HoleUnitEntity(varLengths);
            }

            // The heat map keeps this instance until CalculationZValueNew replaces it or
            // SetUnitWell fills it.
            heapMapData = new HeapMap();
            quandrantPart = new QuandrantPartData();
        }

        /// <summary>
        /// Runs only when Dispose was not called, because Dispose suppresses finalization. It
        /// releases the channel entities but not the heat map or quadrant data.
        /// </summary>
        ~HoleUnitOperate()
        {
            // 资源释放
            for (int i = 0; i < channelNums; i++)
            {
                holeData[i].Dispose();
            }
        }

        #region 参数设置，初始化，更新

        /// <summary>
        /// 设置 下限阈值， 为负表示为系统阈值
        /// </summary>
        public void SetThreshold(int iChannel, double thresholdValue)
        {
            // Only channels 0 and 1 are written; any other index is ignored without error. The new
            // threshold takes effect at the next division call, not here.
            if (iChannel == 1)
                holeData[iChannel].ChannelThreshold = thresholdValue;
            else if (iChannel == 0)
                holeData[iChannel].ChannelThreshold = thresholdValue;
        }

        /// <summary>
        /// 重设单孔单通道的静态数据
        /// </summary>
        /// <param name="iChannel">通道，0/1</param>
        /// <param name="data">需要设置的数据</param>
        public void SetchVec(int iChannel, List<double> data)
        {
            // Replaces the channel entity with a new one sized to the data. Lengths is left as it
            // was, so division keeps using the old count if data.Count differs.
            holeData[iChannel] = new HoleUnitEntity(data.Count);
            // 更新索引，
            holeData[iChannel].RefreshOriginalData(data.Count, data);
        }

        /// <summary>
        /// 重设单孔单通道的静态数据
        /// </summary>
        /// <param name="iChannel"></param>
        /// <param name="data"></param>
        public void SetchVec(int iChannel, List<double> data, List<int> index)
        {
            // Same as the other overload, except that the caller's index list is passed to the
            // entity along with the data.
            holeData[iChannel] = new HoleUnitEntity(data.Count);
            // 更新索引，
            holeData[iChannel].RefreshOriginalData(data.Count, data, index);
        }

        /// <summary>
        /// 设置 单孔单通道 散点图数据
        /// </summary>
        public void SetchScatterVec(int iChannel, int beginPosition)
        {
            // 填入数据
            holeData[iChannel].SetScatterMapXIndex(beginPosition);
            // 计算后划分 小圈使用
            distinguishPointCrossUnit(iChannel, this.holeData[iChannel].ChannelThreshold);
        }

        /// <summary>
        /// 重载，可一次性设置本孔的散点图的x、Y的数据
        /// </summary>
        public void SetchScatterVec(int beginPosition)
        {
            // Both channels are filled before dividing, because the division reads both channels'
            // scatter data. Thresholds are passed as channel 0 then channel 1, and the two-double
            // overload reorders them to X then Y.
            for (int i = 0; i < channelNums; i++)
            {
                holeData[i].SetScatterMapXIndex(beginPosition);
            }

            // 计算后划分 小圈使用
            distinguishPointCrossUnit(this.holeData[0].ChannelThreshold,
                this.holeData[1].ChannelThreshold);
        }

        /// <summary>
        /// 重新计算Z值
        /// </summary>
        public void CalculationZValueNew()
        {
            // Builds a new HeapMap from the current scatter data, with channel 1 as X and channel
            // 0 as Y, so scatter data has to be set first. The division methods read this map's
            // values as Z.
            heapMapData = new HeapMap();
            heapMapData.GetHeapMapDataFromScatterData(holeData[1].ScatterData,
                holeData[0].ScatterData);
        }

        #endregion 参数设置，初始化，更新

        #region 阈值&&选孔处理

        /// <summary>
        /// 重载，根据两个通道阈值的 双通道划分
        /// </summary>
        public void distinguishPointCrossUnit(int iChannel, double thr)
        {
            // Thresholds reach QuandrantPartData in X-then-Y order. For channel 0, thr becomes the
            // Y threshold and channel 1's stored value the X threshold; any other index is treated
            // as channel 1. Example: iChannel 0, thr 500 and channel 1 at 800 give (800, 500).
            if (iChannel == 0)
                quandrantPart.distinguishPointCrossUnit(this.holeData[1].ChannelThreshold, thr,
                    this.Lengths,
                    PointConverter.Converter(this.holeData[1].ScatterData,
                        this.holeData[0].ScatterData, heapMapData.HeapMapData, this.Lengths));
            else
                quandrantPart.distinguishPointCrossUnit(thr, this.holeData[0].ChannelThreshold,
                    this.Lengths,
                    PointConverter.Converter(this.holeData[1].ScatterData,
                        this.holeData[0].ScatterData, heapMapData.HeapMapData, this.Lengths));
        }

        /// <summary>
        /// 重载，根据两个通道阈值的 双通道划分
        /// </summary>
        public void distinguishPointCrossUnit2(double thrCh1, double thrCh2)
        {
            // Takes channel 0's threshold first and channel 1's second, then swaps them so the X
            // threshold goes first. Only the QuandrantPartData method it calls differs from
            // distinguishPointCrossUnit.
            quandrantPart.distinguishPointCrossUnit2(thrCh2, thrCh1, this.Lengths,
                PointConverter.Converter(this.holeData[1].ScatterData,
                    this.holeData[0].ScatterData, heapMapData.HeapMapData, this.Lengths));
        }

        /// <summary>
        /// 重载，根据两个通道阈值的 双通道划分
        /// </summary>
        public void distinguishPointCrossUnit(double thrCh1, double thrCh2)
        {
            // C# picks this overload over the int one whenever both arguments are doubles. The
            // swap puts channel 1's (X) threshold first.
            quandrantPart.distinguishPointCrossUnit(thrCh2, thrCh1, this.Lengths,
                PointConverter.Converter(this.holeData[1].ScatterData,
                    this.holeData[0].ScatterData, heapMapData.HeapMapData, this.Lengths));
        }

        /// <summary>
        /// 矩形选择，根据实际采样点确定 四象限划分
        /// </summary>
        public void distinguishPointSquareUnit(double x1, double y1, double x2, double y2, int PolarType)
        {
            PointF pStart = new PointF();
            PointF pEnd = new PointF();

            // Normalises the corners so pStart is top-left and pEnd bottom-right, whatever order
            // they were given in, rounded to two decimals. Example: (5, 1) and (2, 4) give pStart
            // (2, 4) and pEnd (5, 1).
            pStart.X = (float)Math.Round(Math.Min(x1, x2), 2);
            pStart.Y = (float)Math.Round(Math.Max(y1, y2), 2);
            pEnd.X = (float)Math.Round(Math.Max(x1, x2), 2);
            pEnd.Y = (float)Math.Round(Math.Min(y1, y2), 2);

            quandrantPart.distinguishPointSquareUnit(pStart, pEnd, PolarType, this.Lengths,
                PointConverter.Converter(this.holeData[1].ScatterData,
                    this.holeData[0].ScatterData, heapMapData.HeapMapData, this.Lengths));
        }

        /// <summary>
        /// 椭圆选择，根据实际采样点确定 四象限划分
        /// </summary>
        public void distinguishPointEllipseUnit(double x1, double y1, double x2, double y2, int PolarType)
        {
            PointF pStart = new PointF();
            PointF pEnd = new PointF();

            // Same corner normalisation as the rectangle selection, but rounded to three decimals
            // instead of two.
            pStart.X = (float)Math.Round(Math.Min(x1, x2), 3);
            pStart.Y = (float)Math.Round(Math.Max(y1, y2), 3);
            pEnd.X = (float)Math.Round(Math.Max(x1, x2), 3);
            pEnd.Y = (float)Math.Round(Math.Min(y1, y2), 3);

            quandrantPart.distinguishPointEllipseUnit(pStart, pEnd, PolarType, this.Lengths,
                PointConverter.Converter(this.holeData[1].ScatterData,
                    this.holeData[0].ScatterData, heapMapData.HeapMapData, this.Lengths));
        }

        /// <summary>
        ///不规则的区域选择，根据实际采样点确定 四象限划分
        /// </summary>
        /// <param name="selectedX"> 圆圈选中的顶点 </param>
        /// <param name="selectedY"> 圆圈选中的顶点 </param>
        /// <param name="PolarType"> 划分象限极性 </param>
        public void distinguishPointCordageUnit(List<double> selectedX, List<double> selectedY, int iLen, int PolarType)
        {
            // Forwards the vertex lists, iLen and polarity unchanged, together with the well's
            // points built from the current scatter and heat map data.
            quandrantPart.distinguishPointCordageUnit(selectedX, selectedY, iLen, PolarType, this.Lengths,
                PointConverter.Converter(this.holeData[1].ScatterData,
                    this.holeData[0].ScatterData, heapMapData.HeapMapData, this.Lengths));
        }

        #endregion 阈值&&选孔处理

        /// <summary>
        /// 导入中置信点时，通过这个接口设置以上的数据
        /// </summary>
        public void SetUnitWell(List<double> xValue, List<double> yValue, List<double> zValue,
            List<int> quadrant, List<int> sequence, int iLen)
        {
            // X values go to channel 1 and Y values to channel 0, matching the converter's axis
            // order. The existing entities are refreshed in place, not replaced as in SetchVec.
            holeData[1].RefreshOriginalData(iLen, xValue, sequence);
            holeData[0].RefreshOriginalData(iLen, yValue, sequence);
            heapMapData.SetHeapMapData(zValue);
            // Quadrant numbers are paired with points built from the imported lists, not from
            // scatter data.
            quandrantPart.SetQuandrantNumber(quadrant, PointConverter.Converter(xValue, yValue, zValue, iLen));
            // Lengths is updated last; the calls above already received iLen directly.
            this.lengths = iLen;
        }

        //---------------------外部导入工程、数据------------------------
        public void SetUnitWell(List<double> xValue, List<double> yValue, int iLen)
        {
            // Imports values only, leaving the heat map and quadrant data as they were until
            // CalculationZValueNew and a division call rebuild them.
            holeData[1].RefreshOriginalData(iLen, xValue);
            holeData[0].RefreshOriginalData(iLen, yValue);
            this.lengths = iLen;
        }

        #region IDisposable Support

        /// <summary>
        /// Set once cleanup has run, so repeated Dispose calls do nothing.
        /// </summary>
        private bool disposedValue; // 要检测冗余调用

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                // Entities, heat map and quadrant data are released whatever the disposing flag
                // is; only the channel entities are checked for null.
                for (int i = 0; i < channelNums; i++)
                {
                    if (holeData[i] != null)
                        holeData[i].Dispose();
                }

                heapMapData.Dispose();
                quandrantPart.Dispose();
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
            // Keeps the finalizer from running, so the channel entities are not disposed a second
            // time.
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Support
    }
}
