/*
 * Stores the feature values of detected pulses as six parallel lists: pulse type, peak time, peak
 * amplitude, pulse width, 0.4 width and 0.8 width. Index n of every list describes the same pulse,
 * so every add path writes to all six lists to keep the indexes aligned. Rows go in through the
 * constructors or AddData and come out one at a time as a CharaValuePS through GetCharaData. The
 * screening classes read whole columns through the Get... accessors, choose indexes, and copy the
 * chosen rows into a fresh instance. ClearData, which the finalizer also calls, drops every list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

namespace PCRCore.DataAlgorithm.Param
{
    /// <summary>
    /// 特征值
    /// </summary>
    public class CharacteristicValueParam
    {
        /// <summary>
        /// 峰谱波形类型
        /// </summary>
        private List<int> pluseType;
        /// <summary>
        /// 峰谱时刻
        /// </summary>
        private List<double> peakTimePlot;
        /// <summary>
        /// 峰谱幅度
        /// </summary>
        private List<double> peakValue;
        /// <summary>
        /// 脉宽
        /// </summary>
        private List<double> pluseWidth;
        /// <summary>
        /// //0.4*Bw
        /// </summary>
        private List<double> bandWidth04;
        /// <summary>
        /// //0.8*Bw
        /// </summary>
        private List<double> bandWidth08;
        /// <summary>
        /// PT统计条数
        /// </summary>
        public int lengths
        {
            // Counts the peak-time list, and gives 0 instead of throwing once ClearData has set
            // the lists to null.
            get { return peakTimePlot != null ? peakTimePlot.Count : 0; }
        }

        /// <summary>
        /// 脉宽平均值
        /// </summary>
        public double pwAve
        {
            // Average over an empty pulse-width list throws InvalidOperationException, so at least
            // one row is needed here.
            get { return pluseWidth.Average(); }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public CharacteristicValueParam()
        {
            pluseType = new List<int>();
            peakTimePlot = new List<double>();
            peakValue = new List<double>();
            pluseWidth = new List<double>();
            bandWidth04 = new List<double>();
            bandWidth08 = new List<double>();
        }

        /// <summary>
        /// Copies the values one by one into new lists, so later changes to either instance do not
        /// reach the other.
        /// </summary>
        public CharacteristicValueParam(CharacteristicValueParam p)
        {
            pluseType = new List<int>();
            peakTimePlot = new List<double>();
            peakValue = new List<double>();
            pluseWidth = new List<double>();
            bandWidth04 = new List<double>();
            bandWidth08 = new List<double>();

            p.pluseType.ForEach(i => pluseType.Add(i));
            p.peakTimePlot.ForEach(i => peakTimePlot.Add(i));
            p.peakValue.ForEach(i => peakValue.Add(i));
            p.pluseWidth.ForEach(i => pluseWidth.Add(i));
            p.bandWidth04.ForEach(i => bandWidth04.Add(i));
            p.bandWidth08.ForEach(i => bandWidth08.Add(i));
        }

        /// <summary>
        /// Builds rows from type, peak time and width only; peak value and both widths get one 0
        /// per element of pt, so those columns take pt's length. If a list is null, the exception
        /// is printed to the console and the lists keep whatever was added before it.
        /// </summary>
        public CharacteristicValueParam(List<int> pt, List<double> ptp, List<double> pw)
        {
            pluseType = new List<int>();
            peakTimePlot = new List<double>();
            pluseWidth = new List<double>();
            bandWidth04 = new List<double>();
            bandWidth08 = new List<double>();
            peakValue = new List<double>();

            try
            {
                pt.ForEach(i => pluseType.Add(i));
                ptp.ForEach(i => peakTimePlot.Add(i));
                pw.ForEach(i => pluseWidth.Add(i));
                pt.ForEach(i => { peakValue.Add(0); bandWidth04.Add(0); bandWidth08.Add(0); });
            }
            catch (Exception er)
            {
                Console.WriteLine("loadWellData copy error" + er.ToString());
            }
        }

        /// <summary>
        /// Copies all six columns as given; their lengths are not compared, so rows only line up
        /// when the caller passes lists of equal size.
        /// </summary>
        public CharacteristicValueParam(List<int> pt, List<double> ptp, List<double> pv,List<double> pw, List<double> bw4, List<double> bw8)
        {
            pluseType = new List<int>();
            peakTimePlot = new List<double>();
            peakValue = new List<double>();
            pluseWidth = new List<double>();
            bandWidth04 = new List<double>();
            bandWidth08 = new List<double>();

            try
            {
                pt.ForEach(i => pluseType.Add(i));
                ptp.ForEach(i => peakTimePlot.Add(i));
                pv.ForEach(i => peakValue.Add(i));
                pw.ForEach(i => pluseWidth.Add(i));
                bw4.ForEach(i => bandWidth04.Add(i));
                bw8.ForEach(i => bandWidth08.Add(i));
            }
            catch (Exception er)
            {
                Console.WriteLine("loadWellData copy error" + er.ToString());
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        ~CharacteristicValueParam()
        {
            // The finalizer only drops the list references by calling ClearData.
            ClearData();
        }

        /// <summary>
        /// Three-value form: peak value and both widths are stored as 0, which keeps all six lists
        /// the same length.
        /// </summary>
        public void AddData(int pt, double ptp, double pw)
        {
            pluseType.Add(pt);
            peakTimePlot.Add(ptp);
            pluseWidth.Add(pw);
            peakValue.Add(0);
            bandWidth04.Add(0);
            bandWidth08.Add(0);
        }

        public void AddData(CharaValuePS cvps)
        {
            pluseType.Add(cvps.pluseType);
            peakTimePlot.Add(cvps.peakTimePlot);
            peakValue.Add(cvps.peakValue);
            pluseWidth.Add(cvps.pluseWidth);
            bandWidth04.Add( cvps.bandWidth04);
            bandWidth08.Add( cvps.bandWidth08);
        }

        /// <summary>
        /// 清空参数值
        /// </summary>
        public void ClearData()
        {
            // Sets the lists to null rather than emptying them, so afterwards lengths returns 0
            // while AddData, GetCharaData and pwAve throw.
            pluseType = null;
            peakTimePlot = null;
            pluseWidth = null;
            bandWidth04 = null;
            bandWidth08 = null;
            peakValue = null;
        }

        public CharacteristicValueParam GetCharacteristicValueParam()
        {
            // Goes through the six-list constructor, which adds each element into new lists, so
            // the result is an independent copy.
            return new CharacteristicValueParam(pluseType, peakTimePlot, peakValue, pluseWidth, bandWidth04, bandWidth08);
        }

        /// <summary>
        /// 获取特征值条数
        /// </summary>
        /// <returns></returns>
        public long GetCharaValueDataCounts()
        {
            // Counts pluseType, while lengths counts peakTimePlot; the two agree as long as the
            // six lists stay the same length.
            return pluseType.Count;
        }

        /// <summary>
        /// 置出参数值
        /// </summary>
        /// <param name="n"></param>
        /// <param name="charaValuePS"></param>
        /// <returns>若出错返回False</returns>
        public bool GetCharaData(int n, out CharaValuePS charaValuePS)
        {
            charaValuePS = new CharaValuePS();

            // Only the upper bound is checked: with 5 rows, n = 5 returns false and leaves
            // charaValuePS as a default struct.
            if (n >= GetCharaValueDataCounts())
                return false;
            else
            {
                charaValuePS.pluseType = pluseType[n];
                charaValuePS.peakTimePlot =  peakTimePlot[n];
                charaValuePS.peakValue = peakValue[n];
                charaValuePS.pluseWidth = pluseWidth[n];
                charaValuePS.bandWidth04 = bandWidth04[n];
                charaValuePS.bandWidth08 = bandWidth08[n];

                return true;
            }
        }

        public List<double> GetPeakTimePlot()
        {
            // Returns the internal list itself, so changes made by the caller alter this instance;
            // the other column getters below behave the same way.
            return peakTimePlot;
        }

        public List<double> GetPeakValue()
        {
            return peakValue;
        }

        public List<double> GetPluseWidth()
        {
            return pluseWidth;
        }

        public List<double> GetBoundWidth04()
        {
            return bandWidth04;
        }

        public List<double> GetBoundWidth08()
        {
            return bandWidth08;
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <returns></returns>
        public bool SaveCharacteristicValueToCSV()
        {
            try
            {
                // Writes to 1.csv in the application's base directory and deletes any existing
                // file there first.
                String fileName =
                    AppDomain.CurrentDomain.SetupInformation.ApplicationBase
                    + "1.csv";
                if (File.Exists(fileName))
                {
                    File.Delete(fileName);
                }
                String strLine = "";

                using StreamWriter sw = new StreamWriter(fileName, false, Encoding.Default);
                // Only type, peak time and pulse width are exported, as three comma-separated
                // columns written with the system default encoding.
                strLine = "类型,峰值时刻,脉宽";
                sw.WriteLine(strLine);

                for (int n = 0; n < GetCharaValueDataCounts(); n++)
                {
                    strLine = "" + pluseType[n] + "," + peakTimePlot[n] + "," + pluseWidth[n];
                    sw.WriteLine(strLine);
                }
                sw.Close();

                return true;
            }
            catch (Exception er)
            {
                // Any I/O error is printed to the console and reported as false instead of being
                // thrown.
                Console.WriteLine("SaveCharacteristicValueToCSV:" + er.Message);
                return false;
            }
        }
    }
}
