using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;

namespace Torritix.CommandIntegrationSuite.SccmUtils.CabinetFile
{
    /// <summary>
    /// Reads the cabinet Name through setupapi.dll's SetupIterateCabinet. An extraction walks the
    /// cabinet twice: the first walk raises FileFound for every file, the second raises
    /// FileExtractBefore for each file to extract, whose handlers may cancel it. The TFile is the
    /// sender of both events.
    /// </summary>
    public class TCabinetFile
    {
        private const uint SPFILENOTIFY_FILEINCABINET = 0x11;
        private const uint SPFILENOTIFY_FILEEXTRACTED = 0x13;
        private const uint NO_ERROR = 0;

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        private struct FILE_IN_CABINET_INFO
        {
            public IntPtr NameInCabinet;
            public uint FileSize;
            public uint Win32Error;
            public ushort DosDate;
            public ushort DosTime;
            public ushort DosAttribs;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)]
            public string FullTargetName;
        }

        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetupIterateCabinet(string cabinetFile, uint reserved, PSP_FILE_CALLBACK msgHandler, IntPtr context);

        public string Name { get; set; }

        public string OutputDirectory { get; set; }

        /// <summary>
        /// True puts every file straight into OutputDirectory; false keeps its folders from the cabinet.
        /// </summary>
        public bool IgnoreInsidePath { get; set; }

        public event EventHandler FileFound;

        public event CancelEventHandler FileExtractBefore;

        /// <summary>
        /// Extracts the file stored under inCabPath (a leading '\' and case aside), or every file
        /// when inCabPath is empty.
        /// </summary>
        public void Extract(string inCabPath)
        {
            Iterate(SetupIterateCabinetAction.Iterate, null);
            Iterate(SetupIterateCabinetAction.Extract, string.IsNullOrEmpty(inCabPath) ? null : inCabPath.TrimStart('\\'));
        }

        public void ExtractAll()
        {
            Extract(null);
        }

        private void Iterate(SetupIterateCabinetAction action, string inCabPath)
        {
            PSP_FILE_CALLBACK callback = (context, notification, param1, param2) =>
            {
                // FILEPATHS.Win32Error follows its Target and Source pointers: an error ends the walk.
                if (notification == SPFILENOTIFY_FILEEXTRACTED)
                    return (uint)Marshal.ReadInt32(param1, 2 * IntPtr.Size);
                if (notification != SPFILENOTIFY_FILEINCABINET)
                    return NO_ERROR;
                FILE_IN_CABINET_INFO info = (FILE_IN_CABINET_INFO)Marshal.PtrToStructure(param1, typeof(FILE_IN_CABINET_INFO));
                TFile file = new TFile(Marshal.PtrToStringAuto(info.NameInCabinet));
                if (action == SetupIterateCabinetAction.Iterate)
                {
                    FileFound?.Invoke(file, EventArgs.Empty);
                    return (uint)FILEOP.FILEOP_SKIP;
                }
                if (inCabPath != null && !string.Equals(file.FullName.TrimStart('\\'), inCabPath, StringComparison.OrdinalIgnoreCase))
                    return (uint)FILEOP.FILEOP_SKIP;
                CancelEventArgs before = new CancelEventArgs();
                FileExtractBefore?.Invoke(file, before);
                if (before.Cancel)
                    return (uint)FILEOP.FILEOP_SKIP;
                string inside = IgnoreInsidePath ? file.Name : file.FullName.TrimStart('\\');
                info.FullTargetName = Path.Combine(OutputDirectory, inside.Replace('\\', Path.DirectorySeparatorChar));
                Directory.CreateDirectory(Path.GetDirectoryName(info.FullTargetName));
                Marshal.StructureToPtr(info, param1, false);
                return (uint)FILEOP.FILEOP_DOIT;
            };
            if (!SetupIterateCabinet(Name, 0, callback, IntPtr.Zero))
                throw new Win32Exception(Marshal.GetLastWin32Error(), "Cannot read the cabinet " + Name);
            GC.KeepAlive(callback);
        }
    }
}
