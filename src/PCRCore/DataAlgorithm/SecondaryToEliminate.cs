/*
 * Removes isolated points from paired vic/fam lists in place. A point survives only if at least n
 * points, itself included, fall inside an lx by ly box centred on it. The points are ordered by
 * the v axis so each neighbour scan can stop at the first point outside the horizontal window, and
 * they are reordered by original index at the end so survivors keep their input order.
 */
using PCRCore.Utils;
using System;
using System.Collections.Generic;

namespace PCRCore.DataAlgorithm
{
    public class SecondaryToEliminate : IDisposable
    {


        #region Private Value Type
        private bool disposedValue;
        #endregion

        #region Construct Fuction
        public SecondaryToEliminate()
        {

        }
        ~SecondaryToEliminate()
        {

        }
        #endregion


        #region Public Methods
        /// <summary>
        /// f is indexed by v's count, so f must have at least as many entries as v. On an exception
        /// the error is logged and the returned count stays 0.
        /// </summary>
        public static int LOFAlgorithm(ref List<double> v, ref List<double> f, double lx, double ly, int n)//lx是x方向距离，ly是y方向间距，n是n个点
        {
            int numDel = 0;
            try
            {
                List<PointXYSN> point = new List<PointXYSN>();
                int len = v.Count;
                for (int i = 0; i < len; i++)
                {
                    // The fourth value is the keep flag N, which starts at 0 and becomes 1 once
                    // enough neighbours are found.
                    point.Add(new PointXYSN(v[i], f[i], i, 0));
                }
                // Both scans below rely on this ordering along V, which is why they can break at
                // the first point outside the window.
                MathMethods.Sortrows(ref point, 1);
                int N = 0;
                for (int i = 0; i < len; i++)
                {
                    N = 0;
                    // Starts at j = i, so the point counts itself: with n = 3 it needs two other
                    // neighbours.
                    for (int j = i; j < len; j++) //v右侧 处理，计算点v[i],f[i]到右边的点的距离lx和ly,如果都小于lx和ly，那么N加1
                    {
                        // The window is half the given spacing on each side: with lx = 10, a point
                        // at V = 100 counts neighbours with V from 95 to 105.
                        if (Math.Abs(point[i].V - point[j].V) > lx / 2)    //点左右两个，正好相距lx，上下两个正好相距ly，一旦超出立刻跳出
                        {
                            break;
                        }
                        if (Math.Abs(point[i].F - point[j].F) <= ly / 2)
                        {
                            N++;
                            if (N >= n)
                            {
                                point[i].N = 1;
                                break;
                            }
                        }
                    }
                    // N is not reset here, so the left scan continues the count from the right
                    // scan.
                    if (point[i].N == 1)
                    {
                        continue;
                    }
                    for (int j = i - 1; j >= 0; j--) //v左侧 处理， 
                    {
                        if (Math.Abs(point[i].V - point[j].V) > lx / 2)   //points是按v排序的 如果整个range都不满足，那么直接跳出循环，可以很好的优化时间   
                        {
                            break;
                        }
                        if (Math.Abs(point[i].F - point[j].F) <= ly / 2)
                        {
                            N++;
                            if (N >= n)
                            {
                                point[i].N = 1;
                                break;
                            }
                        }
                    }
                }
                // Column 3 holds the original index passed to the constructor, which puts
                // survivors back in input order.
                MathMethods.Sortrows(ref point, 3);
                v.Clear();
                f.Clear();
                for (int i = 0; i < point.Count; i++)
                {
                    if (point[i].N == 1)//1表示保留
                    {
                        v.Add(point[i].V);
                        f.Add(point[i].F);
                    }
                }
                numDel = point.Count - v.Count;
            }
            catch (Exception e)
            {
                LogOutPut.OutErrLogWithMessage(e);
            }
            // Prints the removal count to the console on every call, including after an exception.
            Console.WriteLine("二次剔除个数：" + numDel.ToString());
            return numDel;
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
