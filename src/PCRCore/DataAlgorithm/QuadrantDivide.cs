/*
 * Classifies each fam/vic value pair into one of four quadrants by comparing every value with its
 * own channel's threshold, and keeps a code per point plus a running count per quadrant.
 */
using PCRCore.GraphicsProcessing;
using PCRCore.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PCRCore.DataAlgorithm
{
    public class QuadrantDivide : IDisposable
    {
        #region Private Field Value Type
        private bool disposedValue;

        /// <summary>
        /// Holds one QuadrantNumsEnum code per point, in the same order as the input lists.
        /// </summary>
        public List<int> quadrantList;
        public QuadrandCount quadrandCounts;
        #endregion


        #region Construct Fuction

        public QuadrantDivide()
        {
            quadrantList = new List<int>();
            quadrandCounts = new QuadrandCount();
        }
        ~QuadrantDivide()
        {

        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Replaces both results on every call, so the counts reflect this call only. Only the
        /// shorter list's length is used, and if either list is empty it returns false with empty
        /// results. A value equal to its threshold counts as positive: fam 5 and vic 3 against
        /// thresholds 4 and 4 gives PosNeg.
        /// </summary>
        public bool DivideFourQuadrantsData(double famThreshold,double vicThreshold,List<double> famVaule,List<double> vicVaule)
        {
            quadrantList = new List<int>();
            quadrandCounts = new QuadrandCount();
            int count = Math.Min(famVaule.Count, vicVaule.Count);
            if (count <= 0)
                return false;
            for (int i = 0; i < count; i++)
            {
                if (famVaule[i] >= famThreshold && vicVaule[i] >= vicThreshold)
                {
                    quadrantList.Add((int)QuadrantNumsEnum.PosPos);
                    quadrandCounts.PPnum++;
                }
                else if (famVaule[i] >= famThreshold && vicVaule[i] < vicThreshold)
                {
                    quadrantList.Add((int)QuadrantNumsEnum.PosNeg);
                    quadrandCounts.PNnum++;
                }
                else if (famVaule[i] < famThreshold && vicVaule[i] < vicThreshold)
                {
                    quadrantList.Add((int)QuadrantNumsEnum.NegNeg);
                    quadrandCounts.NNnum++;
                }
                else
                {
                    // The remaining case is fam below its threshold with vic at or above its own.
                    quadrantList.Add((int)QuadrantNumsEnum.NegPos);
                    quadrandCounts.NPnum++;
                }

            }
            return true;
        }
        #endregion


        #region IDisposable Support
        #region Protected Methods
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                }

                // After Dispose, reading quadrantList gives null until DivideFourQuadrantsData
                // assigns a new list.
                quadrantList = null;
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
            GC.SuppressFinalize(this);
        }
        #endregion

        #endregion
      
    }
}
