/*
 * Splits keyed 2D points into four groups and keeps two views of the split in step: qPartData[i]
 * holds the points of group i, and qNumber maps each key to its group. InitData,
 * distinguishPointCrossUnit2, SetQuandrantNumber and RefreshFormQuandrantNumber rebuild both views
 * from scratch. The cross, rectangle, ellipse and polygon methods then move points between groups
 * and look up each point's current group in qNumber, so every key in scrData must already be
 * present there. Group sizes are read back through GetLengths and GetCh1PosNegLengths.
 */
using System;

using System.Collections.Generic;

using System.Drawing;

using System.Drawing.Drawing2D;
using PCRCore.Utils;

namespace PCRCore.GraphicsProcessing
{
    /// <summary>
    /// 对4个象限的数据进行了划分
    /// </summary>
    public class QuandrantPartData : IDisposable
    {
        private static readonly int partNums = 4;   // 分区数量

        /// <summary>
        /// There is one dictionary per group, indexed 0 to 3, and a point key belongs in exactly
        /// one of them, matching its entry in qNumber.
        /// </summary>
        private Dictionary<int, PointXYZ>[] qPartData = new Dictionary<int, PointXYZ>[partNums];
      
        /// <summary>
        /// Maps a point key to the index, 0 to 3, of the group that currently holds it.
        /// </summary>
        private Dictionary<int, int> qNumber;
        public Dictionary<int, PointXYZ>[] QPartData => qPartData;
        public Dictionary<int, int> QNumber => qNumber;

        public QuandrantPartData()
        {
            for (int i = 0; i < partNums; i++)
            {
                qPartData[i] = new Dictionary<int, PointXYZ>();
            }
            qNumber = new Dictionary<int, int>();
        }

        /// <summary>
        /// 划分的内部关联区域初始化
        /// </summary>
        private void ClearAndNewData()
        {
            // Resets only the four groups; each caller resets qNumber itself.
            for (int i = 0; i < partNums; i++)
            {
                qPartData[i] = null;
                qPartData[i] = new Dictionary<int, PointXYZ>();
            }
        }

        /// <summary>
        ///  导入工程文件时ReFresh初始化使用
        /// </summary>
        /// <param name="thresholdX"></param>
        /// <param name="thresholdY"></param>
        /// <param name="lengths"></param>
        /// <param name="scrData"></param>
        public void InitData(double thresholdX, double thresholdY, int lengths, Dictionary<int, PointXYZ> scrData)
        {
            // 判空，然后对实体内存空间清空
            ClearAndNewData();
            // 重新计算划分数据
            qNumber = null;
            qNumber = new Dictionary<int, int>();

            // With lengths 0 both views are left empty. lengths is only compared with zero, never
            // with the size of scrData.
            if (lengths == 0)
                return;

            try
            {

                foreach (var scrHoleData in scrData)
                {
                    // Points exactly on a threshold count as the lower or left side: with
                    // thresholds (100, 100), the point (150, 150) goes to group 0, (100, 150) to
                    // 1, (150, 100) to 3 and (100, 100) to 2.
                    if (scrHoleData.Value.x > thresholdX && scrHoleData.Value.y > thresholdY)
                    {
                        qPartData[0].Add(scrHoleData.Key, scrHoleData.Value);
                        qNumber.Add(scrHoleData.Key, 0);
                    }
                    else if (scrHoleData.Value.x <= thresholdX && scrHoleData.Value.y > thresholdY)
                    {
                        qPartData[1].Add(scrHoleData.Key, scrHoleData.Value);
                        qNumber.Add(scrHoleData.Key, 1);
                    }
                    else if (scrHoleData.Value.x > thresholdX && scrHoleData.Value.y <= thresholdY)
                    {
                        qPartData[3].Add(scrHoleData.Key, scrHoleData.Value);
                        qNumber.Add(scrHoleData.Key, 3);
                    }
                    else
                    {
                        qPartData[2].Add(scrHoleData.Key, scrHoleData.Value);
                        qNumber.Add(scrHoleData.Key, 2);
                    }
                }
            }
            catch (Exception ex)
            {
                LogOutPut.OutErrLogWithMessage(ex);
            }
            finally
            {
                // Runs a full garbage collection after each rebuild that gets past the zero check,
                // including a failed one.
                GC.Collect();
            }
        }

        /// <summary>
        /// 交叉型区域划分（64点图中导入工程、样本表功能中使用）
        /// </summary>
        /// <param name="thresholdX"> X阈值，Y阈值</param>
        /// <param name="lengths"></param>
        /// <param name="scrData"></param>
        public void distinguishPointCrossUnit2(double thresholdX, double thresholdY, int lengths, Dictionary<int, PointXYZ> scrData)
        {
            // Unlike a direct InitData call, a zero lengths here leaves the existing split
            // untouched instead of clearing it.
            if (lengths == 0)
                return;

            try
            {
                InitData(thresholdX, thresholdY, lengths, scrData);
            }
            catch (Exception ex)
            {
                LogOutPut.OutErrLogWithMessage(ex);
            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// 交叉型区域划分（64点界面实时划分中使用）
        /// </summary>
        /// <param name="thresholdX"> X阈值，Y阈值</param>
        /// <param name="lengths"></param>
        /// <param name="scrData"></param>
        public void distinguishPointCrossUnit(double thresholdX, double thresholdY, int lengths, Dictionary<int, PointXYZ> scrData)
        {
            if (lengths == 0)
                return;
            try
            {
                foreach (var scrHoleData in scrData)
                {
                    // Uses the same boundary rules as InitData, but moves a point only when its
                    // group changes. A key missing from qNumber throws and is logged, and the
                    // moves already made stay in place.
                    if (scrHoleData.Value.x > thresholdX && scrHoleData.Value.y > thresholdY)
                    {
                        // 第一区域
                        if (qNumber[scrHoleData.Key] != 0)
                        {
                            qPartData[qNumber[scrHoleData.Key]].Remove(scrHoleData.Key);
                            qPartData[0].Add(scrHoleData.Key, scrHoleData.Value);
                            qNumber[scrHoleData.Key] = 0;
                        }
                    }
                    else if (scrHoleData.Value.x <= thresholdX && scrHoleData.Value.y > thresholdY)
                    {
                        // 第二区域 修订 05 - 21
                        if (qNumber[scrHoleData.Key] != 1)
                        {
                            qPartData[qNumber[scrHoleData.Key]].Remove(scrHoleData.Key);
                            qPartData[1].Add(scrHoleData.Key, scrHoleData.Value);
                            qNumber[scrHoleData.Key] = 1;
                        }
                    }
                    else if (scrHoleData.Value.x > thresholdX && scrHoleData.Value.y <= thresholdY)
                    {
                        // 第四区域
                        if (qNumber[scrHoleData.Key] != 3)
                        {
                            qPartData[qNumber[scrHoleData.Key]].Remove(scrHoleData.Key);
                            qPartData[3].Add(scrHoleData.Key, scrHoleData.Value);
                            qNumber[scrHoleData.Key] = 3;
                        }
                    }
                    else
                    {
                        // 第三区域
                        if (qNumber[scrHoleData.Key] != 2)
                        {
                            qPartData[qNumber[scrHoleData.Key]].Remove(scrHoleData.Key);
                            qPartData[2].Add(scrHoleData.Key, scrHoleData.Value);
                            qNumber[scrHoleData.Key] = 2;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogOutPut.OutErrLogWithMessage(ex);
            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// 区域划分，矩形形状
        /// </summary>
        /// <param name="selectStartPoint"> 划分1象限数据</param>
        /// <param name="selectEndPoint"> 划分2象限数据</param>
        /// <param name="PolarType"> 矩形划分象限</param>
        public void distinguishPointSquareUnit(PointF selectStartPoint, PointF selectEndPoint, int PolarType, int lengths, Dictionary<int, PointXYZ> scrData)
        {
            if (lengths == 0)
                return;

            try
            {
                foreach (var scrHoleData in scrData)
                {
                    // The test is inclusive and expects start to hold the smaller x and the larger
                    // y: start (10, 50) with end (40, 20) selects x in [10, 40] and y in [20, 50].
                    // If the corners are given the other way round, nothing is selected.
                    if (selectStartPoint.X <= scrHoleData.Value.x
                        && selectEndPoint.X >= scrHoleData.Value.x
                        && selectEndPoint.Y <= scrHoleData.Value.y
                        && scrHoleData.Value.y <= selectStartPoint.Y)
                    {
                        // Every point inside is reassigned to PolarType, whatever its group was.
                        // PolarType must be 0 to 3 to index a group.
                        qPartData[qNumber[scrHoleData.Key]].Remove(scrHoleData.Key);
                        qPartData[PolarType].Add(scrHoleData.Key, scrHoleData.Value);
                        qNumber[scrHoleData.Key] = PolarType;
                    }
                }
            }
            catch (Exception ex)
            {
                LogOutPut.OutErrLogWithMessage(ex);
            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// 区域划分，椭圆形状
        /// </summary>
        /// <param name="selectStartPoint"> 划分1象限数据</param>
        /// <param name="selectEndPoint"> 划分2象限数据</param>
        /// <param name="PolarType"> 椭圆划分象限</param>
        public void distinguishPointEllipseUnit(PointF selectStartPoint, PointF selectEndPoint, int PolarType, int lengths, Dictionary<int, PointXYZ> scrData)
        {
            if (lengths == 0)
                return;
            try
            {
                //已知外切矩形坐标,求椭圆圆心坐标(h,k)和长短半轴(a,b)
                double a = Math.Abs(selectStartPoint.X - selectEndPoint.X) / 2f;
                double b = Math.Abs(selectStartPoint.Y - selectEndPoint.Y) / 2f;

                double h = a + Math.Min(selectStartPoint.X, selectEndPoint.X);
                double k = b + Math.Min(selectStartPoint.Y, selectEndPoint.Y);
                foreach (var scrHoleData in scrData)
                {
                    // This is the standard ellipse test, with a1 <= 1 meaning inside or on the
                    // edge. Using the box above, the point (15, 5) gives 25/100 + 0 = 0.25 and is
                    // moved. If a or b is zero, each term becomes infinite or NaN, so the test
                    // fails and nothing is selected.
                    double a1 = Math.Pow((scrHoleData.Value.x - h), 2) / Math.Pow(a, 2) + Math.Pow((scrHoleData.Value.y - k), 2) / Math.Pow(b, 2);

                    if (a1 <= 1)
                    {
                        qPartData[qNumber[scrHoleData.Key]].Remove(scrHoleData.Key);
                        qPartData[PolarType].Add(scrHoleData.Key, scrHoleData.Value);
                        qNumber[scrHoleData.Key] = PolarType;
                    }
                }
            }
            catch (Exception ex)
            {
                LogOutPut.OutErrLogWithMessage(ex);
            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// 区域划分，不规则 
        /// (现在无论是点直线还是区域选择都调用该函数）
        /// </summary>
        /// <param name="selectedX"> 鼠标绘制顶点1象限数据</param>
        /// <param name="selectedY"> 鼠标绘制顶点2象限数据</param>
        /// <param name="iLen"> 顶点数相当于Ｎ边形</param>
        /// <param name="PolarType"> 不规则划分象限</param>
        public void distinguishPointCordageUnit(List<double> selectedX, List<double> selectedY, int iLen, int PolarType, int lengths, Dictionary<int, PointXYZ> scrData)
        {
            if (lengths == 0)
                return;
            // A polygon needs at least three vertices, so shorter lines leave the split unchanged.
            if (iLen < 3)
                return;

            try
            {
                List<PointF> pLine = new List<PointF>(PointConverter.Converter(selectedX, selectedY, iLen));
                using (GraphicsPath pC = new GraphicsPath())
                {
                    using (Region r = new Region())
                    {
                        pC.Reset();
                        pC.AddPolygon(pLine.ToArray());
                        r.MakeEmpty();
                        // Merging the polygon path into an emptied region gives a region equal to
                        // the polygon, which IsVisible can then test point by point.
                        r.Union(pC);

                        foreach (var scrHoleData in scrData)
                        {
                            // Coordinates are rounded to the nearest whole number before the test,
                            // so (10.4, 7.6) is checked as (10, 8).
                            if (r.IsVisible((float)Math.Round(scrHoleData.Value.x), (float)Math.Round(scrHoleData.Value.y)))
                            {
                                qPartData[qNumber[scrHoleData.Key]].Remove(scrHoleData.Key);
                                qPartData[PolarType].Add(scrHoleData.Key, scrHoleData.Value);
                                qNumber[scrHoleData.Key] = PolarType;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogOutPut.OutErrLogWithMessage(ex);
            }
            finally
            {
                GC.Collect();
            }
        }

        /// <summary>
        /// 导入中置信点时，通过这个接口设置qnumber,以及重新刷新四象限数据this.quandrantPart
        /// </summary>
        public void SetQuandrantNumber(List<int> qData, Dictionary<int, PointXYZ> scrData)
        {
            
            qNumber = null;
            qNumber = new Dictionary<int, int>();
            // 判空，然后对实体内存空间清空
            ClearAndNewData();

            foreach (var scrHoleData in scrData)
            {
                // qData is indexed by point key, so each key must be a valid index into qData and
                // each stored value a group from 0 to 3. Unlike the split methods, nothing here
                // catches a failure, and GC.Collect is not run.
                qNumber.Add(scrHoleData.Key, qData[scrHoleData.Key]);
                qPartData[qData[scrHoleData.Key]].Add(scrHoleData.Key, scrHoleData.Value);
            }
        }

        /// <summary>
        /// 导入工程文件时，用此接口
        /// </summary>
        /// <param name="qData"></param>
        /// <param name="scrData"></param>
        public void RefreshFormQuandrantNumber(List<int> qData, Dictionary<int, PointXYZ> scrData)
        {
            qNumber = null;
            qNumber = new Dictionary<int, int>();
            // 判空，然后对实体内存空间清空
            ClearAndNewData();

            foreach (var scrHoleData in scrData)
            {
                // Performs the same rebuild as SetQuandrantNumber, with the same requirements on
                // qData.
                qNumber.Add(scrHoleData.Key, qData[scrHoleData.Key]);
                qPartData[qData[scrHoleData.Key]].Add(scrHoleData.Key, scrHoleData.Value);
            }
        }

        /// <summary>
        /// 数据导出写文件使用，返回象限内样本个数
        /// </summary>
        /// <returns></returns>
        public List<int> GetLengths()
        {
            List<int> pP = new List<int>();
            // The sizes are listed in group order 0, 1, 2, 3.
            pP.Add(qPartData[0].Count);
            pP.Add(qPartData[1].Count);
            pP.Add(qPartData[2].Count);
            pP.Add(qPartData[3].Count);
            return pP;
        }

        /// <summary>
        /// 返回中值数，正负区域
        /// </summary>
        /// <param name="channel"> channel</param>   
        /// <returns></returns>
        public int[] GetCh1PosNegLengths(int channel)
        {
            int[] iNum = new int[2];
            // Under InitData's threshold split, channel 0 pairs groups 0 and 1 (above the Y
            // threshold) against groups 2 and 3. Any other channel pairs groups 3 and 0 (above the
            // X threshold) against groups 2 and 1. After region moves, the sums follow whatever
            // the groups hold.
            if (channel == 0)
            {
                iNum[0] = qPartData[0].Count + qPartData[1].Count;
                iNum[1] = qPartData[2].Count + qPartData[3].Count;
            }
            else
            {
                iNum[0] = qPartData[3].Count + qPartData[0].Count;
                iNum[1] = qPartData[2].Count + qPartData[1].Count;
            }
            return iNum;
        }

        ~QuandrantPartData()
        {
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

                // After Dispose both views are null, so the split, rebuild and count methods throw
                // if called again.
                qPartData = null;
                qNumber = null;
                disposedValue = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Support
    }
}
