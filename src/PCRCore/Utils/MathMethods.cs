/*
 * Small numeric helpers used across the library: shuffling, column sorts, a range-limited mode, a
 * clamped histogram sum and the sample standard deviation. The sort helpers return a new list
 * through ref rather than sorting in place, and the shared column selector maps column numbers
 * that start at 1 to field accessors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PCRCore.GraphicsProcessing;

namespace PCRCore.Utils
{
    /// <summary>
    /// 通用数学计算方法
    /// </summary>
    public static class MathMethods
    {
        #region Public Methods
        /// <summary>
        /// 将列表中的数值随机排序，数值本身不变
        /// </summary>
        /// <param name="data">需要打乱顺序的列表</param>
        public static void RandSort(ref List<double> data)
        {
            // This is a Fisher–Yates shuffle: each position from the end down swaps with a random
            // index from 0 through i inclusive, which gives every ordering equal chance.
            for (int i = data.Count - 1; i > 0; i--)
            {
                int j = Random.Shared.Next(i + 1);
                double temp = data[i];
                data[i] = data[j];
                data[j] = temp;
            }
        }

        /// <summary>
        /// 按指定列（从1开始：1为x，2为y，3为z）稳定升序排序，同MATLAB的sortrows
        /// </summary>
        public static void Sortrows(ref List<PointXYZ> data, int column)
        {
            // The caller's reference is replaced with a new sorted list, which is why the
            // parameter is passed by ref; a column outside 1–3 throws IndexOutOfRangeException.
            data = SortByColumn(data, column, p => p.x, p => p.y, p => p.z);
        }

        /// <summary>
        /// 按指定列（从1开始：1为V，2为F，3为S，4为N）稳定升序排序，同MATLAB的sortrows
        /// </summary>
        public static void Sortrows(ref List<PointXYSN> data, int column)
        {
            data = SortByColumn(data, column, p => p.V, p => p.F, p => p.S, p => p.N);
        }

        /// <summary>
        /// 求[downLimit, upLimit]范围内数值的众数，出现次数相同时取较小值
        /// </summary>
        /// <returns>范围内没有数值时返回False，众数为0</returns>
        public static bool GetModeFormList(List<double> data, out double mode, double downLimit, double upLimit)
        {
            mode = 0;
            // For the list [3,5,5,7,7,9] with range [4,8], this keeps [5,5,7,7]; both values occur
            // twice, so ThenBy picks 5.
            List<double> inRange = data.Where(v => v >= downLimit && v <= upLimit).ToList();
            if (inRange.Count == 0)
                return false;

            mode = inRange.GroupBy(v => v)
                .OrderByDescending(g => g.Count())
                .ThenBy(g => g.Key)
                .First().Key;
            return true;
        }

        /// <summary>
        /// 统计直方图从indexMin到indexMax（含）区间内的数量之和，索引限制在列表范围内
        /// </summary>
        /// <returns>区间内没有直方图数据时返回False</returns>
        public static bool GetSumFormListByIndex(List<HistogramData> hist, int indexMin, int indexMax, out double sum)
        {
            sum = 0;
            // For a histogram of 10 bins, indexes -2 to 12 clamp to 0–9 and sum every bin; indexes
            // 11 to 12 give begin 11 > end 9, a sum of 0, and false.
            int begin = Math.Max(indexMin, 0);
            int end = Math.Min(indexMax, hist.Count - 1);
            for (int i = begin; i <= end; i++)
            {
                sum += hist[i].intervalCounts;
            }
            return begin <= end;
        }

        /// <summary>
        /// 求标准差（除以N-1，同MATLAB的std），少于两个数值时为0
        /// </summary>
        public static double GetStdFormList(List<double> data)
        {
            if (data.Count < 2)
                return 0;

            double average = data.Average();
            double squareSum = data.Sum(v => (v - average) * (v - average));
            // For [2,4,6] the mean is 4, the squared deviations sum to 8, 8/2 is 4, and the result
            // is 2.
            return Math.Sqrt(squareSum / (data.Count - 1));
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// 按第column列（从1开始）稳定升序排序
        /// </summary>
        private static List<T> SortByColumn<T>(List<T> data, int column, params Func<T, double>[] columns)
        {
            // OrderBy is a stable sort, so rows with equal keys keep their input order, as
            // sortrows does.
            return data.OrderBy(columns[column - 1]).ToList();
        }
        #endregion
    }
}
