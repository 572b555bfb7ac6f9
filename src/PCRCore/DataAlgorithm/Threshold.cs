/*
 * Computes an iterative two-class threshold. Starting at the midpoint of the data's range, each
 * round takes the mean of the values above the threshold and the mean of the positive values at or
 * below it, and moves the threshold to their average. This repeats until the relative change is at
 * most 0.0001 or 500 rounds have run, and the result is rounded down.
 */
using System;
using System.Collections.Generic;
using PCRCore.Utils;

namespace PCRCore.DataAlgorithm
{
    /// <summary>
    /// 动态阈值计算
    /// </summary>
    public class Threshold
    {
        /// <summary>
        /// 阈值大小
        /// </summary>
        private double thresholdValue;
        /// <summary>
        /// 计算阈值
        /// </summary>
        /// <returns></returns>
        public static double GetThreshold(List<double> srcData)
        {
            // An empty list returns 0, and a null list throws from the List copy constructor
            // before any error logging.
            return GetIterativeThresholdAlgorithm(srcData);
        }


        private static double GetIterativeThresholdAlgorithm(List<double> srcData)
        {
            // Works on a copy, so sorting leaves the caller's list in its original order.
            List<double> toSolveData = new List<double>(srcData);
            //先进行排序
            if (srcData.Count < 1) return 0;
            // Sorting is used only to read the minimum and maximum for the starting threshold.
            toSolveData.Sort();
            int N = toSolveData.Count;

            double xMax = toSolveData[N - 1];
            double xMin = toSolveData[0];
            //阈值计算
            double solveValue = (xMax + xMin) / 2;
            // Upper bound on rounds. When it runs out, the last computed value is used without
            // converging.
            int loopcount = 500;//迭代次数
            try
            {

                while (loopcount > 0)
                {
                    double F1 = 0;
                    double F2 = 0;
                    int L1 = 0;
                    int L2 = 0;
                    // Example: {1, 2, 10, 11} starts at 6. The upper mean is 10.5 and the lower
                    // mean is 1.5, giving 6 again, so the loop stops and the method returns 6.
                    for (int tmpIndex = 0; tmpIndex < N; tmpIndex++)
                    {
                        // Values above the threshold always count. At or below it, zero and
                        // negative values are ignored, so they never pull the lower mean down.
                        if (toSolveData[tmpIndex] > solveValue)
                        {
                            ++L1;
                            F1 += toSolveData[tmpIndex];
                        }
                        else if (toSolveData[tmpIndex] > 0 && toSolveData[tmpIndex] <= solveValue)
                        {
                            ++L2;
                            F2 += toSolveData[tmpIndex];
                        }
                    }

                    // An empty class contributes a mean of 0, which pulls the next threshold
                    // toward half the other class's mean.
                    double F_1 = L1 == 0 ? 0.0 : F1 / L1;
                    double F_2 = L2 == 0 ? 0.0 : F2 / L2;
                    double tempVaule = (F_1 + F_2) / 2;
                    // This is a relative test. If the new threshold is exactly 0 the ratio is not
                    // finite, the test fails, and the loop keeps counting down.
                    if (Math.Abs((tempVaule - solveValue) / tempVaule) <= 0.0001)
                    {
                        solveValue = tempVaule;
                        break;
                    }
                    else
                    {
                        solveValue = tempVaule;
                        loopcount--;
                    }

                }
            }
            catch (Exception ex)
            {
                LogOutPut.OutErrLogWithMessage(ex);
                solveValue = 0;
            }
            // Rounds down, so 6.9 becomes 6. A caught error gives 0.
            return Math.Floor(solveValue);
        }
    }
}
