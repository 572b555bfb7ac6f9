/*
 * Writes an exception's message and then its stack trace, as two lines, to the standard error
 * stream.
 */
using System;

namespace PCRCore.Utils
{
    /// <summary>
    /// 错误日志输出
    /// </summary>
    public static class LogOutPut
    {
        #region Public Methods
        /// <summary>
        /// 将异常的信息和调用堆栈写到错误输出
        /// </summary>
        /// <param name="e">捕获的异常</param>
        public static void OutErrLogWithMessage(Exception e)
        {
            Console.Error.WriteLine(e.Message);
            Console.Error.WriteLine(e.StackTrace);
        }
        #endregion
    }
}
