/*
 * Exposes a native VMS adapter library to managed code through one lazily created instance.
 * InitializeVMSAdapter loads the adapter from the "plugins" path, InitializePlugin connects one
 * VMS at a time, and Shutdown runs the native teardown once. Each of these is guarded by a flag
 * that is checked twice, once before and once inside a lock. Every native entry point goes through
 * a static wrapper. When the calling thread is not in the multithreaded apartment, the wrapper
 * runs the call on a fresh thread and blocks until it returns. Strings cross the boundary as
 * NUL-terminated ASCII byte arrays built by StrToByteArray.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using log4net;
using System.Diagnostics;
using System.Collections.Concurrent;

namespace VMSAdapterPlugin
{
    public class VMSAdapterWrapper
    {
        /// <summary>
        /// Serializes both adapter initialization and plugin connection, so an InitializePlugin
        /// call waits while InitializeVMSAdapter is inside its native call, and the other way
        /// round.
        /// </summary>
        private object _initializeationLock = new object();
        /// <summary>
        /// Guards the one-time native teardown in Shutdown.
        /// </summary>
        private object _shutDownLock = new object();


        private const string ADAPTER_DLL = "VMSAdapter.dll";
        /// <summary>
        /// Static so that it guards creation of the single instance in Instance.
        /// </summary>
        private static object _createInsanceLock = new object();
        private static readonly ILog s_log = LogManager.GetLogger(typeof(VMSAdapterWrapper));
        private static VMSAdapterWrapper _instance;
        /// <summary>
        /// Static while the locks above belong to the instance. It is set only after a native
        /// initialization returns 0, and ShutdownVMSAdapterWrapper reads it to skip teardown when
        /// nothing was initialized.
        /// </summary>
        private static bool _initialized = false;
        /// <summary>
        /// Id of the VMS whose plugin last initialized with result 0, or -1 before any success. A
        /// vmsId of -1 therefore counts as connected from the start.
        /// </summary>
        private int _connectedToVms = -1;
        /// <summary>
        /// Source for NextRequestId; the first id handed out is 100.
        /// </summary>
        private uint _requestId = 100;
        private bool _shutDown = false;
        /// <summary>
        /// Result of the single native shutdown, returned again by every later Shutdown call that
        /// finds _shutDown already set.
        /// </summary>
        private int _shutdownResult;

        /// <summary>
        /// Native adapter entry points, all cdecl. Text inputs are byte arrays from StrToByteArray,
        /// and output buffers are allocated by the caller with their size passed alongside. This
        /// class treats an Int32 result of 0 as success.
        /// </summary>
        [DllImport(ADAPTER_DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 InitializeVMSAdapter(
                byte[] inPluginPath);

        [DllImport(ADAPTER_DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 ShutdownVMSAdapter();

        [DllImport(ADAPTER_DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 InitializePlugin(
                byte[] inVMSPluginGUID,
                byte[] inVMSConnectionInfoXML);

        [DllImport(ADAPTER_DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 GetVMSPluginsList(
                Int32 outPluginsNamesAndGuidsXMLBufferSize,
                byte[] outPluginsNamesAndGuidsXML);

        [DllImport(ADAPTER_DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 GetVMSCamerasList(
                byte[] inVMSPluginGUID,
                Int32 inVMSCamerasListXMLBufferSize,
                byte[] outVMSCamerasListXML);

        [DllImport(ADAPTER_DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 GetRecordedFrames(
                byte[] inVMSPluginGUID,
                UInt32 CallerRequestID,
                byte[] inCameraID,
                Double inStartTimestamp,
                Double inEndTimestamp,
                byte[] JPEGBuffer,
                UInt32 JPEGBufferSize,
                OnNewFrameCallbackDelegate pfOnNewFrameCallback);

        [DllImport(ADAPTER_DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 StopCurrentPlayback(
                byte[] inVMSPluginGUID);

        [DllImport(ADAPTER_DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 GetLastErrorString(
                byte[] inVMSPluginGUID,
                Int32 inLastErrorStringBufferSize,
                byte[] outLastErrorString);

        [DllImport(ADAPTER_DLL, SetLastError = true, CallingConvention = CallingConvention.Cdecl)]
        private static extern Int32 GetRecordingProperties(
                byte[] inVMSPluginGUID,
                byte[] inCameraID,
                Int32 inRecordingDataXMLBufferSize,
                byte[] outVMSCamerasListXML);

        private VMSAdapterWrapper()
        {
        }

        /// <summary>
        /// The unlocked null test avoids taking the lock once the instance exists. The second test
        /// inside the lock stops two threads that both saw null from creating two instances.
        /// </summary>
        public static VMSAdapterWrapper Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_createInsanceLock)
                    {
                        if (_instance == null)
                        {
                            _instance = new VMSAdapterWrapper();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Returns 0 without a native call once an earlier call has succeeded. A nonzero native
        /// result leaves _initialized false, so the next call tries again. The flag is rechecked
        /// inside the lock, so concurrent first callers make only one native call.
        /// </summary>
        public int InitializeVMSAdapter()
        {
            if (!_initialized)
            {
                lock (_initializeationLock)
                {
                    if (!_initialized)
                    {
                        // The adapter is always pointed at the relative path "plugins".
                        byte[] pluginPath = StrToByteArray("plugins");
                        var res = InitializeVMSAdapterWrapper(pluginPath);
                        if (res == 0)
                        {
                            _initialized = true;
                        }
                        // The native result is passed back unchanged, so a caller sees the
                        // adapter's own error code on failure.
                        return res;
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Skips the native call and returns 0 when vmsId is already the connected one. Otherwise
        /// it initializes the plugin under the shared lock and records vmsId only on result 0, so a
        /// failure keeps the previous id. Example: after a successful call for vmsId 3, a call for
        /// 3 returns 0 at once. A call for 5 goes native and, on 0, replaces 3.
        /// </summary>
        public int InitializePlugin(int vmsId, string pluginGuid, string connectionXml)
        {
            if (_connectedToVms != vmsId)
            {
                lock (_initializeationLock)
                {
                    if (_connectedToVms != vmsId)
                    {
                        var res = InitializePluginWrapper(
                                StrToByteArray(pluginGuid),
                                StrToByteArray(connectionXml));
                        if (res == 0)
                        {
                            _connectedToVms = vmsId;
                        }
                        return res;
                    }
                    return 0;
                }
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Runs the native shutdown at most once. _shutDown is set before the native call, so
        /// ShuttingDown already reads true while teardown runs and a failed shutdown is not
        /// retried. Later callers get the stored result.
        /// </summary>
        public int Shutdown()
        {
            if (!_shutDown)
            {
                lock (_shutDownLock)
                {
                    if (!_shutDown)
                    {
                        _shutDown = true;
                        _shutdownResult = ShutdownVMSAdapterWrapper();
                    }
                }
            }
            return _shutdownResult;
        }

        /// <summary>
        /// Compares against the last successful plugin initialization only; it does not ask the
        /// native side.
        /// </summary>
        public bool ConnectedToVms(int vmsId)
        {
            return _connectedToVms == vmsId;
        }

        /// <summary>
        /// Post-increment returns the current value and then advances it, giving 100, 101, 102 in
        /// turn.
        /// </summary>
        public uint NextRequestId { get { return _requestId++; } }

        public bool ShuttingDown
        {
            // Becomes true at the start of Shutdown, before the native teardown has finished.
            get { return _shutDown; }
        }

        #region Wrappter to PInovke calls

        /// <summary>
        /// Calls the native function directly when already on an MTA thread. Otherwise it starts a
        /// new thread, which .NET places in the MTA by default, and Join blocks the caller until
        /// that thread has written result. The same pattern repeats in every wrapper below.
        /// </summary>
        private static Int32 InitializeVMSAdapterWrapper(byte[] inPluginPath)
        {
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.MTA)
            {
                s_log.Debug(string
                    .Format(
                        "VmsAdapter - InitializeVMSAdapter - is called from non MTA thread. Calling Thread Id: {0} , Apartment: {1}",
                        Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.GetApartmentState()));
                s_log.Debug("Changing the calling thread to MTA");

                Int32 result = -1;
                // The lambda captures inPluginPath and result. Result is read only after Join,
                // which makes the other thread's write visible here.
                Thread t = new Thread(() => { result = VMSAdapterWrapper.InitializeVMSAdapter(inPluginPath); });
                t.Start();
                t.Join();
                return result;
            }

            return VMSAdapterWrapper.InitializeVMSAdapter(inPluginPath);
        }

        /// <summary>
        /// Returns 0 with no native call when no adapter initialization has succeeded, as recorded
        /// by the static _initialized flag.
        /// </summary>
        private static Int32 ShutdownVMSAdapterWrapper()
        {
            if (!_initialized)
                return 0;

            // The apartment check comes after the _initialized test, so an uninitialized adapter
            // never starts a helper thread.
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.MTA)
            {
                s_log.Debug(string
                    .Format(
                        "VmsAdapter - ShutdownVMSAdapter - is called from non MTA thread. Calling Thread Id: {0} , Apartment: {1}",
                        Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.GetApartmentState()));
                s_log.Debug("Changing the calling thread to MTA");

                Int32 result = -1;
                Thread t = new Thread(() => { result = VMSAdapterWrapper.ShutdownVMSAdapter(); });
                t.Start();
                t.Join();
                return result;
            }

            return VMSAdapterWrapper.ShutdownVMSAdapter();
        }

        private static Int32 InitializePluginWrapper(byte[] inVMSPluginGUID, byte[] inVMSConnectionInfoXML)
        {
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.MTA)
            {
                s_log.Debug(string
                    .Format(
                        "VmsAdapter - InitializePlugin - is called from non MTA thread. Calling Thread Id: {0} , Apartment: {1}",
                        Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.GetApartmentState()));
                s_log.Debug("Changing the calling thread to MTA");

                Int32 result = -1;
                Thread t = new Thread(() => { result = VMSAdapterWrapper.InitializePlugin(inVMSPluginGUID, inVMSConnectionInfoXML); });
                t.Start();
                t.Join();
                return result;
            }

            return VMSAdapterWrapper.InitializePlugin(inVMSPluginGUID, inVMSConnectionInfoXML);
        }

        /// <summary>
        /// The public static wrappers from here on use no instance state or lock. They run whatever
        /// the values of _initialized, _connectedToVms or _shutDown.
        /// </summary>
        public static Int32 GetVMSPluginsListWrapper(
                Int32 outPluginsNamesAndGuidsXMLBufferSize,
                byte[] outPluginsNamesAndGuidsXML)
        {
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.MTA)
            {
                s_log.Debug(string
                    .Format(
                        "VmsAdapter - GetVMSPluginsList - is called from non MTA thread. Calling Thread Id: {0} , Apartment: {1}",
                        Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.GetApartmentState()));
                s_log.Debug("Changing the calling thread to MTA");

                Int32 result = -1;
                Thread t = new Thread(() => { result = VMSAdapterWrapper.GetVMSPluginsList(outPluginsNamesAndGuidsXMLBufferSize, outPluginsNamesAndGuidsXML); });
                t.Start();
                t.Join();
                return result;
            }

            return VMSAdapterWrapper.GetVMSPluginsList(outPluginsNamesAndGuidsXMLBufferSize, outPluginsNamesAndGuidsXML);

        }

        public static Int32 GetVMSCamerasListWrapper(
                byte[] inVMSPluginGUID,
                Int32 inVMSCamerasListXMLBufferSize,
                byte[] outVMSCamerasListXML)
        {
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.MTA)
            {
                s_log.Debug(string
                    .Format(
                        "VmsAdapter - GetVMSCamerasList - is called from non MTA thread. Calling Thread Id: {0} , Apartment: {1}",
                        Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.GetApartmentState()));
                s_log.Debug("Changing the calling thread to MTA");

                Int32 result = -1;
                Thread t = new Thread(() => { result = VMSAdapterWrapper.GetVMSCamerasList(inVMSPluginGUID, inVMSCamerasListXMLBufferSize, outVMSCamerasListXML); });
                t.Start();
                t.Join();
                return result;
            }

            return VMSAdapterWrapper.GetVMSCamerasList(inVMSPluginGUID, inVMSCamerasListXMLBufferSize, outVMSCamerasListXML);
        }

        /// <summary>
        /// The delegate and JPEGBuffer pass through unchanged. When the caller is not MTA, the
        /// native call runs on the helper thread while the caller stays blocked in Join for its
        /// whole length, so the delegate and buffer remain referenced by the caller's frame
        /// throughout.
        /// </summary>
        public static Int32 GetRecordedFramesWrapper(
                byte[] inVMSPluginGUID,
                UInt32 CallerRequestID,
                byte[] inCameraID,
                Double inStartTimestamp,
                Double inEndTimestamp,
                byte[] JPEGBuffer,
                UInt32 JPEGBufferSize,
                OnNewFrameCallbackDelegate pfOnNewFrameCallback)
        {
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.MTA)
            {
                s_log.Debug(string
                    .Format(
                        "VmsAdapter - GetRecordedFrames - is called from non MTA thread. Calling Thread Id: {0} , Apartment: {1}",
                        Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.GetApartmentState()));
                s_log.Debug("Changing the calling thread to MTA");

                Int32 result = -1;
                Thread t = new Thread(() => { result = VMSAdapterWrapper.GetRecordedFrames(inVMSPluginGUID, CallerRequestID, inCameraID, inStartTimestamp, inEndTimestamp, JPEGBuffer, JPEGBufferSize, pfOnNewFrameCallback); });
                t.Start();
                t.Join();
                return result;
            }

            return VMSAdapterWrapper.GetRecordedFrames(inVMSPluginGUID, CallerRequestID, inCameraID, inStartTimestamp, inEndTimestamp, JPEGBuffer, JPEGBufferSize, pfOnNewFrameCallback);
        }

        /// <summary>
        /// Follows the same MTA pattern with only the plugin GUID bytes as input.
        /// </summary>
        public static Int32 StopCurrentPlaybackWrapper(
                byte[] inVMSPluginGUID)
        {
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.MTA)
            {
                s_log.Debug(string
                    .Format(
                        "VmsAdapter - StopCurrentPlayback - is called from non MTA thread. Calling Thread Id: {0} , Apartment: {1}",
                        Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.GetApartmentState()));
                s_log.Debug("Changing the calling thread to MTA");

                Int32 result = -1;
                Thread t = new Thread(() => { result = VMSAdapterWrapper.StopCurrentPlayback(inVMSPluginGUID); });
                t.Start();
                t.Join();
                return result;
            }

            return VMSAdapterWrapper.StopCurrentPlayback(inVMSPluginGUID);
        }

        /// <summary>
        /// The error text lands in the caller's outLastErrorString buffer, and the caller must
        /// decode it itself. This wrapper returns only the Int32 status.
        /// </summary>
        public static Int32 GetLastErrorStringWrapper(
                byte[] inVMSPluginGUID,
                Int32 inLastErrorStringBufferSize,
                byte[] outLastErrorString)
        {
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.MTA)
            {
                s_log.Debug(string
                    .Format(
                        "VmsAdapter - GetLastErrorString - is called from non MTA thread. Calling Thread Id: {0} , Apartment: {1}",
                        Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.GetApartmentState()));
                s_log.Debug("Changing the calling thread to MTA");

                Int32 result = -1;
                Thread t = new Thread(() => { result = VMSAdapterWrapper.GetLastErrorString(inVMSPluginGUID, inLastErrorStringBufferSize, outLastErrorString); });
                t.Start();
                t.Join();
                return result;
            }

            return VMSAdapterWrapper.GetLastErrorString(inVMSPluginGUID, inLastErrorStringBufferSize, outLastErrorString);
        }

        public static Int32 GetRecordingPropertiesWrapper(
                byte[] inVMSPluginGUID,
                byte[] inCameraID,
                Int32 inRecordingDataXMLBufferSize,
                byte[] outVMSCamerasListXML)
        {
            if (Thread.CurrentThread.GetApartmentState() != ApartmentState.MTA)
            {
                s_log.Debug(string
                    .Format(
                        "VmsAdapter - GetRecordingProperties - is called from non MTA thread. Calling Thread Id: {0} , Apartment: {1}",
                        Thread.CurrentThread.ManagedThreadId, Thread.CurrentThread.GetApartmentState()));
                s_log.Debug("Changing the calling thread to MTA");

                Int32 result = -1;
                Thread t = new Thread(() => { result = VMSAdapterWrapper.GetRecordingProperties(inVMSPluginGUID, inCameraID, inRecordingDataXMLBufferSize, outVMSCamerasListXML); });
                t.Start();
                t.Join();
                return result;
            }

            return VMSAdapterWrapper.GetRecordingProperties(inVMSPluginGUID, inCameraID, inRecordingDataXMLBufferSize, outVMSCamerasListXML);
        }
        #endregion
        /// <summary>
        /// Null and empty strings both map to null, so the native side receives a null pointer
        /// rather than a lone NUL. Example: "abc" becomes the four bytes 0x61 0x62 0x63 0x00.
        /// </summary>
        public static byte[] StrToByteArray(string str)
        {
            if (String.IsNullOrEmpty(str))
            {
                return null;
            }
            // ASCIIEncoding replaces any character above 0x7F with '?', so non-ASCII GUIDs, camera
            // ids or XML reach the native side altered. The native inputs take no length, so the
            // bytes end with a NUL.
            ASCIIEncoding encoding = new ASCIIEncoding();
            return encoding.GetBytes(str + "\0");
        }
    }
}
