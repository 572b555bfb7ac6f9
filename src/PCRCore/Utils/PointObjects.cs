/*
 * Point types shared by the plotting and elimination code. PointXY and PointXYZ are structs, so
 * assigning one copies it. PointXYSN is a class, so changing an element taken from a list changes
 * the one stored in that list.
 */
namespace PCRCore.Utils
{
    /// <summary>
    /// 二维点（散点图坐标）
    /// </summary>
    public struct PointXY
    {
        public double x;
        public double y;
    }

    /// <summary>
    /// 三维点（热力图坐标，z为密度或索引）
    /// </summary>
    public struct PointXYZ
    {
        public double x;
        public double y;
        public double z;

        public PointXYZ(double x, double y, double z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    /// <summary>
    /// 二次剔除使用的点：V、F荧光值，S原始序号，N保留标记（1表示保留）
    /// </summary>
    public class PointXYSN
    {
        public double V;
        public double F;
        public int S;
        public int N;

        public PointXYSN(double V, double F, int S, int N)
        {
            this.V = V;
            this.F = F;
            this.S = S;
            this.N = N;
        }
    }
}
