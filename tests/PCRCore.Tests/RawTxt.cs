/*
 * Writes test files in the instrument's raw TXT layout and shapes the droplets in them. AddDroplet
 * adds a Gaussian pulse to both arrays. Write then walks every row of every frame, emitting the
 * next rounded VIC or FAM sample where the layout places one, and the filler elsewhere.
 */
using System;
using System.IO;

namespace PCRCore.Tests
{
    /// <summary>
    /// 按仪器原始TXT格式写测试文件：每帧25088行，帧内第4到24579行按3072行分块，
    /// 块内第4到1027行为VIC、第1028到2051行为FAM，其余行不用
    /// </summary>
    internal static class RawTxt
    {
        public const int FrameSamples = 8192;

        /// <summary>
        /// 在两个通道上叠加一个高斯形液滴
        /// </summary>
        public static void AddDroplet(double[] fam, double[] vic, int center, double famHeight, double vicHeight, double sigma = 40)
        {
            // With sigma 40, the pulse spans the centre ± 240 samples, so the centre must lie at
            // least that far inside the arrays.
            for (int t = (int)(-6 * sigma); t <= 6 * sigma; t++)
            {
                double g = Math.Exp(-t * t / (2 * sigma * sigma));
                fam[center + t] += famHeight * g;
                vic[center + t] += vicHeight * g;
            }
        }

        /// <summary>
        /// 写出整帧数据（样本数为FrameSamples的整数倍），返回文件路径
        /// </summary>
        public static string Write(string name, double[] fam, double[] vic, string filler = "0")
        {
            string path = Path.Combine(AppContext.BaseDirectory, name);
            int famIndex = 0;
            int vicIndex = 0;
            using (StreamWriter sw = new StreamWriter(path))
            {
                // Rows count from 1. Eight 3072-row blocks each yield 1024 VIC and 1024 FAM rows,
                // so 8 × 1024 = 8192 = FrameSamples per frame. Frame rows from 24576 on are
                // filler.
                for (long row = 1; row <= (long)fam.Length / FrameSamples * 25088; row++)
                {
                    long inFrame = row % 25088;
                    long inBlock = inFrame % 3072;
                    if (inFrame > 3 && inFrame < 24580 && inBlock >= 4 && inBlock <= 1027)
                        sw.WriteLine((int)Math.Round(vic[vicIndex++]));
                    else if (inFrame > 3 && inFrame < 24580 && inBlock >= 1028 && inBlock <= 2051)
                        sw.WriteLine((int)Math.Round(fam[famIndex++]));
                    else
                        sw.WriteLine(filler);
                }
            }
            return path;
        }
    }
}
