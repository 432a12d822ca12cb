/*
 * Copies a managed string into unmanaged ANSI memory, hands out its pointer by implicit
 * conversion, and frees that memory when finalized.
 */
using System;
using System.Runtime.InteropServices;

namespace RealVNC.VNCViewerSDK.Native
{
    class StringParameter
    {
        public StringParameter(string s)
        {
            p = Marshal.StringToHGlobalAnsi(s);
        }
        ~StringParameter()
        {
            if (p != IntPtr.Zero)
                Marshal.FreeHGlobal(p);
        }
        /// <summary>
        /// Keep this object reachable while native code uses the pointer, because finalization
        /// frees the memory it points to.
        /// </summary>
        static public implicit operator IntPtr(StringParameter s) { return s.p; }
        private IntPtr p;
    }
}
