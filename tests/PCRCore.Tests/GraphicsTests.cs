/*
 * Tests the graphics side of a well. HoleUnitOperate holds per-channel droplet values, lays them
 * out as scatter points, computes a density per droplet, and assigns quadrant codes that
 * thresholds, rectangles, ellipses or polygons can change. DividedWell builds one droplet per
 * quadrant, and Quadrants reads back each code.
 */
using System.Collections.Generic;
using System.Linq;
using PCRCore.GraphicsProcessing;
using PCRCore.Utils;
using Xunit;

namespace PCRCore.Tests
{
    /// <summary>
    /// 直方图、散点图与热力图、象限划分、区域选择、导入孔数据
    /// </summary>
    public class GraphicsTests
    {
        #region 测试数据
        /// <summary>
        /// 四个液滴：通道1（X轴）200或900，通道0（Y轴）100或500，按阈值(X 500, Y 300)各占一个象限
        /// </summary>
        private static HoleUnitOperate DividedWell()
        {
            HoleUnitOperate well = new HoleUnitOperate(4);
            well.SetchVec(0, new List<double> { 100, 100, 500, 500 });
            well.SetchVec(1, new List<double> { 200, 900, 200, 900 });
            well.SetchScatterVec(0);
            // Gives codes 0 for X and Y high, 1 for Y high only, 2 for both low, and 3 for X high
            // only.
            well.distinguishPointCrossUnit2(300, 500);
            return well;
        }

        private static int[] Quadrants(HoleUnitOperate well)
        {
            return Enumerable.Range(0, well.Lengths).Select(i => well.QuandrantPart.QNumber[i]).ToArray();
        }
        #endregion

        [Fact]
        public void BuildsSingleChannelHistograms()
        {
            List<double> values = new List<double> { 0.2, 1.2, 1.7, 3.0 };
            ChannelHistogram channel = new ChannelHistogram();
            Assert.True(channel.GetChannelHistogram(values));
            // Keys are the integer parts of the values, and only bins that hold a value appear.
            Assert.Equal(new Dictionary<int, int> { { 0, 1 }, { 1, 2 }, { 3, 1 } }, channel.HistogramVec);

            // Bins start at the minimum and number floor((max − min) / width) + 1: (4 − 0) / 1 + 1
            // = 5 here, and (4 − 0) / 0.5 + 1 = 9 below.
            Assert.True(Histogram.GetHistogram(values, 1, 0, 4));
            Assert.Equal(new[] { 1, 2, 0, 1, 0 }, Histogram.GetHistogramData().Select(h => h.intervalCounts));

            List<HistogramData> bins = new List<HistogramData>();
            Assert.True(Histogram.GetHistogram(values, 0.5, 0, 4, ref bins));
            Assert.Equal(new[] { 1, 0, 1, 1, 0, 0, 1, 0, 0 }, bins.Select(h => h.intervalCounts));

            // 区间从最小值起算
            List<double> fromOne = new List<double> { 1.2, 1.7, 3.0 };
            Assert.True(Histogram.GetHistogram(fromOne, 0.5, 1, 3, ref bins));
            Assert.Equal(new[] { 1, 1, 0, 0, 1 }, bins.Select(h => h.intervalCounts));
            Assert.Equal(new[] { 1, 1.5, 2, 2.5, 3 }, bins.Select(h => h.startTimes));
            Assert.Equal(3.5, bins[4].endTimes);
            Assert.True(Histogram.GetHistogram(fromOne, 1, 1, 3));
            // 释放一个实例不清除共用的直方图数据
            new Histogram().Dispose();
            // Holds the result of the last static call, GetHistogram(fromOne, 1, 1, 3): bins 1, 2
            // and 3 hold 2, 0 and 1.
            Assert.Equal(new[] { 2, 0, 1 }, Histogram.GetHistogramData().Select(h => h.intervalCounts));

            List<int> counts = new List<int>();
            Assert.True(Histogram.GetHistogram(values, 2, 0, 4, ref counts));
            // Same rule: (4 − 0) / 2 + 1 = 3 bins holding {0.2, 1.2, 1.7}, {3.0} and nothing. For
            // fromOne, (3 − 1) / 2 + 1 = 2 bins.
            Assert.Equal(new List<int> { 3, 1, 0 }, counts);
            Assert.True(Histogram.GetHistogram(fromOne, 2, 1, 3, ref counts));
            Assert.Equal(new List<int> { 2, 1 }, counts);
        }

        [Fact]
        public void LaysOutScatterDataAndComputesDensity()
        {
            HoleUnitOperate well = new HoleUnitOperate(3);
            well.SetchVec(0, new List<double> { 100, 105, 110 });
            well.SetchVec(1, new List<double> { 200, 900, 205 }, new List<int> { 4, 5, 6 });
            // Scatter X is offset 10 plus the droplet's position, or plus the given indices for
            // channel 1. Y is the value.
            well.SetchScatterVec(10);

            Assert.Equal(new[] { 10.0, 11, 12 }, well.HoleData[0].ScatterData.Values.Select(p => p.x));
            Assert.Equal(new[] { 14.0, 15, 16 }, well.HoleData[1].ScatterData.Values.Select(p => p.x));
            Assert.Equal(new[] { 200.0, 900, 205 }, well.HoleData[1].ScatterData.Values.Select(p => p.y));

            // 密度：X、Y各相距不超过15的液滴数（含自身）
            well.CalculationZValueNew();
            // Droplets 0 and 2 differ by 5 and 10, so each counts 2. Droplet 1 is 700 away on
            // channel 1 and counts only itself.
            Assert.Equal(new Dictionary<int, double> { { 0, 2 }, { 1, 1 }, { 2, 2 } }, well.HeapMapData.HeapMapData);
            well.distinguishPointCrossUnit2(0, 0);
            Assert.Equal(new[] { 2.0, 1, 2 }, well.QuandrantPart.QPartData[0].Values.Select(p => p.z));

            HeapMap heapMap = new HeapMap();
            heapMap.SetHeapMapData(new List<double> { 3, 4 });
            Assert.Equal(new Dictionary<int, double> { { 0, 3 }, { 1, 4 } }, heapMap.HeapMapData);
        }

        [Fact]
        public void DividesByTwoThresholds_AndMovesDropletsWithAThreshold()
        {
            HoleUnitOperate well = DividedWell();

            Assert.Equal(new[] { 2, 3, 1, 0 }, Quadrants(well));
            Assert.Equal(new List<int> { 1, 1, 1, 1 }, well.QuandrantPart.GetLengths());

            // 通道1阈值移到所有液滴之上
            well.SetThreshold(0, 300);
            well.SetThreshold(1, 1000);
            // X threshold 1000 is above every droplet, so X-high droplets 1 and 3 move to codes 2
            // and 1.
            well.distinguishPointCrossUnit(1, 1000);

            Assert.Equal(new[] { 2, 2, 1, 1 }, Quadrants(well));
            // Each pair is (positive, negative) for one channel: channel 0 has two values of 500
            // above 300, channel 1 none above 1000.
            Assert.Equal(new[] { 2, 2 }, well.QuandrantPart.GetCh1PosNegLengths(0));
            Assert.Equal(new[] { 0, 4 }, well.QuandrantPart.GetCh1PosNegLengths(1));
        }

        [Fact]
        public void MovesDropletsInsideARectangleEllipseOrPolygon()
        {
            HoleUnitOperate well = DividedWell();

            // The box spanning 150 to 950 and 50 to 150 holds droplets 0 and 1, which take code 1.
            well.distinguishPointSquareUnit(150, 50, 950, 150, 1);
            Assert.Equal(new[] { 1, 1, 1, 0 }, Quadrants(well));

            // Droplet 2 at (200, 500) is the centre of the ellipse bounded by 100 to 300 and 400
            // to 600, so it takes code 3.
            well.distinguishPointEllipseUnit(100, 400, 300, 600, 3);
            Assert.Equal(new[] { 1, 1, 3, 0 }, Quadrants(well));

            // The triangle (800, 450), (1000, 450), (900, 600) encloses droplet 3 at (900, 500),
            // which takes code 2.
            well.distinguishPointCordageUnit(new List<double> { 800, 1000, 900 }, new List<double> { 450, 450, 600 }, 3, 2);
            Assert.Equal(new[] { 1, 1, 3, 2 }, Quadrants(well));
            Assert.Equal(new List<int> { 0, 2, 1, 1 }, well.QuandrantPart.GetLengths());
        }

        [Fact]
        public void LoadsASavedWell()
        {
            HoleUnitOperate well = new HoleUnitOperate(0);
            List<double> x = new List<double> { 200, 900, 200 };
            List<double> y = new List<double> { 100, 100, 500 };
            List<double> z = new List<double> { 1, 2, 3 };

            // Quadrant codes and scatter indices are taken as given, not recomputed, and z becomes
            // the density.
            well.SetUnitWell(x, y, z, new List<int> { 2, 3, 1 }, new List<int> { 7, 8, 9 }, 3);

            Assert.Equal(3, well.Lengths);
            Assert.Equal(new[] { 2, 3, 1 }, Quadrants(well));
            // Quadrant parts are keyed by droplet index: droplet 1 sits in quadrant 3 with X 900.
            Assert.Equal(900, well.QuandrantPart.QPartData[3][1].x);
            Assert.Equal(new Dictionary<int, double> { { 0, 1 }, { 1, 2 }, { 2, 3 } }, well.HeapMapData.HeapMapData);
            well.SetchScatterVec(0);
            Assert.Equal(new[] { 7.0, 8, 9 }, well.HoleData[1].ScatterData.Values.Select(p => p.x));

            HoleUnitOperate values = new HoleUnitOperate(0);
            values.SetUnitWell(x, y, 2);
            values.SetchScatterVec(0);
            Assert.Equal(y.Take(2), values.HoleData[0].ScatterData.Values.Select(p => p.y));

            values.QuandrantPart.RefreshFormQuandrantNumber(new List<int> { 0, 0, 2 }, PointConverter.Converter(x, y, z, 3));
            Assert.Equal(new List<int> { 2, 0, 1, 0 }, values.QuandrantPart.GetLengths());
        }

        [Fact]
        public void CrossDivision_PutsValuesOnAThresholdOnTheNegativeSide()
        {
            HoleUnitOperate well = DividedWell();

            // 首次划分与移动阈值：等于阈值为阴性（> 为阳性，<= 为阴性）
            well.distinguishPointCrossUnit2(500, 900);
            // Thresholds equal to values held by the droplets, with equality counted as negative,
            // put all four in quadrant 2. QuadrantDivide in DataRuleTests treats equality the
            // opposite way.
            Assert.Equal(new[] { 2, 2, 2, 2 }, Quadrants(well));

            well.distinguishPointCrossUnit(499.0, 899.0);
            Assert.Equal(new[] { 2, 3, 1, 0 }, Quadrants(well));
        }

        [Fact]
        public void PolygonOfFewerThanThreePoints_ChangesNothing()
        {
            HoleUnitOperate well = DividedWell();

            well.distinguishPointCordageUnit(new List<double> { 0, 1000 }, new List<double> { 0, 1000 }, 2, 0);

            Assert.Equal(new[] { 2, 3, 1, 0 }, Quadrants(well));
        }
    }
}
