/*
 * Exposes to unmanaged callers a stdcall export that takes an ANSI process name and reports
 * whether any running process has that name.
 */
using System;
using RGiesecke.DllExport;
using System.Runtime.InteropServices;

namespace NetDll4Exports
{
    public class NetDll4Exports
    {
        [DllExport("IsRunningW", CallingConvention = CallingConvention.StdCall)]
        public static Boolean IsRunning([MarshalAs(UnmanagedType.LPStr)]string pname)
        {
            System.Diagnostics.Process[] processes = null;
            processes = System.Diagnostics.Process.GetProcessesByName(pname);
            // Several processes with the same name still return true; no match returns false.
            if (processes.Length > 0)
                return true;
            else
                return false;
        }
    }
}
