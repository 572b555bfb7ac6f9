/*
 * Writes one well's characteristic values to a CSV file named by the well number, with a header
 * row and then one row per entry read by index. Any exception is caught, printed to standard
 * output and reported as false.
 */
using System;
using System.IO;
using System.Text;
using PCRCore.DataAlgorithm.Param;

namespace PCRCore.Utils
{
    /// <summary>
    /// 特征值数据保存为CSV文件
    /// </summary>
    public static class SavaDataToCSV
    {
        #region Public Methods
        /// <summary>
        /// 将全部六项特征值保存到程序目录下以孔号命名的CSV文件
        /// </summary>
        /// <param name="cvp">特征值</param>
        /// <param name="holeIndex">孔号</param>
        /// <returns>文件不能写入时返回False</returns>
        public static bool SaveCharacteristicValueParamToCSV(CharacteristicValueParam cvp, int holeIndex)
        {
            try
            {
                // The path is the application base directory joined directly to the number, so
                // hole 3 becomes that directory followed by "3.csv".
                String fileName =
                    AppDomain.CurrentDomain.SetupInformation.ApplicationBase
                    + holeIndex + ".csv";
                // Passing false makes the writer overwrite any earlier file for the same hole,
                // using the platform's default encoding.
                using (StreamWriter sw = new StreamWriter(fileName, false, Encoding.Default))
                {
                    sw.WriteLine("类型,峰谱时刻,峰谱幅度,脉宽,0.4波宽,0.8波宽");
                    for (int n = 0; n < cvp.GetCharaValueDataCounts(); n++)
                    {
                        CharaValuePS ps;
                        cvp.GetCharaData(n, out ps);
                        // Fields are written in the header's column order and joined with commas,
                        // and each value is formatted with the current culture's default ToString.
                        sw.WriteLine("" + ps.pluseType + "," + ps.peakTimePlot + "," + ps.peakValue + ","
                            + ps.pluseWidth + "," + ps.bandWidth04 + "," + ps.bandWidth08);
                    }
                }
                return true;
            }
            catch (Exception er)
            {
                // If writing fails partway, the using block still closes the file, which keeps any
                // rows already written.
                Console.WriteLine("SaveCharacteristicValueParamToCSV:" + er.Message);
                return false;
            }
        }
        #endregion
    }
}
