/*
 * Drives AlgorithmInterface through the instrument's call order on synthetic raw TXT files. The
 * steps are: read both channels and their noise floors, find droplets by pulse width or band
 * width, screen them, measure FAM and VIC heights, remove sparse droplets with LOF, then set
 * thresholds and count quadrants. Each step works on what earlier calls left in the same instance,
 * so later tests rerun the first steps through Screened. MakeWell writes the shared well file with
 * RawTxt.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PCRCore.DataAlgorithm;
using PCRCore.DataAlgorithm.Param;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PCRCore.Tests
{
    /// <summary>
    /// 按仪器分析程序的调用顺序经AlgorithmInterface分析原始TXT
    /// </summary>
    public class AlgorithmJobTests
    {
        #region 测试数据
        /// <summary>
        /// 5帧：四类液滴（FAM、VIC各高或低）各8个，最后一个为孤立液滴
        /// </summary>
        private static readonly string WellTxt = MakeWell();

        private static string MakeWell()
        {
            double[] fam = new double[5 * RawTxt.FrameSamples];
            double[] vic = new double[fam.Length];
            // Each row is a FAM height and a VIC height. k % 4 cycles through the rows, so the 32
            // droplets give eight of each kind, forming four separate clusters.
            double[,] kinds = { { 5000, 5000 }, { 5000, 800 }, { 800, 800 }, { 800, 5000 } };
            for (int k = 0; k < 32; k++)
            {
                // Centres run 600, 1600, … 31600. Spacing them 1000 apart exceeds the ±240-sample
                // span of a pulse, so peaks never overlap and each reaches its full height.
                RawTxt.AddDroplet(fam, vic, 600 + 1000 * k, kinds[k % 4, 0], kinds[k % 4, 1]);
            }
            // Centre 32600 still lies in the fourth frame. Its 2900/2900 height sits between the
            // high and low clusters, far from all of them; this is the droplet LOF later removes.
            RawTxt.AddDroplet(fam, vic, 600 + 1000 * 32, 2900, 2900);
            return RawTxt.Write("well.txt", fam, vic);
        }

        /// <summary>
        /// 按调用方式完成读取、按波宽找液滴和筛选
        /// </summary>
        private static AlgorithmInterface Screened(InputDataObject input)
        {
            AlgorithmInterface algorithm = new AlgorithmInterface();
            algorithm.SetInitParam(input.gfsHZ, input.gK1, input.gK2);
            Assert.True(algorithm.GetFamAndVicDataFromTxt(WellTxt));
            // The threshold adds the noise floors that GetFamAndVicDataFromTxt has just set, so
            // the read must come first.
            Assert.True(algorithm.GetCharacticVaule(algorithm.famGroundNoise + algorithm.vicGroundNoise + input.ThresholdIncrement, input));
            Assert.True(algorithm.GetDataAfterFiltrateAndElimination2(input));
            return algorithm;
        }
        #endregion

        [Fact]
        public void ReadsTxtWithEachChannelsNoiseFloor()
        {
            // 50帧：噪声底为第400000到2399999个样本（从0数起）之和除以2000000，之前的样本不计
            double[] fam = new double[50 * RawTxt.FrameSamples];
            double[] vic = new double[fam.Length];
            for (int i = 0; i < fam.Length; i++)
            {
                fam[i] = i < 400000 ? 5000 : 1000;
                vic[i] = i < 400000 ? 5000 : 500;
            }
            string path = RawTxt.Write("noise.txt", fam, vic);

            AlgorithmInterface algorithm = new AlgorithmInterface();
            algorithm.SetInitParam(4000000, 0, 0);
            Assert.True(algorithm.GetFamAndVicDataFromTxt(path));
            // Only 409600 samples exist, so the window starting at 400000 holds 9600 samples of
            // 1000: 9600 × 1000 / 2000000 = 4.8 for FAM and 2.4 for VIC.
            Assert.Equal(9600 * 1000 / 2000000.0, algorithm.famGroundNoise, 9);
            Assert.Equal(9600 * 500 / 2000000.0, algorithm.vicGroundNoise, 9);
            Assert.Equal(algorithm.famGroundNoise, algorithm.gOutputData.FamNoise);
            File.Delete(path);
        }

        [Fact]
        public void FindsDropletsByPulseWidthThenScreensThem()
        {
            // 每帧一秒（fs = 8192），液滴连续分布4秒，第5秒只有一个孤立液滴
            double[] fam = new double[6 * RawTxt.FrameSamples];
            double[] vic = new double[fam.Length];
            for (int k = 0; k < 32; k++)
            {
                RawTxt.AddDroplet(fam, vic, 600 + 1000 * k, 3000, 3000);
            }
            // 5 × 8192 + 4000 = 44960, about 5.49 s at 8192 Hz. The other droplets all end before
            // 3.9 s.
            RawTxt.AddDroplet(fam, vic, 5 * RawTxt.FrameSamples + 4000, 3000, 3000);
            string path = RawTxt.Write("pulse.txt", fam, vic);

            AlgorithmInterface algorithm = new AlgorithmInterface();
            algorithm.SetInitParam(8192, 0, 0);
            Assert.True(algorithm.GetFamAndVicDataFromTxt(path));
            Assert.True(algorithm.GetCharacticVaule(1400, 8192, 400, 1400));
            Assert.Equal(33, algorithm.gOutputData.BeforeEliminateDropNum);
            Assert.True(algorithm.GetDataAfterFiltrateAndElimination(1, 0, 6, 0, 5000, 12, 0.9));

            // Time screening may drop some continuous droplets, so only a range is checked.
            // Pulse-width screening is then expected to drop none of those kept.
            Assert.InRange(algorithm.gOutputData.AfterTimeEliminateDropNum, 16, 32);
            Assert.Equal(algorithm.gOutputData.AfterTimeEliminateDropNum, algorithm.gOutputData.AfterPWEliminateDropNum);
            // The lone droplet near 5.49 s must be gone. The mode check that follows expects about
            // 80 / 0.08192 ≈ 977.
            Assert.DoesNotContain(algorithm.gPeakTimesList, t => t >= 5);
            // 脉宽约为两个sigma（80个样本），单位为样本数 / (fs / 100000)
            Assert.InRange(algorithm.gOutputData.ThePWMode, 900, 1100);

            // 众数界限内没有脉宽，或液滴晚于统计结束时刻：筛选失败而不抛出异常
            Assert.False(algorithm.GetDataAfterFiltrateAndElimination(1, 0, 6, 1, 2, 12, 0.9));
            // Compared with the passing call, the previous call changes only the fourth and fifth
            // arguments (0, 5000 to 1, 2), and this call only the third (6 to 1). Both must return
            // false.
            Assert.False(algorithm.GetDataAfterFiltrateAndElimination(1, 0, 1, 0, 5000, 12, 0.9));
            File.Delete(path);
        }

        [Fact]
        public void FindsDropletsByBandWidthAndSavesTheWellsCsv()
        {
            InputDataObject input = new InputDataObject();
            AlgorithmInterface algorithm = new AlgorithmInterface();
            // Set before the characteristic step, which writes its CSV under this number as 7.csv.
            algorithm.gOutputData.HoleIndex = 7;
            algorithm.SetInitParam(input.gfsHZ, input.gK1, input.gK2);
            algorithm.GetFamAndVicDataFromTxt(WellTxt);
            string csv = Path.Combine(AppContext.BaseDirectory, "7.csv");
            // Deletes a file left from an earlier run, so the row count below reflects only this
            // call.
            File.Delete(csv);

            Assert.True(algorithm.GetCharacticVaule(algorithm.famGroundNoise + algorithm.vicGroundNoise + input.ThresholdIncrement, input));

            Assert.Equal(33, algorithm.gOutputData.BeforeEliminateDropNum);
            string[] rows = File.ReadAllLines(csv);
            // One header row plus one row for each of the 33 droplets, each row with six
            // comma-separated fields.
            Assert.Equal(34, rows.Length);
            Assert.Equal(6, rows[1].Split(',').Length);

            // 两种SetParam的交点电平相同，得到同样的0.4、0.8波宽
            DecomposeTXT decompose = new DecomposeTXT();
            decompose.GetFamAndVicDataFromTxt(WellTxt);
            using (WaveFeatureExtraction byInput = new WaveFeatureExtraction())
            using (WaveFeatureExtraction byValues = new WaveFeatureExtraction())
            {
                byInput.SetParam(1400, input);
                byValues.SetParam(1400, input.gfsHZ, input.gTransfinitePoints, input.ThresholdIncrement);
                Assert.True(byInput.GetCharacteristicValue2(decompose.famDataList, decompose.vicDataList, decompose.DataLength));
                Assert.True(byValues.GetCharacteristicValue2(decompose.famDataList, decompose.vicDataList, decompose.DataLength));
                Assert.Equal(byInput.characteristicValueParam.GetBoundWidth04(), byValues.characteristicValueParam.GetBoundWidth04());
                Assert.Equal(byInput.characteristicValueParam.GetBoundWidth08(), byValues.characteristicValueParam.GetBoundWidth08());

                // 信号一开始就超过阈值（饱和）：仍找到其后的液滴
                List<ushort> saturated = decompose.famDataList.Select((v, i) => i < 300 ? ushort.MaxValue : v).ToList();
                Assert.True(byInput.GetCharacteristicValue2(saturated, decompose.vicDataList, decompose.DataLength));
                Assert.Equal(34, byInput.characteristicValueParam.GetCharaValueDataCounts());
            }
        }

        [Fact]
        public void ScreensDropletsByBandWidth()
        {
            AlgorithmInterface algorithm = Screened(new InputDataObject());

            Assert.Equal(33, algorithm.gOutputData.AfterPWEliminateDropNum);
            // Distinct peak times equal the kept count, so no droplet is reported twice.
            Assert.Equal(33, algorithm.gPeakTimesList.Distinct().Count());
        }

        [Fact]
        public void MeasuresFamAndVicOfEachDroplet()
        {
            AlgorithmInterface algorithm = Screened(new InputDataObject());

            Assert.True(algorithm.GetFluorescenceValue());

            Assert.Equal(33, algorithm.peakDataLength);
            // Kinds 0 and 1 have FAM 5000 and kinds 1 and 2 have VIC 800, eight droplets each,
            // hence 16 values in each range.
            Assert.Equal(16, algorithm.famPeakVaule.Count(v => v > 4500 && v < 5100));
            Assert.Equal(16, algorithm.vicPeakVaule.Count(v => v > 700 && v < 850));
        }

        [Fact]
        public void RemovesTheSparseDroplet()
        {
            InputDataObject input = new InputDataObject();
            AlgorithmInterface algorithm = Screened(input);
            algorithm.GetFluorescenceValue();

            // Exactly one droplet, the 2900/2900 one, is removed, leaving 32 with no FAM value
            // between 2000 and 4000.
            Assert.Equal(1, algorithm.LOFAlgorithm(input.Lx, input.Ly, input.DropLimitNums));

            Assert.Equal(32, algorithm.peakDataLength);
            Assert.DoesNotContain(algorithm.famPeakVaule, v => v > 2000 && v < 4000);
        }

        [Fact]
        public void SetsThresholdsAndCountsQuadrants()
        {
            InputDataObject input = new InputDataObject();
            AlgorithmInterface algorithm = Screened(input);
            algorithm.GetFluorescenceValue();
            algorithm.LOFAlgorithm(input.Lx, input.Ly, input.DropLimitNums);

            Assert.True(algorithm.DivideFourQuadrantsData());
            Assert.InRange(algorithm.famThreshold, 1000, 4500);
            Assert.InRange(algorithm.vicThreshold, 1000, 4500);

            Assert.True(algorithm.gQuadrantDivide.DivideFourQuadrantsData(algorithm.famThreshold, algorithm.vicThreshold,
                algorithm.famPeakVaule, algorithm.vicPeakVaule));
            QuadrandCount counts = algorithm.gQuadrantDivide.quadrandCounts;
            // Counts are read in PP, PN, NN, NP order; each of the four kinds gives eight.
            Assert.Equal(new[] { 8, 8, 8, 8 }, new[] { counts.PPnum, counts.PNnum, counts.NNnum, counts.NPnum });
        }
    }
}
