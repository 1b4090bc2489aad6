/*
 * Prints whether a process with the given name, or bash by default, is running.
 */
using System;

namespace IsRunningExample
{
    /// <summary>
    /// 示例：查询进程是否在运行，进程名不带 .exe
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            string name = args.Length > 0 ? args[0] : "bash";
            Console.WriteLine("{0}: {1}", name, NetDll4Exports.NetDll4Exports.IsRunning(name) ? "running" : "not running");
        }
    }
}
