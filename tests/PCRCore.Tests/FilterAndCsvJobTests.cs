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
            string csv = Path.Combine(AppContext.BaseDirectory, "1.csv");
            File.Delete(csv);

            Assert.True(values.SaveCharacteristicValueToCSV());

            string[] rows = File.ReadAllLines(csv);
            Assert.Equal(new[] { "类型,峰值时刻,脉宽", "0,0.5,10", "1,1.5,12" }, rows);
        }

        [Fact]
        public void FiltersARawSeriesWithUnitGain()
        {
            List<ushort> raw = Enumerable.Range(0, 400).Select(i => (ushort)(i < 200 ? 1000 : (i * 37) % 500)).ToList();
            List<uint> rawUint = raw.Select(v => (uint)v).ToList();
            FIR_Filter filter = new FIR_Filter();

            List<double> black = new List<double>();
            Assert.True(filter.BlackFIR(raw, ref black, (ulong)raw.Count));
            List<double> whole = filter.CalcFIR(rawUint);
            List<double> threaded = new List<double>();
            Assert.True(filter.ThreadToCalcFIR(rawUint, ref threaded));

            Assert.Equal(1000, black[150], 1);
            Assert.Equal(whole, threaded);
            Assert.Equal(black.Skip((int)FIR_Filter.FIR_N), whole.Skip((int)FIR_Filter.FIR_N));
        }
    }
}
