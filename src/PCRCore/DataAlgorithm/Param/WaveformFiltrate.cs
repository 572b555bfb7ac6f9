/*
 * Holds a start and end pair of doubles bounding a waveform.
 */
namespace PCRCore.DataAlgorithm.Param
{
    /// <summary>
    /// 版形边界（界限）
    /// </summary>
    public struct WaveformFiltrate
    {
        public double start;
        public double end;
    }
}
