using System.Runtime.InteropServices;
using System.Text;

namespace GarraVo
{
    // ********************************************************************
    /// <summary>
    /// Windows API calls used by GarraVo.
    /// </summary>
    internal class Win32API
    {
        // ********************************************************************
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetShortPathName(string lpszLongPath, StringBuilder lpszShortPath, int cchBuffer);
    }
}
