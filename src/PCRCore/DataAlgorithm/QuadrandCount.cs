/*
 * Holds four integer counts, one per coordinate quadrant, in the same order as QuadrantNumsEnum; a
 * default instance starts all at zero.
 */
using PCRCore.Utils;
using PCRCore.GraphicsProcessing;

namespace PCRCore.DataAlgorithm
{
    /// <summary>
    /// 座标象限统计（方格个数）
    /// </summary>
    public struct QuadrandCount
    {
        public int PPnum;
        public int PNnum;
        public int NNnum;
        public int NPnum;
    }
}
