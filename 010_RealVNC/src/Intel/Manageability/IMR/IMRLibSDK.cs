using System.Runtime.InteropServices;

namespace Intel.Manageability.IMR
{
#pragma warning disable 1591    // Disable the missing documentation XML comment warning for the entire class; members will be
    //   documented on a case-by-case basis.

    public class IMRLibSDK
    {
        /// <summary>
        /// Values follow declaration order from 0 and must match the native result codes; never
        /// insert or reorder members.
        /// </summary>
        public enum IMRResult
        {
            IMR_RES_OK,                         // Operation succeed or is progressing
            IMR_RES_ERROR,                      // Generic error
            IMR_RES_INVALID_PARAMETER,          // Invalid parameter
            IMR_RES_NOT_INITIALIZED,            // Operation failed because IMR has not been initialized 
            IMR_RES_ALREADY_INITIALIZED,        // IMR has already been initialized
            IMR_RES_MEMALLOC_FAILED,            // Out of memory
            IMR_RES_UNSUPPORTED,                // Unsupported feature
            IMR_RES_CLIENT_NOT_FOUND,           // Client does not point to a valid client
            IMR_RES_DUPLICATE_CLIENT,           // Trying to add an existing client
            IMR_RES_CLIENT_NOT_ACTIVE,          // Specified client is not active (a session was not started)
            IMR_RES_CLIENT_ACTIVE,              // Specified client is already active (a session was already started)
            IMR_RES_SESSION_ALREADY_OPEN,       // Trying to open an existing session
            IMR_RES_SESSION_CLOSED,             // Session closed (on an established session)
            IMR_RES_SOCKET_ERROR,               // Error with the communication socket
            IMR_RES_UNKNOWN_PROTOCOL,           // No protocol registered for this client or packet
            IMR_RES_PROTOCOL_ALREADY_REGISTERED,// Callbacks for this protocol are already registered
            IMR_RES_PENDING,                    // Session has not been established yet
            IMR_RES_UNEXPECTED_PACKET,          // Packet received at an unexpected time
            IMR_RES_TIMEOUT,                    // Operation has timed out
            IMR_RES_CORRUPT_PACKET,             // Received packet is corrupt
            IMR_RES_OS_ERROR,                   // Uncategorized error
            IMR_RES_IDER_VERSION_NOT_SUPPORTED, // IDER FW state blob version does not belong to the presupported list
            IMR_RES_IDER_COMMAND_RUNNING,       // A IDER command (IDER_DEVICE_STATE_SET) is already running
            IMR_RES_STORAGE_FAILURE,            // Unable to save changes in the storage
            IMR_RES_UNKNOWN,                    // Cannot allocate more new devices support
            IMR_RES_AUTH_FAILED,                // Session denied or client credentials do not match
            IMR_RES_CLIENT_TYPE_UNKNOWN,        // Cannot determine client type, open session failed
            IMR_RES_CLIENT_BUSY,                // Client is busy with another session, try again later
            IMR_RES_CLIENT_UNSUPPORTED,         // Client cannot accept connection under current conditions (e.g.
                                                //   operation NAND access in progress)
            IMR_RES_CLIENT_ERROR,               // Client is unable to handle the request, check client logs
            IMR_RES_NOT_ENOUGH_SPACE,           // No space left in the storage
            IMR_RES_SESSION_LOOPBACK,           // Attempt client connection to local service
            IMR_RES_TLS_CONNECTION_FAILED,      // Unable to establish TLS connection
            IMR_RES_SOCKS_ERROR,                // Error related to SOCKS server
            IMR_RES_SOCKS_AUTH_FAIL,            // Authentication failed for SOCKS server
            /// <summary>
            /// A count of the preceding codes, not a result; it moves whenever a code is added.
            /// </summary>
            IMR_RES_COUNT
        }

        /// <summary>
        /// Declaration order is significant: PROXY_NO_PROXY is 0 and PROXY_SOCKS_V5 is 1.
        /// </summary>
        public enum ProxyType
        {
            PROXY_NO_PROXY,                     // No proxy server
            PROXY_SOCKS_V5                      // Connection goes through a SOCKS V5 proxy server
        }

        /// <summary>
        /// Explicit values start at 1, so a zeroed ClientInfo holds no valid type.
        /// </summary>
        public enum ClientType
        {
            CLI_TCP = 1,                        // Client connection uses TCP
            CLI_TLS = 2,                        // Client connection uses TLS
            CLI_UNKNOWN = 3                     // Client type may be set to TCP or TLS
        }

        /// <summary>
        /// type is marshaled as a 4-byte int; with Pack = 1 the ip buffer follows with no padding,
        /// then the 16-byte Guid.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct ClientInfo
        {
            public ClientType type;
            /// <summary>
            /// Fixed 128-character buffer; longer addresses are cut off.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string ip;
            public System.Guid guid;
        }

        /// <summary>
        /// Each enum field is 4 bytes, so the struct is 16 bytes in this field order.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IDERDeviceCmd
        {
            public SetOperation pri_op;
            public SetOption pri_timing;
            public SetOperation sec_op;
            public SetOption sec_timing;
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IDERDeviceResult
        {
            public SetResult pri_res;                 // Result of setting primary device
            public SetResult sec_res;                // Result of setting secondary device                                
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IDERStatistics
        {
            /// <summary>
            /// UnmanagedType.Bool makes each flag a 4-byte Win32 BOOL, not a 1-byte bool.
            /// </summary>
            [MarshalAs(UnmanagedType.Bool)]
            public bool error_state;               // Redirection error state
            [MarshalAs(UnmanagedType.Bool)]
            public bool data_transfer;            // Data transfer in progress
            /// <summary>
            /// With Pack = 1 this 2-byte field is not padded, so the uint counters after it start
            /// at offset 10.
            /// </summary>
            public ushort num_reopen;                // Number of channel connect requests
            public uint num_error;                 // Number of redirection errors
            public uint num_reset;                 // Number of redirection resets
            public uint last_cmd_length;           // Length of last SCSI command (user + driver)
            /// <summary>
            /// Counters are 32-bit, so byte totals wrap after 4 GiB of traffic.
            /// </summary>
            public uint data_sent;                 // Total payload bytes sent to client
            public uint data_received;             // Total payload bytes received from client
            public uint packets_sent;              // Total packets sent to client
            public uint packets_received;          // Total packets received from client
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IDERTout
        {
            /// <summary>
            /// ushort limits each timeout to 65535 ms, about 65 seconds.
            /// </summary>
            public ushort rx_timeout;                 // Wait for user input timeout (in milliseconds)
            public ushort tx_timeout;                 // Wait for driver/client input timeout (in milliseconds)
            public ushort hb_timeout;                 // Heartbeat timer (based on msec)
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IMRVersion
        {
            public ushort major;
            public ushort minor;
        }

         [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct FeaturesSupported
        {
            [MarshalAs(UnmanagedType.Bool)]
            public bool ider_dev_pri;              // Client supports IDE Redirection of primary device
            [MarshalAs(UnmanagedType.Bool)]
            public bool ider_dev_sec;              // Client supports IDE Redirection of secondary device
            /// <summary>
            /// Must be exactly 30 bytes so the struct size matches native code; allocate reserved
            /// with 30 elements before passing it by ref.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst=30)]
            public byte[] reserved;                // Reserved fields to make space for future IMR extensions
        }

        public enum SetOperation
        {
            IDER_ENABLE,                        // Enable specified media
            IDER_DISABLE,                       // Disable specified media
            IDER_NOP                            // Do not modify media state
        }

        public enum SetOption
        {
            /// <summary>
            /// ONRESET is 0, so a zeroed IDERDeviceCmd means apply on next reset.
            /// </summary>
            IDER_SET_ONRESET,                   // If state changes, set device on next reset only; do not lose redirection
            IDER_SET_GRACEFULLY,                // If state changes, set device and reset machine after given timeout
            IDER_SET_IMMEDIATELY                // If state changes, set device and reset machine immediately
        }

        public enum SetResult
        {
            /// <summary>
            /// REJECTED is 0, so an untouched result reads as a rejection.
            /// </summary>
            IDER_REJECTED,                      // Request was denied
            IDER_DONE                           // Device state was set and return output is valid
        }

        public enum DeviceState
        {
            IDER_DISABLED,                      // Device is disabled
            IDER_ENABLED                        // Device is enabled
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct IDERDeviceState
        {
            public DeviceState pri_default;           // Default primary media state
            public DeviceState pri_current;           // Current primary media state
            public DeviceState sec_default;           // Default secondary media state
            public DeviceState sec_current;           // Current secondary media state
        }

        /// <summary>
        /// Unlike KVMLib, imrsdk entry points are StdCall; mixing the two conventions corrupts the
        /// stack.
        /// </summary>
        [DllImport("imrsdk.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern IMRResult IMR_Init(ref IMRVersion version, string ini_file);

        [DllImport("imrsdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IMRResult IMR_Close();

        /// <summary>
        /// The new_client_id returned here is the handle every later per-client call needs.
        /// </summary>
        [DllImport("imrsdk.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern IMRResult IMR_AddClient(ClientType new_client_type, string client_ip, ref System.Guid guid, out uint new_client_id);

        [DllImport("imrsdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IMRResult IMR_RemoveClient(uint client_id);

        [DllImport("imrsdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IMRResult IMR_RemoveAllClients();

        [DllImport("imrsdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IMRResult IMR_GetClientInfo(uint client_id, ref ClientInfo info);

        [DllImport("imrsdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IMRResult IMR_IDERCloseSession(uint client_id);

        /// <summary>
        /// drive0 and drive1 are passed as ANSI strings because of CharSet.Ansi.
        /// </summary>
        [DllImport("imrsdk.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern IMRResult IMR_IDEROpenTCPSession(uint client_id, ref TCPSessionParams tcpParams, ref IDERTout touts, string drive0, string drive1);

        /// <summary>
        /// No CharSet is set, so strings use the default, which on .NET Framework is ANSI as well.
        /// </summary>
        [DllImport("imrsdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IMRResult IMR_IDEROpenTCPSessionEx(uint client_id, ref TCPSessionParamsEx tcpParams, ref IDERTout touts, string drive0, string drive1);
 
        [DllImport("imrsdk.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.StdCall)]
        public static extern IMRResult IMR_SetCertificateInfo(string root_cert, string private_cert, string cert_pass);

        /// <summary>
        /// Both fields are marshaled as pointers to ANSI strings, unlike the fixed buffers in
        /// TCPSessionParamsEx.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TCPSessionParams
        {
            [MarshalAs(UnmanagedType.LPStr)]
            public string user_name;               // name to authenticate as
            [MarshalAs(UnmanagedType.LPStr)]
            public string user_pswd;               // password
#pragma warning restore 1591
        }

        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct TCPSessionParamsEx
        {
            /// <summary>
            /// The native side checks this first to decide how to read the rest of the struct.
            /// </summary>
            public int version;                     // must equal IMR_VER_VERSION
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string user_name;               // name to authenticate as
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string user_pswd;               // password
            /// <summary>
            /// Pick PROXY_NO_PROXY for a direct connection; the proxy fields then carry no meaning.
            /// </summary>
            public ProxyType proxy_type;				// proxy type for connecting to wsman service through proxy
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string proxy_server;				// server IP address or fully qualified domain name
            /// <summary>
            /// A 4-byte int here, unlike the ushort ports in KVMLibSDK.ConnectionInfo.
            /// </summary>
            public int proxy_port;					// port 
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string proxy_user;				// proxy username
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string proxy_pswd;				// proxy password
        }

        [DllImport("imrsdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IMRResult IMR_IDERGetDeviceState(uint client_id, ref IDERDeviceState state);

        /// <summary>
        /// Both structs are passed by ref: cmd is read by native code, result is filled in per
        /// device.
        /// </summary>
        [DllImport("imrsdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IMRResult IMR_IDERSetDeviceState(uint client_id, ref IDERDeviceCmd cmd, ref IDERDeviceResult result);

        [DllImport("imrsdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IMRResult IMR_IDERGetSessionStatistics(uint client_id, ref IDERStatistics stat);

        /// <summary>
        /// reserved must be a 30-byte array before this call or marshaling fails to match the
        /// native size.
        /// </summary>
        [DllImport("imrsdk.dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IMRResult IMR_IDERClientFeatureSupported(uint client_id, ref FeaturesSupported supported);
    }
}
