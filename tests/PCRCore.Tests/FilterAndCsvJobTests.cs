/*
 * Checks that characteristic values are saved as a CSV with a header of type, peak time and pulse
 * width, then one row per droplet. A write that fails partway must keep the rows already written.
 * The Blackman FIR filter must give identical output through every entry point.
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
    /// 特征值保存为CSV，原始序列的Blackman FIR滤波
    /// </summary>
    public class FilterAndCsvJobTests
    {
        [Fact]
        public void SavesCharacteristicValuesToCsv()
        {
            CharacteristicValueParam values = new CharacteristicValueParam();
            values.AddData(new CharaValuePS { pluseType = 0, peakTimePlot = 0.5, pluseWidth = 10 });
            values.AddData(new CharaValuePS { pluseType = 1, peakTimePlot = 1.5, pluseWidth = 12 });
            // The test expects 1.csv in the output directory, so a stale copy is removed first.
            string csv = Path.Combine(AppContext.BaseDirectory, "1.csv");
            File.Delete(csv);

            Assert.True(values.SaveCharacteristicValueToCSV());

            string[] rows = File.ReadAllLines(csv);
            Assert.Equal(new[] { "类型,峰值时刻,脉宽", "0,0.5,10", "1,1.5,12" }, rows);

            // 写入出错时仍关闭文件，已写的行不丢失
            CharacteristicValueParam uneven = new CharacteristicValueParam(new List<int> { 0, 1 }, new List<double> { 0.5 }, new List<double> { 10 });
            Assert.False(uneven.SaveCharacteristicValueToCSV());
            Assert.Equal(new[] { "类型,峰值时刻,脉宽", "0,0.5,10" }, File.ReadAllLines(csv));
        }

        [Fact]
        public void FiltersARawSeriesWithUnitGain()
        {
            // Samples 0 to 199 are a flat 1000; the rest vary as (i × 37) % 500.
            List<ushort> raw = Enumerable.Range(0, 400).Select(i => (ushort)(i < 200 ? 1000 : (i * 37) % 500)).ToList();
            List<uint> rawUint = raw.Select(v => (uint)v).ToList();
            FIR_Filter filter = new FIR_Filter();

            List<double> black = new List<double>();
            Assert.True(filter.BlackFIR(raw, ref black, (ulong)raw.Count));
            List<double> whole = filter.CalcFIR(rawUint);
            List<double> threaded = new List<double>();
            Assert.True(filter.ThreadToCalcFIR(rawUint, ref threaded));

            // Index 150 lies well inside the flat run, so unit gain must give 1000 to one decimal.
            Assert.Equal(1000, black[150], 1);
            Assert.Equal(whole, threaded);
            // 序列开头也计入第一个样本
            Assert.Equal(black, whole);
            Assert.Equal(whole, filter.CalcFIR(raw, raw.Select(v => (ushort)0).ToList(), 0, raw.Count));
            Assert.Equal(black[10], filter.CalcFIRForIndex(raw, 10));
        }
    }
}
