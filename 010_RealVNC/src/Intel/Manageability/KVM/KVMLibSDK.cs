using System.Runtime.InteropServices;


namespace Intel.Manageability.KVM
{
    /// <summary>
    /// represents KVM sdk libary which provides necessary API to communicate with AMT managed device
    /// for KVM feature
    /// this assembly is a wraper which convert managed code to unmanaged code and calls KVMLib.dll 
    /// APIs.
    /// </summary>
    public class KVMLibSDK
    {
        /// <summary>
        /// Every entry point below is declared Cdecl, so the native library must export them with
        /// that convention; a mismatch corrupts the stack on return.
        /// </summary>
        const string KVMSharedlibrary = "KVMLib.dll";
        /// <summary>
        /// Each ByValTStr field is marshaled as a fixed 256-character buffer holding at most 255
        /// characters plus the terminator; longer strings are cut off.
        /// </summary>
        const int MAX_STRING_FIELD_SIZE = 256;

        /// <summary>
        /// this provides AMT devcice related information to unmanaged code.
        /// it contains device hostname, device port, device user name and password. 
        /// </summary>
        public interface ISettings
        {
            string GetHost();
            int GetPort();
            string GetUserName();
            string GetPassword();
        }

        /// <summary>
        /// Pack = 1 with fixed-size string buffers makes this layout a byte-for-byte contract with
        /// the native struct; reordering or resizing a field breaks every call that fills it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ConnectionInfo
        {
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_STRING_FIELD_SIZE)]
            public string host;
            /// <summary>
            /// A ushort, so any port above 65535 wraps on the casts in doGetConnectionInfo.
            /// </summary>
            public ushort host_port;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_STRING_FIELD_SIZE)]
            public string user;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_STRING_FIELD_SIZE)]
            public string pwd;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_STRING_FIELD_SIZE)]
            public string proxy;
            public ushort proxy_port;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_STRING_FIELD_SIZE)]
            public string proxy_user;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_STRING_FIELD_SIZE)]
            public string proxy_pwd;
        };

        /// <summary>
        /// Native code calls back through this delegate to pull connection details, so they are
        /// read at connect time rather than copied once at init.
        /// </summary>
        public delegate void getConnectionInfo(ref ConnectionInfo s);

        private static ISettings _settings = null;
        private static ISettings _proxy = null;
        /// <summary>
        /// Keeps the callback delegate reachable from a static field; if only a local held it, the
        /// garbage collector could free it while native code still holds the function pointer.
        /// </summary>
        private static getConnectionInfo _info = null;

        /// <summary>
        /// RFB is the standard remote-framebuffer port; the other two are the plain and encrypted
        /// ports chosen in KVMLibSettings.GetPort.
        /// </summary>
        public enum AMT_PORTS : int { RFB = 5900, NON_SECURE = 16994, SECURE = 16995 }

        /// <summary>
        /// initilizes KVM library
        /// </summary>
        /// <param name="root_cert"> root certificate file path. this is used to veriy client</param>
        /// <param name="perosnal_cert">client certificate file path. contains client public/private 
        /// key</param>
        /// <param name="personal_pwd">password for  client certificate</param>
        /// <returns> returns 0 if sucessful</returns>
        [DllImport(KVMSharedlibrary, 
            CallingConvention = CallingConvention.Cdecl,
            EntryPoint="KVM_Init")]
        static extern int KVM_Init(string root_cert, string perosnal_cert,string personal_pwd,getConnectionInfo p);
        /// <summary>
        /// frees resouces and deinitilize the library/components
        /// </summary>
        /// <returns>returns 0 if successful</returns>
        [DllImport(KVMSharedlibrary, CallingConvention = CallingConvention.Cdecl,EntryPoint="KVM_Deinit")]
        static extern int KVM_Deinit();
        /// <summary>
        /// sets client certificate , root certificate and password for client certificate.
        /// you have to call this before calling KVMStart()
        /// </summary>
        /// <param name="root_cert"></param>
        /// <param name="perosnal_cert"></param>
        /// <param name="personal_pwd"></param>
        /// <returns></returns>
        [DllImport(KVMSharedlibrary, CallingConvention = CallingConvention.Cdecl, EntryPoint = "KVM_SetCertificates")]
        static extern int KVM_SetCertificates(string root_cert, string perosnal_cert, string personal_pwd);

        /// <summary>
        /// starts KVM connection /communication, allocates VDI and initiate the connection
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        [DllImport(KVMSharedlibrary, CallingConvention = CallingConvention.Cdecl, EntryPoint = "KVM_Start")]
        static extern int KVM_Start(ref ushort port);
        /// <summary>
        /// stops KVM connection and frees up VDI.
        /// </summary>
        /// <returns></returns>
        [DllImport(KVMSharedlibrary, CallingConvention = CallingConvention.Cdecl,EntryPoint="KVM_Stop")]
        static extern int KVM_Stop();

        /// <summary>
        /// helper internal method 
        /// provides connection information from setting object and proxy setting object to KVM library
        /// </summary>
        /// <param name="info"></param>
        protected static void doGetConnectionInfo(ref ConnectionInfo info)
        {
            // Proxy fields are reset on every call so an unset Proxy never leaves values from an
            // earlier call in the struct.
            info.proxy = string.Empty;
            info.proxy_user = string.Empty;
            info.proxy_pwd = string.Empty;
            // 8090 is only the fallback proxy port; a set Proxy overwrites it.
            info.proxy_port = 8090;
            // With no Settings assigned, host, port and credentials stay at whatever the native
            // caller passed in.
            if (_settings != null)
            {

                info.host = _settings.GetHost();
                // The cast keeps the low 16 bits, so 70000 becomes 4464.
                info.host_port = (ushort)_settings.GetPort();
                info.user = _settings.GetUserName();
                info.pwd = _settings.GetPassword();

            }
            if (_proxy != null)
            {
                info.proxy = _proxy.GetHost();
                info.proxy_port = (ushort)_proxy.GetPort();
                info.proxy_user = _proxy.GetUserName();
                info.proxy_pwd = _proxy.GetPassword();

            }

        }
        /// <summary>
        /// initlizes KVM component. this member calls KVM_Init and 
        /// and provides manged to unmanage code interface for 
        /// setting and proxy setting interface.
        /// this also sends certificates(root cert, personal cert, password )information 
        /// to unmanaged code.
        /// 
        /// so before calling KVM start this KVMInit API needs to be called.
        /// </summary>
        /// <param name="root_cert"></param>
        /// <param name="perosnal_cert"></param>
        /// <param name="personal_pwd"></param>
        /// <returns></returns>
        public static int KVMInit(string root_cert, string perosnal_cert, string personal_pwd)
        {
            int result=-1;
            // Assigned to the static field before KVM_Init so the delegate is rooted for as long
            // as native code may call it.
            _info = doGetConnectionInfo;
            // Settings and Proxy need not be set yet; they are read only when native code invokes
            // the callback.
            result = KVM_Init(root_cert, perosnal_cert, personal_pwd, _info);
            return result;
        }
        /// <summary>
        /// deinitilize the library. release all allocated resouces
        /// this API needs to be called before exiting KVM connection or session.
        /// </summary>
        /// <returns></returns>
        public static int KVMDeinit()
        {
            int result = -1;
            result =  KVM_Deinit();
            return result;
        }
        /// <summary>
        /// set client certificate
        /// root certificate and password for client certificate
        /// </summary>
        /// <param name="root_cert"></param>
        /// <param name="perosnal_cert"></param>
        /// <param name="personal_pwd"></param>
        /// <returns></returns>
        public static int KVMSetCertificates(string root_cert, string perosnal_cert, string personal_pwd)
        {
            int result = -1;
            result = KVM_SetCertificates(root_cert, perosnal_cert, personal_pwd);
            return result;
        }
        /// <summary>
        /// start the connection/communication and gets available port for RFB sesion.
        /// </summary>
        /// <param name="port"></param>
        /// <returns></returns>
        public static int KVMStart(ref ushort port)
        {
            int result = -1;
            // port is in/out: the native call may write back the port that was actually used for
            // the session.
            result = KVM_Start(ref port);
            return result;
        }
        /// <summary>
        /// stop communication/session. this does not do VDI cleanup(deinitlization)
        /// </summary>
        /// <returns>returns 0 if successful</returns>
        public static int KVMStop()
        {
            int result = -1;
            result = KVM_Stop();
            return result;
        }
        /// <summary>
        /// property to set amt device connection information
        /// setting object is type of ISettings interface.
        /// </summary>
        public static ISettings Settings
        {
            get { return _settings; }
            // Can be swapped at any time; the next native callback reads the new object.
            set { _settings = value; }
        }
        /// <summary>
        /// proerty to set connection to proxy server.
        /// it required only intenet connection via NAT/proxy
        /// porxy object is type if ISettings interface
        /// </summary>
        public static ISettings Proxy
        {
            get { return _proxy; }
            // Leave null for a direct connection; doGetConnectionInfo then sends empty proxy
            // strings and port 8090.
            set { _proxy = value; }
        }

    }
}
