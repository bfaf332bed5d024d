/*
 * Wraps an RP1210 adapter DLL, loading it by name at construction, binding its exports to
 * delegates, and exposing helpers that call them. Construction must succeed first; it throws
 * ApplicationException if the DLL or any of the eight required exports is missing. Connect then
 * stores a client id, which ReadMessage, SendCommand, Disconnect and ReadDetailedVersion pass to
 * the native side. While that id is negative, those helpers return -1 without calling the DLL.
 * Dispose, or the finalizer, frees the module handle and zeroes it, so a second release does
 * nothing.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace DLATest
{
    #region RP1210 Class
    ///////////////////////////////////////////////////////////////////////////////
    //
    // CLASS RP1210
    // ============
    // This is a wrapper class designed to be a .Net library that provides a couple 
    // of useful helpers when using the RP1210 API and a couple of fixes for the 
    // C# versions of the P/invoke calls.
    // 
    ///////////////////////////////////////////////////////////////////////////////
    public class RP1210 : IDisposable
    {

        // Private class stuff...
        private IntPtr _dllModule = IntPtr.Zero;

        /// <summary>
        /// Set by Connect to whatever the native connect returns, and reset to -1 by Disconnect.
        /// Any negative value counts as no client.
        /// </summary>
        private short _clientId = -1;
        /// <summary>
        /// Each delegate type mirrors one native export; its field stays null until the constructor
        /// binds it to an address from GetProcAddress.
        /// </summary>
        private delegate short ClientConnectProc(IntPtr hwnd,
                short deviceId,
                string protocol,
                int txBufferSize,
                int rxBufferSize,
                short packetizingIncomingMessages);
        private ClientConnectProc _connect = null;

        private delegate short DisconnectProc(short clientId);
        private DisconnectProc _disconnect = null;

        /// <summary>
        /// LPArray passes the byte array as a pointer to its first element. Being In-only, nothing
        /// the native side writes is copied back.
        /// </summary>
        private delegate short SendMessageProc(short clientId,
                [In, MarshalAs(UnmanagedType.LPArray)] byte[] message,
                short messageSize,
                short notifyStatusOnTx,
                short blockOnSend);
        private SendMessageProc _sendMessage = null;

        /// <summary>
        /// In and Out make the marshaler copy what the native function writes back into the
        /// caller's array.
        /// </summary>
        private delegate short ReadMessageProc(short clientId,
                [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] message,
                short bufferSize,
                short blockOnRead);
        private ReadMessageProc _readMessage = null;

        private delegate short SendCommandProc(short commandNumber,
                short clientId,
                [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer,
                short size);
        private SendCommandProc _sendCommand = null;

        private delegate short GetHardwareStatusProc(short clientId,
                [In, Out, MarshalAs(UnmanagedType.LPArray)] byte[] buffer,
                short bufferSize,
                short blockOnRequest);
        private GetHardwareStatusProc _getHardwareStatus = null;

        private delegate short GetLastErrorMsgProc(short errorCode,
                ref int subErrorCode,
                StringBuilder fpchDescription,
                short clientId);

        private delegate short GetErrorMessageProc(short errorCode,
                StringBuilder fpchDescription);
        private GetErrorMessageProc _getErrorMessage = null;

        private delegate void ReadVersionProc(StringBuilder fpchDllMajorVersion,
                StringBuilder fpchDllMinorVersion,
                StringBuilder fpchApiMajorVersion,
                StringBuilder fpchApiMinorVersion);

        private delegate short ReadDetailedVersionProc(short clientId,
                StringBuilder fpchApiVersionInfo,
                StringBuilder fpchDllVersionInfo,
                StringBuilder fpchFirmwareVersionInfo);
        private ReadDetailedVersionProc _readDetailedVersion = null;

        // Import P/invoke dll functions like this...        
        [DllImport("kernel32.dll")]
        private static extern IntPtr LoadLibrary(string dllname);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr hModule);

        [DllImport("kernel32.dll")]
        private static extern IntPtr GetProcAddress(IntPtr hModule, string procname);

        /// <summary>
        /// The name is used without its extension; for example "ABC" loads "ABC.dll". On any
        /// failure the constructor throws and leaves _dllModule at IntPtr.Zero.
        /// </summary>
        public RP1210(string adapter)
        {
            //
            // Attempt to open up the vendors API DLL. At this stage we don't care if the client 
            // is connected or not we shall simply give the user the needed API functions and let them
            // sort that out for themselves if necessary.
            // 
            _dllModule = LoadLibrary(adapter + ".dll");
            if (_dllModule == IntPtr.Zero)
            {
                throw new ApplicationException("Unable to load adapter DLL.");
            }
            else
            {
                // Each export is checked in turn, and the first missing one throws. No later
                // delegate is bound after that point.
                try
                {
                    IntPtr procAddress;

                    // Let's try and identify the DLL hasn't let us down and has all the necessary function exports... 
                    procAddress = GetProcAddress(_dllModule, "RP1210_ClientConnect");
                    if (procAddress == IntPtr.Zero)
                        throw new ApplicationException("Unable to load adapter DLL.");
                    // GetDelegateForFunctionPointer turns the raw address into a callable
                    // delegate, so arguments are marshaled according to the delegate's declared
                    // signature.
                    _connect = (ClientConnectProc)Marshal.GetDelegateForFunctionPointer(procAddress, typeof(ClientConnectProc));

                    procAddress = GetProcAddress(_dllModule, "RP1210_ClientDisconnect");
                    if (procAddress == IntPtr.Zero)
                        throw new ApplicationException("Unable to load adapter DLL.");
                    _disconnect = (DisconnectProc)Marshal.GetDelegateForFunctionPointer(procAddress, typeof(DisconnectProc));

                    procAddress = GetProcAddress(_dllModule, "RP1210_SendMessage");
                    if (procAddress == IntPtr.Zero)
                        throw new ApplicationException("Unable to load adapter DLL.");
                    _sendMessage = (SendMessageProc)Marshal.GetDelegateForFunctionPointer(procAddress, typeof(SendMessageProc));

                    procAddress = GetProcAddress(_dllModule, "RP1210_ReadMessage");
                    if (procAddress == IntPtr.Zero)
                        throw new ApplicationException("Unable to load adapter DLL.");
                    _readMessage = (ReadMessageProc)Marshal.GetDelegateForFunctionPointer(procAddress, typeof(ReadMessageProc));

                    procAddress = GetProcAddress(_dllModule, "RP1210_SendCommand");
                    if (procAddress == IntPtr.Zero)
                        throw new ApplicationException("Unable to load adapter DLL.");
                    _sendCommand = (SendCommandProc)Marshal.GetDelegateForFunctionPointer(procAddress, typeof(SendCommandProc));

                    procAddress = GetProcAddress(_dllModule, "RP1210_GetErrorMsg");
                    if (procAddress == IntPtr.Zero)
                        throw new ApplicationException("Unable to load adapter DLL.");
                    else
                        _getErrorMessage = (GetErrorMessageProc)Marshal.GetDelegateForFunctionPointer(procAddress, typeof(GetErrorMessageProc));

                    procAddress = GetProcAddress(_dllModule, "RP1210_GetHardwareStatus");
                    if (procAddress == IntPtr.Zero)
                        throw new ApplicationException("Unable to load adapter DLL.");
                    _getHardwareStatus = (GetHardwareStatusProc)Marshal.GetDelegateForFunctionPointer(procAddress, typeof(GetHardwareStatusProc));

                    procAddress = GetProcAddress(_dllModule, "RP1210_ReadDetailedVersion");
                    if (procAddress == IntPtr.Zero)
                        throw new ApplicationException("Unable to load adapter DLL.");
                    _readDetailedVersion = (ReadDetailedVersionProc)Marshal.GetDelegateForFunctionPointer(procAddress, typeof(ReadDetailedVersionProc));
                }
                catch (ApplicationException)
                {
                    // Frees the module before rethrowing, because no object exists afterwards to
                    // call Dispose. Only ApplicationException is caught here.
                    FreeLibrary(_dllModule);
                    _dllModule = IntPtr.Zero;
                    throw;
                }
            }
        }

        /// <summary>
        /// Passes a zero window handle, 2048-byte (2 * 1024) transmit and receive buffer sizes, and
        /// 0 for packetizing. The native return value is stored as the client id even when it is an
        /// error code, and is returned unchanged.
        /// </summary>
        public short Connect(short deviceId,
                string protocol)
        {
            // Make the connect call, let the caller sort out any problems.
            _clientId = _connect(IntPtr.Zero,
                deviceId,
                protocol,
                2 * 1024,
                2 * 1024,
                0);

            return _clientId;
        }

        /// <summary>
        /// The native call writes into the array passed as buffer, and bufferSize is the size
        /// handed to it. Returns the native result, or -1 when no client is connected.
        /// </summary>
        public short ReadMessage(ref byte[] buffer,
                short bufferSize,
                short blockOnRead)
        {
            if (_clientId >= 0)
            {
                return _readMessage(_clientId, buffer, bufferSize, blockOnRead);
            }
            return -1;

        }

        /// <summary>
        /// All command helpers below go through here, so each of them also yields -1 without a
        /// connected client.
        /// </summary>
        public short SendCommand(short commandNumber,
                ref byte[] buffer,
                short bufferSize)
        {
            if (_clientId >= 0)
            {
                return _sendCommand(commandNumber, _clientId, buffer, bufferSize);
            }
            return -1;
        }

        /// <summary>
        /// The id is cleared whatever the native result is, so later client calls return -1 until
        /// Connect runs again.
        /// </summary>
        public short Disconnect()
        {
            if (_clientId >= 0)
            {
                short result = _disconnect(_clientId);
                _clientId = -1;
                return result;
            }
            return -1;
        }

        public short SetAllFilterStatesToPass()
        {
            // All messages are passed through to the application
            byte[] empty = new byte[1];
            // A size of 0 sends no payload; the one-byte array only gives the marshaler a
            // non-empty array to point at.
            return (SendCommand(3, ref empty, 0));
        }

        public short SetAllFilterStatesToDiscard()
        {
            // All messages will be discarded until specifically allowed by use of the Set Message Filtering For J1939 command(s)
            byte[] empty = new byte[1];
            return (SendCommand(17, ref empty, 0));
        }

        public string GetConnectionSpeed()
        {
            // The same length is both the array size and the size passed with command 45.
            const short length = 17; // As per RP1210 spec API.
            string speed = "Failed";
            byte[] buffer = new byte[length];
            buffer.Initialize();

            // Returns -1 without a client, which leaves speed as "Failed".
            short ret = SendCommand(45,
                    ref buffer,
                    Convert.ToInt16(buffer.Length));
            // Only a zero result is decoded. Trailing and leading NUL bytes are trimmed, so text
            // followed by unused zero bytes yields just the text.
            if (ret == 0)
                speed = System.Text.ASCIIEncoding.ASCII.GetString(buffer).Trim(new char[] { '\0' });

            return (speed);
        }

        /// <summary>
        /// Returns -1 and leaves all three strings untouched when no client is connected. Otherwise
        /// it returns the native result.
        /// </summary>
        public short ReadDetailedVersion(ref string apiVersionInfo,
                ref string dllVersionInfo,
                ref string firmwareVersionInfo)
        {
            short result = -1;

            // A null argument throws NullReferenceException at its Length check below.
            if (_clientId >= 0)
            {

                // Firstly we must set aside some space in the string buffers present.
                if (apiVersionInfo.Length < 80)
                    apiVersionInfo = new string(' ', 80);
                if (dllVersionInfo.Length < 80)
                    dllVersionInfo = new string(' ', 80);
                if (firmwareVersionInfo.Length < 80)
                    firmwareVersionInfo = new string(' ', 80);

                // Next we shall make the call and then pick up the version information that it returns.
                StringBuilder api = new StringBuilder(apiVersionInfo);
                StringBuilder dll = new StringBuilder(dllVersionInfo);
                StringBuilder firmware = new StringBuilder(firmwareVersionInfo);
                // Each StringBuilder starts from a string of at least 80 characters, giving the
                // native call that much room to write into. Its contents then replace the caller's
                // strings.
                result = _readDetailedVersion(_clientId,
                        api,
                        dll,
                        firmware);
                apiVersionInfo = api.ToString();
                dllVersionInfo = dll.ToString();
                firmwareVersionInfo = firmware.ToString();
            }

            return (result);
        }

        public string GetErrorMessage(short errorCode)
        {
            string errorDescription = "Failed to retrieve an error description for error code.";

            if (_getErrorMessage != null)
            {
                // 256 spaces give the native call a 256-character buffer for the description.
                StringBuilder sb = new StringBuilder(new string(' ', 256));
                // Any non-zero result keeps the default text, so this method always returns a
                // non-null string.
                if (_getErrorMessage(errorCode,
                    sb) == 0)
                {
                    errorDescription = sb.ToString();
                }
            }
            return (errorDescription);
        }

        /// <summary>
        /// Releases only the library handle; _clientId is not changed and no disconnect is sent.
        /// </summary>
        public void Dispose()
        {
            if (_dllModule != IntPtr.Zero)
            {
                FreeLibrary(_dllModule);
                _dllModule = IntPtr.Zero;
            }
        }

        // Destructor
        ~RP1210()
        {
            // Runs Dispose so the module is freed even when the caller never disposes.
            Dispose();
        }
    }
    #endregion
}
