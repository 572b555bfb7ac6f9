/*
 * Holds one channel of one well: its fluorescence values, an optional droplet sequence, a
 * threshold, and the scatter-plot points built from them. A Refresh call replaces the data, and
 * SetScatterMapXIndex then turns it into points keyed 0 to Count-1. The x value is offset so wells
 * can sit side by side on one plot. Dispose drops all three collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PCRCore.Utils;

namespace PCRCore.GraphicsProcessing
{
    /// <summary>
    /// 单孔单通道的数据实体：原始荧光值、液滴序号、阈值和单通道散点图数据
    /// </summary>
    public class HoleUnitEntity : IDisposable
    {
        #region Private Value Members Definition
        private List<double> originalData;
        private List<int> sequenceData;
        private Dictionary<int, PointXY> scatterData;

        /// <summary>
        /// 通道阈值，为负表示为系统阈值
        /// </summary>
        public double ChannelThreshold { get; set; }

        /// <summary>
        /// 单通道散点图数据：序号 -> (横坐标位置, 荧光值)
        /// </summary>
        public Dictionary<int, PointXY> ScatterData => scatterData;
        #endregion

        #region Construct Fuction
        /// <summary>
        /// Only the capacity is reserved here, and sequenceData stays null until the three-argument
        /// refresh supplies it.
        /// </summary>
        public HoleUnitEntity(int varLengths)
        {
            originalData = new List<double>(varLengths);
            scatterData = new Dictionary<int, PointXY>();
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// 更新原始数据，保留前lengths个数值
        /// </summary>
        public void RefreshOriginalData(int varLengths, List<double> data)
        {
            // Take keeps at most varLengths values, or all of them when the list is shorter, and
            // puts them in a new list.
            originalData = data.Take(varLengths).ToList();
            // The sequence is cleared so that indices belonging to the old data are not paired
            // with the new values.
            sequenceData = null;
        }

        /// <summary>
        /// 更新原始数据及液滴序号，保留前lengths个数值
        /// </summary>
        public void RefreshOriginalData(int varLengths, List<double> data, List<int> sequence)
        {
            RefreshOriginalData(varLengths, data);
            // The data is refreshed first, which nulls the sequence, and then the new sequence is
            // set; it must have at least as many entries as the kept data for SetScatterMapXIndex
            // to index it.
            sequenceData = sequence.Take(varLengths).ToList();
        }

        /// <summary>
        /// 生成单通道散点图数据，横坐标为起始位置加液滴序号（各孔依次并排）
        /// </summary>
        /// <param name="beginPosition">本孔在散点图中的起始位置</param>
        public void SetScatterMapXIndex(int beginPosition)
        {
            // Each call starts a new dictionary, so points from an earlier position or earlier
            // data are replaced rather than merged.
            scatterData = new Dictionary<int, PointXY>();
            for (int i = 0; i < originalData.Count; i++)
            {
                PointXY point = new PointXY();
                // With beginPosition 1000 and no sequence, point 5 gets x = 1005; if
                // sequenceData[5] is 37, it gets x = 1037 instead.
                point.x = beginPosition + (sequenceData == null ? i : sequenceData[i]);
                point.y = originalData[i];
                scatterData.Add(i, point);
            }
        }
        #endregion

        #region IDisposable Support
        /// <summary>
        /// This flag makes a second Dispose call do nothing.
        /// </summary>
        private bool disposedValue; // 要检测冗余调用

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                // After disposal the fields are null, so ScatterData returns null and the other
                // methods would throw.
                originalData = null;
                sequenceData = null;
                scatterData = null;
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            // 不要更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion IDisposable Support
    }
}
