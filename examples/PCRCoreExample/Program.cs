/*
 * Runs one raw TXT recording through the droplet analysis from the command line and prints the
 * counts and thresholds it finds. Default parameters come from a fresh InputDataObject, and the
 * same AlgorithmInterface instance is used for every step. Each call reads values that earlier
 * calls left on that instance, so the steps run in a fixed order: read the file, extract features,
 * filter, compute fluorescence, screen outliers, and divide into quadrants.
 */
using System;
using PCRCore.DataAlgorithm;
using PCRCore.DataAlgorithm.Param;

namespace PCRCoreExample
{
    /// <summary>
    /// 示例：扮演仪器分析程序，按其调用顺序分析一个原始TXT文件
    /// </summary>
    internal class Program
    {
        private static int Main(string[] args)
        {
            // Exactly one argument, the file path, is accepted, and any other count exits with
            // code 1.
            if (args.Length != 1)
            {
                Console.WriteLine("Usage: PCRCoreExample FILE.txt");
                return 1;
            }

            InputDataObject input = new InputDataObject();
            // The using block disposes the algorithm on the early return at the read failure as
            // well as on normal exit.
            using (AlgorithmInterface algorithm = new AlgorithmInterface())
            {
                algorithm.SetInitParam(input.gfsHZ, input.gK1, input.gK2);
                if (!algorithm.GetFamAndVicDataFromTxt(args[0]))
                {
                    Console.WriteLine("The file could not be read: " + args[0]);
                    return 1;
                }
                Console.WriteLine("FAM noise floor: " + algorithm.famGroundNoise);
                Console.WriteLine("VIC noise floor: " + algorithm.vicGroundNoise);

                // The starting level is both noise floors plus an increment, so a FAM floor of
                // 100, a VIC floor of 80 and an increment of 50 give 230.
                algorithm.GetCharacticVaule(algorithm.famGroundNoise + algorithm.vicGroundNoise + input.ThresholdIncrement, input);
                algorithm.GetDataAfterFiltrateAndElimination2(input);
                algorithm.GetFluorescenceValue();
                algorithm.LOFAlgorithm(input.Lx, input.Ly, input.DropLimitNums);
                algorithm.DivideFourQuadrantsData();
                // The thresholds and peak values from the earlier steps are passed in, and the
                // counts printed below are read back from this same gQuadrantDivide object.
                algorithm.gQuadrantDivide.DivideFourQuadrantsData(algorithm.famThreshold, algorithm.vicThreshold,
                    algorithm.famPeakVaule, algorithm.vicPeakVaule);

                Console.WriteLine("Droplets found: " + algorithm.gOutputData.BeforeEliminateDropNum);
                Console.WriteLine("Left after screening: " + algorithm.gOutputData.AfterPWEliminateDropNum);
                Console.WriteLine("Left after LOFAlgorithm: " + algorithm.peakDataLength);
                Console.WriteLine("FAM threshold: " + algorithm.famThreshold);
                Console.WriteLine("VIC threshold: " + algorithm.vicThreshold);
                QuadrandCount counts = algorithm.gQuadrantDivide.quadrandCounts;
                Console.WriteLine("FAM+ VIC+: " + counts.PPnum);
                Console.WriteLine("FAM+ VIC-: " + counts.PNnum);
                Console.WriteLine("FAM- VIC-: " + counts.NNnum);
                Console.WriteLine("FAM- VIC+: " + counts.NPnum);
            }
            return 0;
        }
    }
}
