/*
 * Counts how many input values fall on each integer position, keyed by the floored value, and
 * keeps the counts in a dictionary that callers read through HistogramVec or size through
 * GetHistogramLength. Each GetChannelHistogram call replaces the dictionary, so counts never build
 * up across calls.
 */
using System;
using System.Collections.Generic;
using PCRCore.Utils;

namespace PCRCore.GraphicsProcessing
{
    /// <summary>
    /// 实现一维图（单通道曲线视图）中的图形直方图数据
    /// </summary>
    public class ChannelHistogram : IDisposable
    {
        /// <summary>
        /// 依据散点图坐标得到横坐标，每个坐标点对应的原始数计算量也保存于其中
        /// </summary>
        private Dictionary<int, int> histogramVec;  // px, some points
        /// <summary>
        /// The setter accepts null, and GetHistogramLength then reports 0 instead of throwing.
        /// </summary>
        public Dictionary<int, int> HistogramVec { get => histogramVec; set => histogramVec = value; }

        /// <summary>
        /// 数据初始化
        /// </summary>
        public ChannelHistogram()
        {
            histogramVec = new Dictionary<int, int>();
        }

        /// <summary>
        /// 资源释放
        /// </summary>
        ~ChannelHistogram()
        {
                // Only the finalizer clears the dictionary; Dispose leaves it in place, so the
                // counts stay readable after Dispose.
                histogramVec = null;
        }

        /// <summary>
        /// 实现一维图（单通道曲线视图）中的图形直方图数据
        /// </summary>
        /// <param name="ScatterV">散点图X||Y的坐标数据集</param>
        /// <returns>返回操作结果集标记true||false</returns>
        public bool GetChannelHistogram(List<double> ScatterV)
        {
            // The new dictionary is made before the loop, so a failure part way leaves only the
            // counts gathered so far and none from an earlier call.
            histogramVec = new Dictionary<int, int>();

            try
            {
                foreach (var itemV in ScatterV)
                {
                    // Floor and then cast group each unit-wide span under its lower integer: 2.3
                    // and 2.9 both add to key 2, while -0.5 goes to key -1 rather than 0.
                    int px = (int)Math.Floor(itemV);
                    if (!histogramVec.ContainsKey(px))
                    {
                        histogramVec.Add(px, 1);
                    }
                    else
                    {
                        histogramVec[px]++;
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                // A null list or any other exception is logged and reported as false rather than
                // thrown to the caller.
                LogOutPut.OutErrLogWithMessage(e);
                return false;
            }
        }

        public int GetHistogramLength()
        {
            return (histogramVec == null) ? 0 : histogramVec.Count;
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

        /// <summary>
        /// 实现对象释放
        /// </summary>
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 方法中。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

      
    }
}
