/*
 * Switches echoing of typed console input off and back on through Win32 console-mode calls, using
 * a lazily created single instance. The first GetInstance call captures the standard input handle
 * and its current mode. DisableInputEchoing clears the echo bit from that captured mode, and
 * ResetConsole restores the captured mode as a whole.
 */
using System;
using System.Runtime.InteropServices;

namespace EvvaTia
{
    internal class ConsoleTools
    {
        #region Members

        private static ConsoleTools _singletonInstance = null;

        private static object _lockObject = new object();


        private const uint STD_INPUT_HANDLE = 0xFFFFFFF6;

        private const uint ENABLE_LINE_INPUT = 0x0002;

        private const uint ENABLE_ECHO_INPUT = 0x0004;

        private uint _consoleMode;

        private IntPtr _consoleInputHandle = IntPtr.Zero;

        #endregion

        #region Imports

        [DllImport("kernel32.dll")]
        private static extern bool SetConsoleMode(IntPtr hConsoleHandle, uint mode);

        [DllImport("kernel32.dll")]
        private static extern bool GetConsoleMode(IntPtr hConsoleHandle, out uint mode);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetStdHandle(uint handle);

        #endregion

        #region Construction

        private ConsoleTools()
        {
            _consoleInputHandle = GetStdHandle(STD_INPUT_HANDLE);
            GetConsoleMode(_consoleInputHandle, out _consoleMode);
        }

        #endregion

        #region Methods - Public

        /// <summary>
        /// Double-checked locking creates the instance at most once, even with concurrent callers.
        /// </summary>
        public static ConsoleTools GetInstance()
        {
            // Lazy construction
            if (_singletonInstance == null)
            {
                lock (_lockObject)
                {
                    if (_singletonInstance == null)
                    {
                        _singletonInstance = new ConsoleTools();
                    }
                }
            }

            return _singletonInstance;
        }

        public void ResetConsole()
        {
            // Restores the mode captured at construction, not whatever mode was in effect just
            // before the matching DisableInputEchoing call.
            SetConsoleMode(_consoleInputHandle, _consoleMode);
        }

        public void DisableInputEchoing()
        {
            // Only the echo bit is cleared; the line-input bit keeps its captured state, so
            // Console.ReadLine still returns on Enter when that bit was set.
            uint consoleModeDisableEchoing = _consoleMode & ~ENABLE_ECHO_INPUT;
            SetConsoleMode(_consoleInputHandle, consoleModeDisableEchoing);
        }

        #endregion
    }
}
