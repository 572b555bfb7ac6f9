/*
 * Checks each analysis rule on small hand-made inputs: which TXT lines are read, crosstalk
 * compensation with K1 and K2, and pulse-width screening over time intervals. It also covers
 * band-width screening around the 0.8 mode, LOF removal, the threshold between two clusters and
 * quadrant coding. Characteristics builds the characteristic values taken by both screening
 * classes, filling unused columns with zeros.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PCRCore.DataAlgorithm;
using PCRCore.DataAlgorithm.Param;
using Xunit;

namespace PCRCore.Tests
{
    /// <summary>
    /// 分析作业所依据的规则：读取、串扰补偿、筛选、二次剔除、阈值和象限
    /// </summary>
    public class DataRuleTests
    {
        [Fact]
        public void DecomposeTxt_TakesEachChannelsSampleLinesOnly_AndRejectsANonNumericSample()
        {
            double[] fam = new double[RawTxt.FrameSamples];
            double[] vic = new double[fam.Length];
            for (int i = 0; i < fam.Length; i++)
            {
                // FAM runs 1 to 8192 and VIC 20000 to 28191, both within ushort, so each sample's
                // position shows in its value.
                fam[i] = i + 1;
                vic[i] = 20000 + i;
            }
            // 不用的行写入非数字内容，不应被读取
            string path = RawTxt.Write("lines.txt", fam, vic, "-");
            DecomposeTXT decompose = new DecomposeTXT();

            Assert.True(decompose.GetFamAndVicDataFromTxt(path));
            Assert.Equal(fam.Select(v => (ushort)v), decompose.famDataList);
            Assert.Equal(vic.Select(v => (ushort)v), decompose.vicDataList);
            Assert.Equal(RawTxt.FrameSamples, decompose.DataLength);

            string[] lines = File.ReadAllLines(path);
            // In RawTxt's layout, row 1028 is the first FAM row of the first block.
            lines[1027] = "x"; // 第1028行：第一个FAM样本
            File.WriteAllLines(path, lines);
            Assert.False(new AlgorithmInterface().GetFamAndVicDataFromTxt(path));
            File.Delete(path);
        }

        [Fact]
        public void Compensation_RemovesCrosstalkWithK1AndK2()
        {
            // 平顶液滴：仅VIC的液滴在FAM上有K1倍串扰，仅FAM的液滴在VIC上有K2倍串扰
            double[] fam = new double[RawTxt.FrameSamples];
            double[] vic = new double[fam.Length];
            // Samples 1000 to 1399 hold a VIC-only droplet with FAM crosstalk 0.2 × 3000 = 600.
            // Samples 3000 to 3399 hold a FAM-only droplet with VIC crosstalk 0.1 × 4000 = 400.
            for (int i = 1000; i < 1400; i++)
            {
                vic[i] = 3000;
                fam[i] = 0.2 * 3000;
                fam[i + 2000] = 4000;
                vic[i + 2000] = 0.1 * 4000;
            }
            string path = RawTxt.Write("crosstalk.txt", fam, vic);
            DecomposeTXT decompose = new DecomposeTXT();
            decompose.InitParamData(400000, 0.2, 0.1);
            decompose.GetFamAndVicDataFromTxt(path);
            List<double> famValues = new List<double>();
            List<double> vicValues = new List<double>();

            // Times are in seconds at 400000 Hz: 1200 / 400000 = 0.003 s and 3200 / 400000 = 0.008
            // s fall in the middle of each flat top.
            Assert.True(decompose.GetFamAndVicValueAfterCompensation(new List<double> { 1200 / 400000.0, 3200 / 400000.0 },
                ref famValues, ref vicValues));

            // Expected values are the single-channel heights, to whole units: 0 and 3000 for the
            // first droplet, 4000 and 0 for the second.
            Assert.Equal(0, famValues[0], 0);
            Assert.Equal(3000, vicValues[0], 0);
            Assert.Equal(4000, famValues[1], 0);
            Assert.Equal(0, vicValues[1], 0);
            File.Delete(path);
        }

        /// <summary>
        /// 特征值：峰谱时刻与脉宽，其余各项为0
        /// </summary>
        private static CharacteristicValueParam Characteristics(List<double> times, List<double> widths, List<double> bw04, List<double> bw08)
        {
            // The third column, and any column passed as null, holds one zero per time. Every
            // droplet gets type 0.
            List<double> zeros = times.Select(t => 0.0).ToList();
            return new CharacteristicValueParam(times.Select(t => 0).ToList(), times, zeros,
                widths ?? zeros, bw04 ?? zeros, bw08 ?? zeros);
        }

        [Fact]
        public void PulseWidthScreen_DropsADropletAloneInItsSecond_AndCountsThoseCutBelowAndAbove()
        {
            // 第0到3秒每秒10个液滴，第5秒一个孤立液滴
            List<double> times = Enumerable.Range(0, 40).Select(i => i / 10 + (i % 10) * 0.09 + 0.01).ToList();
            times.Add(5.5);
            List<double> widths = times.Select(t => 10.0).ToList();
            // All odd widths lie in second 0: 5 and 9.5 fall below the final limits, 15 above, and
            // 9.75 and 10.25 exactly on them.
            widths[0] = 5;
            widths[1] = 15;
            widths[2] = 9.5;
            widths[3] = 9.75;
            widths[4] = 10.25;

            using (StatisticsAndElimination screen = new StatisticsAndElimination(Characteristics(times, widths, null, null), 1, 0, 8))
            {
                screen.GetDataScreeningIndexForContinuityOfTime();
                List<double> kept = screen.GetPeakTimePlotDataAfterExcludeByPluseWidth();

                Assert.DoesNotContain(kept, t => t > 5);
                // 第0到3秒40个液滴，众数10：界限扩到±0.25时已有90%（36个）在内，其中27个在第0到2秒
                Assert.Equal(27, kept.Count(t => t < 3));
                // 40 − 3 cut = 37. All three cuts are in second 0, so seconds 0 to 2 keep 30 − 3 =
                // 27. Kept widths average (9.75 + 10.25 + 35 × 10) / 37 = 10.
                Assert.Equal(37, kept.Count);
                Assert.Equal(10, screen.PwMode);
                Assert.Equal(0.25, screen.ThePWUpIncrement, 6);
                Assert.Equal(2, screen.TheDownEliminateNum);
                Assert.Equal(1, screen.TheUpEliminateNum);
                Assert.Equal(10, screen.desCharcDataPWAve, 9);
                Assert.Equal(10, screen.PwAve, 9);
            }

            // 从第2秒起按半秒统计：到最后一个非空区间（5.5到6秒）为止的液滴都保留
            List<double> later = times.Select(t => t + 2).ToList();
            using (StatisticsAndElimination screen = new StatisticsAndElimination(Characteristics(later, widths, null, null), 0.5, 2, 10))
            {
                screen.GetDataScreeningIndexForContinuityOfTime();
                // 40 of the 41 shifted droplets are expected to remain.
                Assert.Equal(40, screen.desCharcDataLenth);
            }

            // 只有类型、时刻和脉宽三项的特征值同样可筛选
            CharacteristicValueParam threeItems = new CharacteristicValueParam(times.Select(t => 0).ToList(), times, widths);
            // Adds a 42nd droplet at 3.95 s with the modal width, so 37 + 1 = 38 are kept.
            threeItems.AddData(0, 3.95, 10);
            using (StatisticsAndElimination screen = new StatisticsAndElimination(threeItems, 1, 0, 8))
            {
                screen.GetDataScreeningIndexForContinuityOfTime();
                Assert.Equal(38, screen.GetPeakTimePlotDataAfterExcludeByPluseWidth().Count);
            }

            // 众数界限[11, 12]内没有脉宽（其他脉宽在界限之下和之上）
            using (StatisticsAndElimination screen = new StatisticsAndElimination(Characteristics(times, widths, null, null), 1, 0, 8))
            {
                // Set before screening. No width lies in [11, 12], and the screen returns null
                // rather than throwing.
                screen.PwModeDownLimit = 11;
                screen.PwModeUpLimit = 12;
                screen.GetDataScreeningIndexForContinuityOfTime();

                Assert.Null(screen.GetPeakTimePlotDataAfterExcludeByPluseWidth());
            }
        }

        [Fact]
        public void BandWidthScreen_KeepsTheBw08LimitsAndTheStdBand()
        {
            // Index 4 (40) exceeds Bw08EliMax, index 8 (4.1) lies just outside the std band, and
            // index 2 (3.1) just inside it.
            List<double> bw08 = new List<double> { 3.6, 3.6, 3.1, 3.6, 40, 3.6, 3.6, 3.6, 4.1, 3.6, 3.6, 3.6, 3.6, 3.6 };
            List<double> times = bw08.Select((w, i) => (double)i).ToList();
            List<double> bw04 = bw08.Select(w => 2.0).ToList();
            InputDataObject input = new InputDataObject();

            // 超过Bw08EliMax的液滴及其后一个被剔除；标准差0.213：保留众数-4std到众数+2std
            using (StatisticsAndElimination2 screen = new StatisticsAndElimination2(Characteristics(times, null, bw04, bw08), input))
            {
                // After indices 4 and 5 go, ten 3.6 values, one 3.1 and one 4.1 remain, and
                // sqrt(0.5 / 11) = 0.2132. So 3.6 − 4 × 0.2132 = 2.747 keeps 3.1, while 3.6 + 2 ×
                // 0.2132 = 4.026 drops 4.1.
                Assert.Equal(new List<double> { 0, 1, 2, 3, 6, 7, 9, 10, 11, 12, 13 }, screen.GetPeakTimePlotDataAfterExcludeByBoundWidth());
                Assert.Equal(3.6, screen.TheBw08Mode);
                Assert.Equal(0.2132, screen.TheBw08Std, 4);
            }

            // 特征值的拷贝保留峰谱幅度和波宽
            using (StatisticsAndElimination2 screen = new StatisticsAndElimination2(Characteristics(times, null, bw04, bw08).GetCharacteristicValueParam(), input))
            {
                Assert.Equal(11, screen.GetPeakTimePlotDataAfterExcludeByBoundWidth().Count);
            }

            // 标准差限制在Bw08CVMax之内
            input.Bw08CVMax = 0.1;
            using (StatisticsAndElimination2 screen = new StatisticsAndElimination2(Characteristics(times, null, bw04, bw08), input))
            {
                // With the std capped at 0.1, the band is 3.2 to 3.8, so 3.1 at index 2 is dropped
                // as well.
                Assert.Equal(new List<double> { 0, 1, 3, 6, 7, 9, 10, 11, 12, 13 }, screen.GetPeakTimePlotDataAfterExcludeByBoundWidth());
                Assert.Equal(0.1, screen.TheBw08Std);
            }

            // 拷贝的参数保留修改过的界限
            using (StatisticsAndElimination2 screen = new StatisticsAndElimination2(Characteristics(times, null, bw04, bw08), new InputDataObject(input)))
            {
                screen.GetPeakTimePlotDataAfterExcludeByBoundWidth();
                Assert.Equal(0.1, screen.TheBw08Std);
            }

            // 0.4波宽都不在众数界限内：筛选失败，不留下0.8的标准差
            List<double> wide = bw08.Select(w => 50.0).ToList();
            using (StatisticsAndElimination2 screen = new StatisticsAndElimination2(Characteristics(times, null, wide, bw08), input))
            {
                Assert.Null(screen.GetPeakTimePlotDataAfterExcludeByBoundWidth());
                Assert.Equal(0, screen.TheBw04Std);
            }
        }

        [Fact]
        public void Lof_KeepsDenseClusters_RemovesIsolatedDroplets_AndKeepsTheOrder()
        {
            List<double> vic = new List<double> { 1000, 5000, 5000, 1100, 3000, 900, 5100, 1000 };
            List<double> fam = new List<double> { 1000, 1000, 900, 1100, 3000, 1000, 1100, 900 };

            // Index 4 (3000, 3000) is far from both the four-point cluster near (1000, 1000) and
            // the three-point cluster near (5000, 1000). It is the only removal, and the rest keep
            // their order.
            Assert.Equal(1, SecondaryToEliminate.LOFAlgorithm(ref vic, ref fam, 3000, 3000, 3));

            Assert.Equal(new List<double> { 1000, 5000, 5000, 1100, 900, 5100, 1000 }, vic);
            Assert.Equal(new List<double> { 1000, 1000, 900, 1100, 1000, 1100, 900 }, fam);

            AlgorithmInterface algorithm = new AlgorithmInterface();
            algorithm.vicPeakVaule = new List<double> { 1000, 3000 };
            algorithm.famPeakVaule = new List<double> { 1000, 3000 };
            // With two points and DropLimitNums 1, nothing is removed and peakDataLength stays 2.
            Assert.Equal(0, algorithm.LOFAlgorithm(3000, 3000, 1));
            Assert.Equal(2, algorithm.peakDataLength);
        }

        [Fact]
        public void Threshold_LiesBetweenTwoClusters_AndIsZeroWithoutData()
        {
            double threshold = Threshold.GetThreshold(new List<double> { 100, 110, 120, 130, 1000, 1010, 1020 });

            // Any value strictly between the 130 and 1000 clusters passes.
            Assert.InRange(threshold, 131, 999);
            Assert.Equal(0, Threshold.GetThreshold(new List<double>()));
        }

        [Fact]
        public void QuadrantDivide_CountsValuesOnAThresholdAsPositive_AndFailsWithoutData()
        {
            QuadrantDivide divide = new QuadrantDivide();
            // A first division with one point; the next call must count from zero again.
            divide.DivideFourQuadrantsData(10, 10, new List<double> { 10 }, new List<double> { 10 });

            // 再次划分时重新计数
            Assert.True(divide.DivideFourQuadrantsData(10, 10, new List<double> { 10, 10, 9, 9 }, new List<double> { 10, 9, 9, 10 }));

            // (FAM, VIC) pairs against 10, 10 map as (10, 10) → 0, (10, 9) → 1, (9, 9) → 2, (9,
            // 10) → 3. A value equal to the threshold counts as positive, and codes 0 to 3 mean
            // PP, PN, NN, NP.
            Assert.Equal(new List<int> { 0, 1, 2, 3 }, divide.quadrantList);
            QuadrandCount counts = divide.quadrandCounts;
            Assert.Equal(new[] { 1, 1, 1, 1 }, new[] { counts.PPnum, counts.PNnum, counts.NNnum, counts.NPnum });
            Assert.False(new QuadrantDivide().DivideFourQuadrantsData(10, 10, new List<double>(), new List<double>()));
        }
    }
}
