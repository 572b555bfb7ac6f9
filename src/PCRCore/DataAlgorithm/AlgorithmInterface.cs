/*
 * Runs a two-channel (fam/vic) pulse pipeline in stages that share state on this object.
 * gDecomposeTXT loads the raw samples. WaveFeatureExtraction turns them into characteristic values
 * kept in gCharacteristicValueParam. A StatisticsAndElimination object screens those values into
 * gPeakTimesList. GetFluorescenceValue reads compensated fam/vic values at those times into
 * famPeakVaule/vicPeakVaule, which LOFAlgorithm prunes and DivideFourQuadrantsData uses for
 * thresholds. The calls must follow that order (SetInitParam, load, extract, screen, fluorescence,
 * then LOF or thresholds), and outputData collects counts and statistics from every stage.
 */
using System;
using System.Collections.Generic;
using PCRCore.DataFilter;
using PCRCore.Utils;

namespace PCRCore.DataAlgorithm
{
    public class AlgorithmInterface : IDisposable
    {
        #region Private Value Members Definition
        /// <summary>
        /// Set by Dispose(bool) so that it runs only once.
        /// </summary>
        private bool disposedValue;

        private DecomposeTXT gDecomposeTXT;
        private Param.CharacteristicValueParam gCharacteristicValueParam;
        /// <summary>
        /// Peak times that survive screening, reordered by MathMethods.RandSort;
        /// GetFluorescenceValue reads values at these times.
        /// </summary>
        public List<double> gPeakTimesList;
        private double gThresholdValue;
        private double gK1;
        private double gK2;
        private double gfsHZ;
        private int gTransfinitePoints;
        public QuadrantDivide gQuadrantDivide;
        /// <summary>
        /// Index-aligned with vicPeakVaule: entry i of each list comes from the same peak time, and
        /// LOFAlgorithm keeps the pair together.
        /// </summary>
        public List<double> famPeakVaule;
        public List<double> vicPeakVaule;
        public double famThreshold;
        public double vicThreshold;
        public double famGroundNoise;
        public double vicGroundNoise;
        private Param.OutputDataObject outputData;

        /// <summary>
        /// Counts only the fam list, relying on both lists having the same length; LOFAlgorithm
        /// uses it to skip an empty run.
        /// </summary>
        public int peakDataLength
        {
            get { return famPeakVaule != null ? famPeakVaule.Count : 0; }

        }
        public int characteristicValueLength
        {
            get { return gCharacteristicValueParam != null ? gCharacteristicValueParam.lengths : 0; }
        }
        public Param.OutputDataObject gOutputData { get { return outputData; } }
        #endregion

        #region Construct Fuction
        public AlgorithmInterface()
        {
            gDecomposeTXT = new DecomposeTXT();
            gCharacteristicValueParam = new Param.CharacteristicValueParam();
            gPeakTimesList = new List<double>();
            gQuadrantDivide = new QuadrantDivide();
            outputData = new Param.OutputDataObject();
            famPeakVaule = new List<double>();
            vicPeakVaule = new List<double>();
        }
        ~AlgorithmInterface()
        {

        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Must run before GetFamAndVicDataFromTxt because DecomposeTXT receives the sample rate
        /// and both coefficients here.
        /// </summary>
        public void SetInitParam(double fsHZ, double k1_Core0, double k2_Core1)
        {
            gfsHZ = fsHZ;
            gK1 = k1_Core0;
            gK2 = k2_Core1;
            gDecomposeTXT.InitParamData(gfsHZ, gK1, gK2);
        }

        /// <summary>
        /// On failure the noise fields and outputData keep whatever an earlier successful load
        /// stored.
        /// </summary>
        public bool GetFamAndVicDataFromTxt(string fileName)
        {
            if (gDecomposeTXT.GetFamAndVicDataFromTxt(fileName))
            {
                famGroundNoise = gDecomposeTXT.GetFamNoiseValue();
                vicGroundNoise = gDecomposeTXT.GetVicNoiseValue();
                outputData.FamNoise = famGroundNoise;
                outputData.VicNoise = vicGroundNoise;
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// Returns true whenever extraction itself succeeds, even if it finds zero pulses; in that
        /// case gCharacteristicValueParam is replaced with an empty set so screening sees nothing.
        /// BeforeEliminateDropNum and ThePWAve change only when pulses were found.
        /// </summary>
        public bool GetCharacticVaule(double threshold, double fs, int points, double thresholdIncrement)
        {
            bool m_return = false;
            using (WaveFeatureExtraction waveFeatureClass = new WaveFeatureExtraction())
            {
                waveFeatureClass.SetParam(threshold, fs, points, thresholdIncrement);
                if (waveFeatureClass.GetCharacteristicValue(gDecomposeTXT.famDataList, gDecomposeTXT.vicDataList, gDecomposeTXT.DataLength))
                {
                    if (waveFeatureClass.characteristicValueParam.GetCharaValueDataCounts() > 0)
                    {
                        outputData.BeforeEliminateDropNum = waveFeatureClass.characteristicValueParam.GetCharaValueDataCounts();
                        //获取脉冲波形数据
                        gCharacteristicValueParam = new Param.CharacteristicValueParam(waveFeatureClass.characteristicValueParam);
                        // Taken from the extractor before the using block disposes it, since only
                        // the copied gCharacteristicValueParam outlives that block.
                        outputData.ThePWAve = waveFeatureClass.characteristicValueParam.pwAve;
                    }
                    else
                        gCharacteristicValueParam = new Param.CharacteristicValueParam();
                    m_return = true;
                }

            }
            GC.Collect();
            return m_return;
        }

        /// <summary>
        /// Uses the second detector (width measured at two fractional peak levels), with every
        /// setting taken from inputData.
        /// </summary>
        public bool GetCharacticVaule(double threshold, Param.InputDataObject inputData)
        {
            bool m_return = false;
            using (WaveFeatureExtraction waveFeatureClass = new WaveFeatureExtraction())
            {
                waveFeatureClass.SetParam(threshold, inputData);
                if (waveFeatureClass.GetCharacteristicValue2(gDecomposeTXT.famDataList, gDecomposeTXT.vicDataList, gDecomposeTXT.DataLength))
                {
                    if (waveFeatureClass.characteristicValueParam.GetCharaValueDataCounts() > 0)
                    {
                        outputData.BeforeEliminateDropNum = waveFeatureClass.characteristicValueParam.GetCharaValueDataCounts();
                        //获取脉冲波形数据
                        gCharacteristicValueParam = new Param.CharacteristicValueParam(waveFeatureClass.characteristicValueParam);
                        outputData.ThePWAve = waveFeatureClass.characteristicValueParam.pwAve;
                    }
                    else
                        gCharacteristicValueParam = new Param.CharacteristicValueParam();
                    m_return = true;
                }
            }
            GC.Collect();
            // Runs even when extraction fails, and then writes whatever gCharacteristicValueParam
            // held from an earlier call, tagged with outputData.HoleIndex.
            SavaDataToCSV.SaveCharacteristicValueParamToCSV(gCharacteristicValueParam, gOutputData.HoleIndex);
            return m_return;
        }

        /// <summary>
        /// The upper length bound handed to screening is widened by two intervals: maxL = 100,
        /// interval = 5 gives 110. The time-continuity screening runs before the pulse-width
        /// exclusion, and its surviving count is recorded first. A null result from the width
        /// exclusion becomes an empty list. The method returns true only when at least one peak
        /// time survives.
        /// </summary>
        public bool GetDataAfterFiltrateAndElimination(double interval,double minL,double maxL,double PwModeDownLimit,double PwModeUpLimit,double PwStepNum,double SurplusRatio)
        {
            bool m_return = false;
            using (Param.StatisticsAndElimination statisticsAndElimination = new Param.StatisticsAndElimination(gCharacteristicValueParam,interval,minL,maxL+2*interval))
            {
                statisticsAndElimination.PwModeDownLimit = PwModeDownLimit;
                statisticsAndElimination.PwModeUpLimit = PwModeUpLimit;
                statisticsAndElimination.PwStepNum = PwStepNum;
                statisticsAndElimination.SurplusRatio = SurplusRatio;
                statisticsAndElimination.GetDataScreeningIndexForContinuityOfTime();
                outputData.AfterTimeEliminateDropNum = statisticsAndElimination.desCharcDataLenth;
                gPeakTimesList = new List<double>(statisticsAndElimination.GetPeakTimePlotDataAfterExcludeByPluseWidth() ?? new List<double>());
                outputData.AfterPWEliminateDropNum = gPeakTimesList.Count;
                outputData.ThePWMode = statisticsAndElimination.PwMode;
                outputData.ThePWDownIncrement = statisticsAndElimination.ThePWDownIncrement;
                outputData.ThePWUpIncrement = statisticsAndElimination.ThePWUpIncrement;
                outputData.TheDownEliminateNum = statisticsAndElimination.TheDownEliminateNum;
                outputData.TheUpEliminateNum = statisticsAndElimination.TheUpEliminateNum;
                // Passes the surviving times to MathMethods.RandSort by reference before
                // GetFluorescenceValue reads values in the resulting order.
                if (gPeakTimesList != null && gPeakTimesList.Count > 0)
                {
                    MathMethods.RandSort(ref gPeakTimesList);
                    m_return = true;
                }
            }

            return m_return;
        }

        /// <summary>
        /// Builds the reported acceptance band from the 0.4-level width statistics as mode minus
        /// std times Bw04CVDownL and mode plus std times Bw04CVUpL. For example, mode 20, std 2,
        /// factors 1.5 and 2 give 17 and 24.
        /// </summary>
        public bool GetDataAfterFiltrateAndElimination2(Param.InputDataObject inputData)
        {
            bool m_return = false;
            using (Param.StatisticsAndElimination2 statisticsAndElimination = new Param.StatisticsAndElimination2(gCharacteristicValueParam,inputData))
            {
                gPeakTimesList = new List<double>(statisticsAndElimination.GetPeakTimePlotDataAfterExcludeByBoundWidth() ?? new List<double>());
                outputData.AfterPWEliminateDropNum = gPeakTimesList.Count;
                outputData.ThePWDownIncrement = statisticsAndElimination.TheBw04Mode - statisticsAndElimination.TheBw04Std * inputData.Bw04CVDownL;
                outputData.ThePWUpIncrement = statisticsAndElimination.TheBw04Mode + statisticsAndElimination.TheBw04Std * inputData.Bw04CVUpL;
                outputData.TheBw08Mode = statisticsAndElimination.TheBw08Mode;
                outputData.TheBw08Std = statisticsAndElimination.TheBw08Std;
                outputData.TheBw04Mode = statisticsAndElimination.TheBw04Mode;
                outputData.TheBw04Std = statisticsAndElimination.TheBw04Std;
                if (gPeakTimesList != null && gPeakTimesList.Count > 0)
                {
                    MathMethods.RandSort(ref gPeakTimesList);
                    m_return = true;
                }
            }

            return m_return;
        }

        /// <summary>
        /// Fills both peak lists by reference from gPeakTimesList, then disposes gDecomposeTXT
        /// whatever the outcome; nothing in this class creates a new one, so this is the last step
        /// here that uses the loaded data.
        /// </summary>
        public bool GetFluorescenceValue()
        {
            bool m_return = false;
            if (gDecomposeTXT.GetFamAndVicValueAfterCompensation(gPeakTimesList, ref famPeakVaule, ref vicPeakVaule))
            {
                m_return = true;
            }
            gDecomposeTXT.Dispose();
            return m_return;
        }

        /// <summary>
        /// Returns the number of removed points and passes vic as the first (sorted) axis and fam
        /// as the second. When n is 1 or less, or no peaks exist, it returns 0 without touching the
        /// lists.
        /// </summary>
        public int LOFAlgorithm(double lx, double ly, int n)
        {
            if(n<=1)
                return 0;
            if (peakDataLength <= 0)
                return 0;
            return SecondaryToEliminate.LOFAlgorithm(ref vicPeakVaule, ref famPeakVaule, lx, ly, n);
        }

        /// <summary>
        /// Empties the three result lists in place so the same object can be run again.
        /// </summary>
        public void ReFreshPeakValue()
        {
            famPeakVaule.Clear();
            vicPeakVaule.Clear();
            gPeakTimesList.Clear();
        }

        /// <summary>
        /// Computes one threshold per channel with Threshold.GetThreshold and always returns true;
        /// gQuadrantDivide is not called here.
        /// </summary>
        public bool DivideFourQuadrantsData()
        {
            famThreshold = Threshold.GetThreshold(famPeakVaule);
            vicThreshold = Threshold.GetThreshold(vicPeakVaule);
            return true;
        }
        #endregion



        #region IDisposable Support
        #region Protected Methods
        /// <summary>
        /// Only sets the flag; no resources are released.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                disposedValue = true;
            }
        }
        #endregion

        #region Public Methods
        // 添加此代码以正确实现可处置模式。
        public void Dispose()
        {
            // 请勿更改此代码。将清理代码放入以上 Dispose(bool disposing) 中。
            Dispose(true);
            // The finalizer body is empty, so suppressing it only skips the finalization queue.
            GC.SuppressFinalize(this);
        }
        #endregion

        #endregion
    }
}
