using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace VideoOS.Sdk.SystemInformation.ComInterfaces
{
    /// <summary>
    /// This interface is the interface to the SDK developer for exporting recorded data to AVI files or to a database.
    /// </summary>
    [ComVisible(true), 
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch), 
    Guid("3B54791F-ABE3-4be8-8B72-340796F25EB9")]
    public interface IExporter
    {
        /// <summary>
        /// Gets the progress of the current export.
        /// </summary>
        int Progress { get; }

        /// <summary>
        /// Gets the code of the last error.
        /// </summary>
        int LastError { get; }

        /// <summary>
        /// Gets the text of the last error.
        /// </summary>
        string LastErrorString { get; }

        /// <summary>
        /// Starts an export of a camera and an audio device to an AVI file.
        /// </summary>
        /// <param name="start">Start of the exported period.</param>
        /// <param name="end">End of the exported period.</param>
        /// <param name="cam">The camera to export.</param>
        /// <param name="aud">The audio device to export.</param>
        /// <param name="filename">The file to export to.</param>
        /// <returns>True if the export was started.</returns>
        bool StartExportAvi(DateTime start, DateTime end, Camera cam, AudioDevice aud, string filename);

        /// <summary>
        /// Starts an export of a camera and an audio device to an AVI file with the given video and audio settings.
        /// </summary>
        /// <param name="start">Start of the exported period.</param>
        /// <param name="end">End of the exported period.</param>
        /// <param name="cam">The camera to export.</param>
        /// <param name="aud">The audio device to export.</param>
        /// <param name="filename">The file to export to.</param>
        /// <param name="timestamp">Whether to add time stamps to the images.</param>
        /// <param name="codec">The video codec.</param>
        /// <param name="framerate">The frame rate.</param>
        /// <param name="width">The image width.</param>
        /// <param name="height">The image height.</param>
        /// <param name="channels">The number of audio channels.</param>
        /// <param name="audiorate">The audio sample rate.</param>
        /// <param name="audiobps">The audio bits per sample.</param>
        /// <param name="zx1">Left of the exported image area.</param>
        /// <param name="zy1">Top of the exported image area.</param>
        /// <param name="zx2">Right of the exported image area.</param>
        /// <param name="zy2">Bottom of the exported image area.</param>
        /// <returns>True if the export was started.</returns>
        bool StartExportAvi(DateTime start, DateTime end, Camera cam, AudioDevice aud, string filename, bool timestamp, string codec, int framerate, int width, int height, int channels, int audiorate, int audiobps, int zx1, int zy1, int zx2, int zy2);

        /// <summary>
        /// Starts an export of cameras and audio devices to a database.
        /// </summary>
        /// <param name="start">Start of the exported period.</param>
        /// <param name="end">End of the exported period.</param>
        /// <param name="cam">The cameras to export.</param>
        /// <param name="aud">The audio devices to export.</param>
        /// <param name="path">The folder to export to.</param>
        /// <returns>True if the export was started.</returns>
        bool StartExportDatabase(DateTime start, DateTime end, List<Camera> cam, List<AudioDevice> aud, string path);

        /// <summary>
        /// Starts an export of cameras and audio devices to a database with the given settings.
        /// </summary>
        /// <param name="start">Start of the exported period.</param>
        /// <param name="end">End of the exported period.</param>
        /// <param name="cam">The cameras to export.</param>
        /// <param name="aud">The audio devices to export.</param>
        /// <param name="path">The folder to export to.</param>
        /// <param name="compress">Whether to compress the exported data.</param>
        /// <param name="encrypt">Whether to encrypt the exported data.</param>
        /// <param name="password">The password used for encryption.</param>
        /// <param name="viewerpath">Paths of viewer files to include.</param>
        /// <returns>True if the export was started.</returns>
        bool StartExportDatabase(DateTime start, DateTime end, List<Camera> cam, List<AudioDevice> aud, string path, bool compress, bool encrypt, string password, string[] viewerpath);

        /// <summary>
        /// Cancels the current export.
        /// </summary>
        void Cancel();

        /// <summary>
        /// Ends the current export.
        /// </summary>
        void EndExport();

        /// <summary>
        /// Initializes the database export library.
        /// </summary>
        void InitExportDatabaseLibrary();

        /// <summary>
        /// Uninitializes the database export library.
        /// </summary>
        void UninitExportDatabaseLibrary();

        /// <summary>
        /// Initializes the AVI export library.
        /// </summary>
        void InitExportAviLibrary();

        /// <summary>
        /// Uninitializes the AVI export library.
        /// </summary>
        void UninitExportAviLibrary();
    }
}
