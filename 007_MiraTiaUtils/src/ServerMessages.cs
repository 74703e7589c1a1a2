using System;
using System.Windows;

namespace MiraTia.Utils
{
    /// <summary>
    /// Worker server messages that should be interpreted and displayed to user.
    /// </summary>
    public static class ServerMessages
    {
        #region Plugin framework error codes.

        /// <summary>
        /// Not Implemented yet.
        /// </summary>
        public const int VI_NOTIMPL = unchecked((int)0x80004001);

        /// <summary>
        /// Catastrophic Unexpected failure.
        /// </summary>
        public const int VI_UNEXPECTED = unchecked((int)0x8000FFFF);

        /// <summary>
        /// Not enough memory.
        /// </summary>
        public const int VI_OUTOFMEMORY = unchecked((int)0x8007000E);

        /// <summary>
        /// A parameter is invalid.
        /// </summary>
        public const int VI_INVALID_PARAMETER = unchecked((int)0x80070057);

        /// <summary>
        /// No such interface supported.
        /// </summary>
        public const int VI_NOINTERFACE = unchecked((int)0x80004002);

        /// <summary>
        /// Invalid pointer.
        /// </summary>
        public const int VI_POINTER = unchecked((int)0x80004003);

        /// <summary>
        /// Invalid handle.
        /// </summary>
        public const int VI_HANDLE = unchecked((int)0x80070006);

        /// <summary>
        /// Operation aborted.
        /// </summary>
        public const int VI_ABORT = unchecked((int)0x80004004);

        /// <summary>
        /// Unspecified failure.
        /// </summary>
        public const int VI_FAIL = unchecked((int)0x80004005);

        /// <summary>
        /// Do Not Use.
        /// </summary>
        public const int VI_IGNORE = unchecked((int)0x80000006);

        /// <summary>
        /// Operation is successful.
        /// </summary>
        public const int VI_OK = 0x00000000;

        /// <summary>
        /// An XML document is invalid.
        /// </summary>
        public const int VI_INVALID_XML = unchecked((int)0xA0000001);

        /// <summary>
        /// Indicates that a property doesn't have the expected value.
        /// </summary>
        public const int VI_INVALID_DATA = unchecked((int)0xA0000002);

        /// <summary>
        /// An operation returns no data.
        /// </summary>
        public const int VI_FOUND_NONE = unchecked((int)0xA0000003);

        /// <summary>
        /// An object is not initialized.
        /// </summary>
        public const int VI_NOT_INITIALIZED = unchecked((int)0xA0000004);

        /// <summary>
        /// An object is already initialized.
        /// </summary>
        public const int VI_ALREADY_INITIALIZED = unchecked((int)0xA0000005);

        /// <summary>
        /// Failed to load plugins mechanism because at least 2 plugin factories found.
        /// </summary>
        public const int VI_FAILED_TO_OPEN_PLUGINS_FACTORY = unchecked((int)0xA0000006);

        /// <summary>
        /// Failed to create instance of strongly typed plugin.
        /// </summary>
        public const int VI_FAILED_TO_CREATE_PLUGIN = unchecked((int)0xA0000007);

        /// <summary>
        /// Assembly is not a VMS adapter plugin and can not be cast to needed type.
        /// </summary>
        public const int VI_NOT_A_VMS_ADAPTER_PLUGIN = unchecked((int)0xA0000008);

        /// <summary>
        /// Buffer supplied is not big enough.
        /// </summary>
        public const int VI_BUFFER_TOO_SMALL = unchecked((int)0xA0000009);

        /// <summary>
        /// Error occurred during libs initialization.
        /// </summary>
        public const int VI_VENDOR_API_INIT_ERROR = unchecked((int)0xA000000A);

        /// <summary>
        /// VMS plugin can't initialize VMS SDK object.
        /// </summary>
        public const int VI_FAILED_TO_CONNECT = unchecked((int)0xA000000B);

        /// <summary>
        /// Unable to convert time.
        /// </summary>
        public const int VI_TIME_ERROR = unchecked((int)0xA000000C);

        /// <summary>
        /// Unable to logon to the vms partner server.
        /// </summary>
        public const int VI_LOGIN_FAIL = unchecked((int)0xA000000D);

        /// <summary>
        /// Failed to launch external executable.
        /// </summary>
        public const int VI_FAILED_TO_LAUNCH_EXTERNAL_EXE = unchecked((int)0xA000000E);

        /// <summary>
        /// External executable returned failure.
        /// </summary>
        public const int VI_EXTERNAL_EXE_FAILED = unchecked((int)0xA000000F);

        /// <summary>
        /// Directshow graph failed to stop withing allotted timeframe.
        /// </summary>
        public const int VI_STUCK_DIRECTSHOW_GRAPH = unchecked((int)0xA0000010);

        /// <summary>
        /// Too many directshow graphs are stuck will not attempt to create more.
        /// </summary>
        public const int VI_TOO_MANY_STUCK_DIRECTSHOW_GRAPHS = unchecked((int)0xA0000011);

        /// <summary>
        /// Failed to create new thread/task for background job or pipeline thread.
        /// </summary>
        public const int VI_FAILED_TO_CREATE_THREAD = unchecked((int)0xA0000012);

        /// <summary>
        /// Failed to create directshow graph.
        /// </summary>
        public const int VI_FAILED_TO_CREATE_GRAPH = unchecked((int)0xA0000013);

        /// <summary>
        /// Failed to add source to directshow graph.
        /// </summary>
        public const int VI_FAILED_TO_ADD_GRAPH_SOURCE = unchecked((int)0xA0000014);

        /// <summary>
        /// Failed to render directshow graph.
        /// </summary>
        public const int VI_FAILED_TO_RENDER_GRAPH = unchecked((int)0xA0000015);

        /// <summary>
        /// Unsupported Frame format.
        /// </summary>
        public const int VI_UNSUPPORTED_FRAME_FORMAT = unchecked((int)0xA0000016);

        /// <summary>
        /// Unsupported Media file no graph created. So cannot get length or others.
        /// </summary>
        public const int VI_UNSUPPORTED_MEDIA_NO_GRAPH = unchecked((int)0xA0000017);

        /// <summary>
        /// Permission denied.
        /// </summary>
        public const int VI_ACCESS_DENIED = unchecked((int)0xA0000018);

        /// <summary>
        /// DirectShow file source filter not registered
        /// </summary>
        public const int VI_UNREGISTERED_DIRECTSHOW_COMPONENT = unchecked((int)0xA0000019);

        /// <summary>
        /// Failed to create instance of directshow or vendor filter
        /// </summary>
        public const int VI_FAILED_TO_CREATE_INSTANCE = unchecked((int)0xA000001A);

        /// <summary>
        /// Failed to jump to offset in media file
        /// </summary>
        public const int VI_FAILED_TO_JUMP_TO_OFFSET_IN_FILE = unchecked((int)0xA000001B);

        /// <summary>
        /// Failed to run graph
        /// </summary>
        public const int VI_FAILED_TO_RUN_GRAPH = unchecked((int)0xA000001C);

        /// <summary>
        /// Failed to load file for playback
        /// </summary>
        public const int VI_FAILED_TO_LOAD_FILE_FOR_PLAYBACK = unchecked((int)0xA000001D);

        /// <summary>
        /// Exception while connecting.
        /// </summary>
        public const int VI_EXCEPTION_CONNECT = unchecked((int)0xB0000001);

        /// <summary>
        /// No frame received within a minute.
        /// </summary>
        public const int VI_NO_FRAME_IN_A_MIN = unchecked((int)0xB0000002);

        /// <summary>
        /// Exception while retrieving cameras.
        /// </summary>
        public const int VI_EXCEPTION_RET_CAMERAS = unchecked((int)0xB0000003);

        /// <summary>
        /// No cameras found.
        /// </summary>
        public const int VI_NO_CAMERAS = unchecked((int)0xB0000004);

        #endregion


        /// <summary>
        /// Maps a worker server result code to a localized message for the user. Any code without a
        /// case, including VI_OK, gives an empty string. A case whose resource key is missing from
        /// the .resx gives null, because ResourceManager.GetString returns null for an unknown
        /// name. The text follows the current UI culture unless ServerMsgResource.Culture is set.
        /// </summary>
        public static string GetMessage(int result)
        {
            string message = string.Empty;
            // Every case label is a const, so two codes with the same value would not compile.
            // Each new code needs a unique value, a case here and a matching resource string.
            switch (result)
            {
                //Microsoft COM Error codes.
                case VI_NOTIMPL:
                    // The server sends these as signed 32-bit values. The constants use unchecked
                    // casts so that hex values above int.MaxValue wrap to the same negative
                    // number. For example, 0x80004001 is 2147500033, which wraps to 2147500033 -
                    // 4294967296 = -2147467263, and that is the value this case matches.
                    message = ServerMsgResource.ERR_NOTIMPL;
                    break;
                case VI_UNEXPECTED:
                    message = ServerMsgResource.ERR_UNEXPECTED;
                    break;
                case VI_OUTOFMEMORY:
                    message = ServerMsgResource.ERR_OUTOFMEMORY;
                    break;
                case VI_INVALID_PARAMETER:
                    message = ServerMsgResource.ERR_INVALID_PARAMETER;
                    break;
                case VI_NOINTERFACE:
                    message = ServerMsgResource.ERR_NOINTERFACE;
                    break;
                case VI_POINTER:
                    message = ServerMsgResource.ERR_POINTER;
                    break;
                case VI_HANDLE:
                    message = ServerMsgResource.ERR_HANDLE;
                    break;
                case VI_ABORT:
                    message = ServerMsgResource.ERR_ABORT;
                    break;
                case VI_FAIL:
                    message = ServerMsgResource.ERR_FAIL;
                    break;
                // This code has a case and a resource string of its own, so it shows a message
                // like any other error instead of falling to the empty default.
                case VI_IGNORE:
                    message = ServerMsgResource.ERR_IGNORE;
                    break;
                    
                    //savvi codes.

                case VI_INVALID_XML:
                    // These codes are numbered one after another from 0xA0000001. A new code in
                    // this group should take the next free value so it does not collide with an
                    // existing case.
                    message = ServerMsgResource.ERR_INVALID_XML;
                    break;
                case VI_INVALID_DATA:
                    message = ServerMsgResource.ERR_INVALID_DATA;
                    break;
                case VI_FOUND_NONE:
                    message = ServerMsgResource.ERR_FOUND_NONE;
                    break;
                case VI_NOT_INITIALIZED:
                    message = ServerMsgResource.ERR_NOT_INITIALIZED;
                    break;
                case VI_ALREADY_INITIALIZED:
                    message = ServerMsgResource.ERR_ALREADY_INITIALIZED;
                    break;
                case VI_FAILED_TO_OPEN_PLUGINS_FACTORY:
                    message = ServerMsgResource.ERR_FAILED_TO_OPEN_PLUGINS_FACTORY;
                    break;
                case VI_FAILED_TO_CREATE_PLUGIN:
                    message = ServerMsgResource.ERR_FAILED_TO_CREATE_PLUGIN;
                    break;
                case VI_NOT_A_VMS_ADAPTER_PLUGIN:
                    message = ServerMsgResource.ERR_NOT_A_VMS_ADAPTER_PLUGIN;
                    break;
                case VI_BUFFER_TOO_SMALL:
                    message = ServerMsgResource.ERR_BUFFER_TOO_SMALL;
                    break;
                case VI_VENDOR_API_INIT_ERROR:
                    message = ServerMsgResource.ERR_VENDOR_API_INIT_ERROR;
                    break;
                case VI_FAILED_TO_CONNECT:
                    message = ServerMsgResource.ERR_FAILED_TO_CONNECT;
                    break;
                case VI_TIME_ERROR:
                    message = ServerMsgResource.ERR_TIME_ERROR;
                    break;
                case VI_LOGIN_FAIL:
                    message = ServerMsgResource.ERR_LOGIN_FAIL;
                    break;
                case VI_FAILED_TO_LAUNCH_EXTERNAL_EXE:
                    message = ServerMsgResource.ERR_FAILED_TO_LAUNCH_EXTERNAL_EXE;
                    break;
                case VI_EXTERNAL_EXE_FAILED:
                    message = ServerMsgResource.ERR_EXTERNAL_EXE_FAILED;
                    break;
                case VI_STUCK_DIRECTSHOW_GRAPH:
                    message = ServerMsgResource.ERR_STUCK_DIRECTSHOW_GRAPH;
                    break;
                case VI_TOO_MANY_STUCK_DIRECTSHOW_GRAPHS:
                    message = ServerMsgResource.ERR_TOO_MANY_STUCK_DIRECTSHOW_GRAPHS;
                    break;
                case VI_FAILED_TO_CREATE_THREAD:
                    message = ServerMsgResource.ERR_FAILED_TO_CREATE_THREAD;
                    break;
                case VI_FAILED_TO_CREATE_GRAPH:
                    message = ServerMsgResource.ERR_FAILED_TO_CREATE_GRAPH;
                    break;
                case VI_FAILED_TO_ADD_GRAPH_SOURCE:
                    message = ServerMsgResource.ERR_FAILED_TO_ADD_GRAPH_SOURCE;
                    break;
                case VI_FAILED_TO_RENDER_GRAPH:
                    message = ServerMsgResource.ERR_FAILED_TO_RENDER_GRAPH;
                    break;
                case VI_UNSUPPORTED_FRAME_FORMAT:
                    message = ServerMsgResource.ERR_UNSUPPORTED_FRAME_FORMAT;
                    break;
                case VI_UNSUPPORTED_MEDIA_NO_GRAPH:
                    message = ServerMsgResource.ERR_UNSUPPORTED_MEDIA_NO_GRAPH;
                    break;
                case VI_ACCESS_DENIED:
                    message = ServerMsgResource.ERR_ACCESS_DENIED;
                    break;
                case VI_UNREGISTERED_DIRECTSHOW_COMPONENT:
                    message = ServerMsgResource.ERR_UNREGISTERED_DIRECTSHOW_COMPONENT;
                    break;
                case VI_FAILED_TO_CREATE_INSTANCE:
                    message = ServerMsgResource.ERR_FAILED_TO_CREATE_INSTANCE;
                    break;
                case VI_FAILED_TO_JUMP_TO_OFFSET_IN_FILE:
                    message = ServerMsgResource.ERR_FAILED_TO_JUMP_TO_OFFSET_IN_FILE;
                    break;
                case VI_FAILED_TO_RUN_GRAPH:
                    message = ServerMsgResource.ERR_FAILED_TO_RUN_GRAPH;
                    break;
                case VI_FAILED_TO_LOAD_FILE_FOR_PLAYBACK:
                    // This code's resource key starts with VI_ where the others start with ERR_.
                    // The key has to stay the same as the generated property name, or the lookup
                    // breaks.
                    message = ServerMsgResource.VI_FAILED_TO_LOAD_FILE_FOR_PLAYBACK;
                    break;
                // Codes from 0xB0000001 upward form a separate group for camera connection and
                // retrieval. They are matched exactly like the others, with no range check.
                case VI_EXCEPTION_CONNECT:
                    message = ServerMsgResource.ERR_EXCEPTION_CONNECT;
                    break;
                case VI_NO_FRAME_IN_A_MIN:
                    message = ServerMsgResource.ERR_NO_FRAME_IN_A_MIN;
                    break;
                case VI_EXCEPTION_RET_CAMERAS:
                    message = ServerMsgResource.ERR_EXCEPTION_RET_CAMERAS;
                    break;
                case VI_NO_CAMERAS:
                    message = ServerMsgResource.ERR_NO_CAMERAS;
                    break;
                // An unknown or success code leaves the message empty, so callers can test for an
                // empty string to decide whether there is anything to show.
                default:
                    break;
            }

            return message;
        }

    }
}
