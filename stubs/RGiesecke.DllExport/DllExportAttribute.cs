// Stand-in for the UnmanagedExports package's attribute (not served here). It only marks the method;
// turning it into an unmanaged export is that package's Windows build step, which this build lacks.
using System;
using System.Runtime.InteropServices;

namespace RGiesecke.DllExport
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class DllExportAttribute : Attribute
    {
        public DllExportAttribute(string exportName)
        {
            ExportName = exportName;
        }

        public string ExportName { get; set; }

        public CallingConvention CallingConvention { get; set; }
    }
}
