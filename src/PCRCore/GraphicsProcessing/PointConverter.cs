/*
 * Builds point collections for the scatter plot, heat map and selection polygon from per-channel
 * data or plain value lists. The three overloads only pair up values; none of them sorts or
 * filters. The lengths argument sizes the result, and in the list overloads it also limits how
 * many items are read.
 */
using System.Collections.Generic;
using System.Drawing;
using PCRCore.Utils;

namespace PCRCore.GraphicsProcessing
{
    /// <summary>
    /// 散点图、热力图及选择区域的坐标转换
    /// </summary>
    public static class PointConverter
    {
        #region Public Methods
        /// <summary>
        /// 两通道散点图数据与热力图数据合成为XYZ点，尚未计算密度的点Z为0
        /// </summary>
        /// <param name="xData">X轴通道散点图数据</param>
        /// <param name="yData">Y轴通道散点图数据</param>
        /// <param name="zData">热力图数据</param>
        /// <param name="lengths">数据长度</param>
        public static Dictionary<int, PointXYZ> Converter(Dictionary<int, PointXY> xData,
            Dictionary<int, PointXY> yData, Dictionary<int, double> zData, int lengths)
        {
            // Keys come from xData, so each one must also exist in yData or the indexer throws
            // KeyNotFoundException.
            Dictionary<int, PointXYZ> points = new Dictionary<int, PointXYZ>(lengths);
            foreach (var item in xData)
            {
                double z;
                // A key with no density entry leaves z at 0, since TryGetValue writes the default
                // on a miss.
                zData.TryGetValue(item.Key, out z);
                // The fluorescence value of each channel, its y field, becomes the x or y of the
                // combined point; the scatter x positions are not used.
                points.Add(item.Key, new PointXYZ(item.Value.y, yData[item.Key].y, z));
            }
            return points;
        }

        /// <summary>
        /// 导入的X、Y、Z数值合成为XYZ点，键为0到lengths-1
        /// </summary>
        public static Dictionary<int, PointXYZ> Converter(List<double> x, List<double> y, List<double> z, int lengths)
        {
            Dictionary<int, PointXYZ> points = new Dictionary<int, PointXYZ>(lengths);
            // Each of the three lists must hold at least lengths items, and keys run from 0 to
            // lengths-1.
            for (int i = 0; i < lengths; i++)
            {
                points.Add(i, new PointXYZ(x[i], y[i], z[i]));
            }
            return points;
        }

        /// <summary>
        /// 选择区域的顶点转换为多边形顶点
        /// </summary>
        public static List<PointF> Converter(List<double> x, List<double> y, int lengths)
        {
            List<PointF> points = new List<PointF>(lengths);
            for (int i = 0; i < lengths; i++)
            {
                // Converting to float for the drawing API drops precision beyond about seven
                // significant digits.
                points.Add(new PointF((float)x[i], (float)y[i]));
            }
            return points;
        }
        #endregion
    }
}
