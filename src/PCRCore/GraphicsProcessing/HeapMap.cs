/*
 * Gives each scatter point a density score. The X and Y series are joined by key into three-part
 * points and sorted, and each point counts the neighbours lying within 15 units on both axes. The
 * scores are stored by point key in ascending key order. SetHeapMapData skips this and stores
 * supplied values under indices 0, 1, 2 and so on. Lengths reads the current dictionary's count,
 * so it throws once Dispose has set the dictionary to null.
 */
using PCRCore.Utils;

using System;
using System.Collections.Generic;
using System.Linq;

namespace PCRCore.GraphicsProcessing
{
    /// <summary>
    /// 热力图实体类，需要扫描图和散点图两张图进行计算
    /// </summary>
    public class HeapMap : IDisposable
    {
        private Dictionary<int, double> heapMapData;
        public Dictionary<int, double> HeapMapData => heapMapData;

        public int Lengths => heapMapData.Count;

        public HeapMap()
        {
            heapMapData = new Dictionary<int, double>();
        }

        ~HeapMap()
        {
        }

        /// <summary>
        /// 通过散点图获取热力图Z轴数据
        /// </summary>
        /// <param name="scatterDataX"> 传入X轴散点图数据 </param>
        /// <param name="scatterDataY"> 传入Y轴散点图数据 </param>
        public void GetHeapMapDataFromScatterData(Dictionary<int, PointXY> scatterDataX,
            Dictionary<int, PointXY> scatterDataY)
        {
            List<PointXYZ> pXY = new List<PointXYZ>();
            // The neighbour loops run only over the first min(countX, countY) sorted points. A key
            // in the X series that is missing from the Y series throws during the join and sends
            // control to the fallback in the catch.
            int arryLen = Math.Min(scatterDataX.Count, scatterDataY.Count);

            heapMapData = new Dictionary<int, double>();
            try
            {
                foreach (var item in scatterDataX)
                {
                    // 将扫描值归到统一的XYZ结构中，同时按XY排序
                    pXY.Add(new PointXYZ(item.Value.y, scatterDataY[item.Key].y, item.Key));
                }

                // 传递引用
                MathMethods.Sortrows(ref pXY, 1);

                double iR = 0, iQ = 0;

                Dictionary<int, double> tmp = new Dictionary<int, double>();

                for (int i = 0; i < arryLen; i++)
                {
                    // Density starts at 1 for the point itself, so an isolated point scores 1.
                    int density = 1; // 自己计算一次，不增加高度
                    // 30 is a full window width and is halved in each test to 15: with a point at
                    // (100, 200), a neighbour at (112, 190) counts, while one at (100, 216) does
                    // not.
                    iR = 30;
                    iQ = 30;
                    //向右 半径范围内
                    for (int R = i + 1; R < arryLen; R++)
                    {
                        // The scan stops at the first point more than 15 away in x. It relies on
                        // the order Sortrows left in pXY, so points past that break are never
                        // visited.
                        if (Math.Abs(pXY[i].x - pXY[R].x) > (iR / 2))
                        {
                            break;
                        }
                        if (Math.Abs(pXY[i].y - pXY[R].y) <= (iQ / 2))
                        {
                            density = density + 1;
                        }
                    }

                    // 向左
                    for (int R = (i - 1); R >= 0; R--)
                    {
                        if (Math.Abs(pXY[i].x - pXY[R].x) > (iR / 2))
                        {
                            break;
                        }
                        if (Math.Abs(pXY[i].y - pXY[R].y) <= (iQ / 2))
                        {
                            density = density + 1;
                        }
                    }

                    // A repeated key throws here and triggers the fallback in the catch.
                    tmp.Add((int)pXY[i].z, density);
                }

                heapMapData = tmp.OrderBy(p => p.Key).ToDictionary(o => o.Key, o => o.Value);
            }
            catch (Exception ex)
            {
                // In the fallback, keys 0 to arryLen-2 get 1 and key arryLen-1 gets 100; for
                // example, with 3 points the result is {0:1, 1:1, 2:100}.
                heapMapData = new Dictionary<int, double>();
                for (int i = 0; i < arryLen - 1; i++)
                {
                    heapMapData.Add(i, 1);
                }

                heapMapData.Add(arryLen - 1, 100);
                LogOutPut.OutErrLogWithMessage(ex);
            }
        }

        /// <summary>
        /// 从外部直接传入热力图信息
        /// </summary>
        public void SetHeapMapData(List<double> hData)
        {
            // The supplied list's order becomes the key order, and earlier data is discarded.
            heapMapData = new Dictionary<int, double>();

            for (int i = 0; i < hData.Count; i++)
            {
                heapMapData.Add(i, hData[i]);
            }
        }

        #region IDisposable Support

        private bool disposedValue; // 要检测冗余调用

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                heapMapData = null;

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
