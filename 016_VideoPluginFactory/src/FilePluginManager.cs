/*
 * Wraps a single file-based video plugin behind the manager's base type. The constructor stores
 * one FileVideoPlugin under key 0 of MyVideoPluginsDictionary and subscribes to its four events.
 * Every public member casts that entry back and delegates to it, while plugin events are re-raised
 * through the manager's own events, so callers subscribe here rather than on the plugin. After
 * ShutdownPlugin, calls still reach the plugin but none of its events are forwarded.
 */
using BaseVideoPlugin;
using System;
using System.Collections.Generic;
using FileVideoPlugin;
using log4net;
using System.Windows;

namespace VideoPluginFactory
{
	public class FilePluginManager : BasePluginManager
	{
		/// <summary>
		/// Re-raised with the manager as sender; the other three events keep the plugin's original
		/// sender.
		/// </summary>
		public event BaseVideoPlugin.EventImageReadyEventHandler EventImageReady;
		public event VideoReadyEventHandler VideoReady;			
		/// <summary>
		/// Resolves to the ExportImageHandler declared in this namespace, not BaseVideoPlugin's,
		/// because the enclosing namespace is searched before using directives; both take (object,
		/// ExportImageArgs), so the forwarder can pass its arguments straight through.
		/// </summary>
		public event ExportImageHandler ExportImage;
		public event BaseVideoPlugin.EndExportHandler EndExport;
		
		public FilePluginManager():base()
		{
		    // Key 0 must hold a FileVideoPlugin: every member below casts
		    // MyVideoPluginsDictionary[0] to that type, so another type there throws
		    // InvalidCastException and a missing key throws KeyNotFoundException.
		    MyVideoPluginsDictionary = new Dictionary<int, BasePlugin>();
            MyVideoPluginsDictionary.Add(0, new FileVideoPlugin.FileVideoPlugin());
			// Runs after the plugin is stored, since Regiser reads it back from key 0.
			Regiser();

		}
		private void Regiser()
		{
		    FileVideoPlugin.FileVideoPlugin MyFilePlugin = (FileVideoPlugin.FileVideoPlugin)MyVideoPluginsDictionary[0];

            MyFilePlugin.VideoReady += new FileVideoPlugin.VideoReadyEventHandler(MyFilePlugin_VideoReady);
            MyFilePlugin.ExportImage += new BaseVideoPlugin.ExportImageHandler(MyFilePlugin_ExportImage);
            MyFilePlugin.EndExport += new EventHandler(MyFilePlugin_EndExport);
            MyFilePlugin.EventImageReady += new BaseVideoPlugin.EventImageReadyEventHandler(MyFilePlugin_EventImageReady);
		}
        /// <summary>
        /// Removal works with freshly created delegates because delegates over the same target and
        /// method compare equal; while subscribed, the plugin holds references back to this
        /// manager.
        /// </summary>
        private void UnRegiser()
		{
		    FileVideoPlugin.FileVideoPlugin MyFilePlugin = (FileVideoPlugin.FileVideoPlugin)MyVideoPluginsDictionary[0];

            MyFilePlugin.VideoReady -= new FileVideoPlugin.VideoReadyEventHandler(MyFilePlugin_VideoReady);
            MyFilePlugin.ExportImage -= new BaseVideoPlugin.ExportImageHandler(MyFilePlugin_ExportImage);
            MyFilePlugin.EndExport -= new EventHandler(MyFilePlugin_EndExport);
            MyFilePlugin.EventImageReady -= new BaseVideoPlugin.EventImageReadyEventHandler(MyFilePlugin_EventImageReady);
		}
		void MyFilePlugin_EventImageReady(object sender, EventImageDataEventArgs args)
		{
            // With no subscribers the event is dropped; the same null check guards each forwarder
            // below.
            if (EventImageReady != null)
            {
                EventImageReady(this, args);
            }
		}
		void MyFilePlugin_EndExport(object sender, EventArgs e)
		{
            if (EndExport != null)
            {
                // The plugin's plain EventArgs is replaced by EndExportArgs(true), so subscribers
                // always receive true here whatever the plugin passed.
                EndExport(sender, new EndExportArgs(true));
            }
		}
        void MyFilePlugin_ExportImage(object sender, ExportImageArgs args)
		{
            if (ExportImage != null)
            {
                ExportImage(sender, args);
            }
		}
		void MyFilePlugin_VideoReady(object sender, VideoReadyEventArgs args)
		{
            if (VideoReady != null)
            {
                VideoReady(sender, args);
            }
		}

        /// <summary>
        /// This and the members below are pass-throughs to the plugin at key 0 and add no checks of
        /// their own.
        /// </summary>
        public uint GetEventOffset(AVIFileThumbQuery query)
        {
            FileVideoPlugin.FileVideoPlugin MyFilePlugin = (FileVideoPlugin.FileVideoPlugin)MyVideoPluginsDictionary[0];

            return MyFilePlugin.GetEventOffset(query);
        }
        public void GetThumbnails(List<AVIFileThumbQuery> times)
        {
            FileVideoPlugin.FileVideoPlugin MyFilePlugin = (FileVideoPlugin.FileVideoPlugin)MyVideoPluginsDictionary[0];

            MyFilePlugin.GetThumbnails(times);
        }
        public string MJPEGRecorderHistoryFile
        {
            set
            {
                FileVideoPlugin.FileVideoPlugin MyFilePlugin = (FileVideoPlugin.FileVideoPlugin)MyVideoPluginsDictionary[0];

                MyFilePlugin.MJPEGRecorderHistoryFile = value;
            }
            get
            {
                FileVideoPlugin.FileVideoPlugin MyFilePlugin = (FileVideoPlugin.FileVideoPlugin)MyVideoPluginsDictionary[0];

                return MyFilePlugin.MJPEGRecorderHistoryFile;
            }
        }

        /// <summary>
        /// Stops the plugin's processing but leaves event forwarding attached; only ShutdownPlugin
        /// detaches it.
        /// </summary>
        public void StopProcessing()
        {
            FileVideoPlugin.FileVideoPlugin MyFilePlugin = (FileVideoPlugin.FileVideoPlugin)MyVideoPluginsDictionary[0];

            MyFilePlugin.StopProcessing();
        }

        public GetThumbnailsStatus GetThumbnailsStatus
        {
            set
            {
                FileVideoPlugin.FileVideoPlugin MyFilePlugin = (FileVideoPlugin.FileVideoPlugin)MyVideoPluginsDictionary[0];

                MyFilePlugin.GetThumbnailsStatus = value;
            }
            get
            {
                FileVideoPlugin.FileVideoPlugin MyFilePlugin = (FileVideoPlugin.FileVideoPlugin)MyVideoPluginsDictionary[0];

                return MyFilePlugin.GetThumbnailsStatus;
            }
        }

        public void StartPlayback(string CameraID, uint ampPort, DateTime start, DateTime finish)
        {
            FileVideoPlugin.FileVideoPlugin MyFilePlugin = (FileVideoPlugin.FileVideoPlugin)MyVideoPluginsDictionary[0];

            MyFilePlugin.StartPlayback(CameraID, ampPort, start, finish);
        }
        public void ExportVideoFromFileToFile(string baseFileName, DateTime start, DateTime finish, uint ampPort, TimeSpan? offlineSearchOffset)
        {
            FileVideoPlugin.FileVideoPlugin MyFilePlugin = (FileVideoPlugin.FileVideoPlugin)MyVideoPluginsDictionary[0];

            MyFilePlugin.ExportVideoFromFileToFile(baseFileName, start, finish, ampPort, offlineSearchOffset);
        }
        public Size GetVideoResolution(string fileName, double offset)
        { 
            FileVideoPlugin.FileVideoPlugin MyFilePlugin = (FileVideoPlugin.FileVideoPlugin)MyVideoPluginsDictionary[0];

            // The plugin method is named GetResolution; Size here is System.Windows.Size from the
            // WPF using.
            return MyFilePlugin.GetResolution(fileName, offset);
        }
        /// <summary>
        /// Only detaches the event forwarders; the plugin is not stopped by this call, and later
        /// calls still reach it.
        /// </summary>
        public void ShutdownPlugin()
        {
            UnRegiser();
        }
	}
}
