/*
 * Exports recorded video to an AVI file, either for an array of object metadata or for
 * video-summary segments with a total time. A constructor picks and sets up the export manager for
 * its input and proposes a time-stamped file name in the given folder. OK checks that the folder
 * is writable, shows the progress bar and starts the export. The manager reports back through
 * StartExport, ImageAdded, EndExport and ExportFailed, and the handlers post their control updates
 * to the window's dispatcher. IsExportStarted and IsCanceled_ decide whether Cancel closes the
 * window or stops a running export, and whether the end of an export reports a result or only
 * deletes the file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using PelnoNix.Client.Core.Controls;
using log4net;
using Microsoft.Win32;
using VideoPluginFactory;
using RalleBex.VideoViewer;
using RalleBex.Data;
using RalleBex.SearchControl.Properties;
using WPFUtils;
using System.Diagnostics;
using System.Windows.Threading;

namespace RalleBex.SearchControl
{
    public partial class ExportVideoWindow : DialogWindow
    {
        public static readonly DependencyProperty ClipPathProperty = DependencyProperty.Register("ClipPath", typeof(string), typeof(ExportVideoWindow), new UIPropertyMetadata(String.Empty));
        public static readonly DependencyProperty ProgressBarVisibilityProperty = DependencyProperty.Register("ProgressBarVisibility", typeof(Visibility), typeof(ExportVideoWindow), new UIPropertyMetadata());
        public static readonly DependencyProperty IncludeTrackingProperty = DependencyProperty.Register("IncludeTracking", typeof(bool?), typeof(ExportVideoWindow), new UIPropertyMetadata(true));
        public static readonly DependencyProperty OpenContFolderProperty = DependencyProperty.Register("OpenContFolder", typeof(bool?), typeof(ExportVideoWindow), new UIPropertyMetadata(true));
        public bool ShowBoundingBoxes { get; set; }

        private ILog s_log = LogManager.GetLogger(typeof(ExportVideoWindow));
        /// <summary>
        /// Used only to put the codec name into the error shown when the export file could not be
        /// opened.
        /// </summary>
        private const string CODEC_NAME = "DIVX";
        /// <summary>
        /// Folder from InitSettings, ending in a backslash, used as the starting folder of the
        /// Browse dialog.
        /// </summary>
        private string InitialExportDirectory_;
        private string FileName_;

        /// <summary>
        /// Stays null when neither metadata nor summary segments were given, because
        /// InitExportManager then returns early.
        /// </summary>
        private ExportVideoManagerBase ExportVideoManager_;
        /// <summary>
        /// True from OK until Cancel; it tells Cancel to stop the export rather than close the
        /// window.
        /// </summary>
        private bool IsExportStarted = false;
        /// <summary>
        /// Static, so every instance shares it: progress-bar units added per exported image, reset
        /// to 10 on OK and recomputed from the frame count on StartExport.
        /// </summary>
        private static double ExportStep_ = 10;
        private bool PlayMode = false;

        /// <summary>
        /// Set by Cancel; it makes the EndExport handler only delete the output file instead of
        /// reporting a result and closing.
        /// </summary>
        private bool IsCanceled_ = false;
        
        /// <summary>
        /// Any exception during setup is only logged, so the window can still appear partly
        /// initialised.
        /// </summary>
        public ExportVideoWindow(string path, BasePluginManager videoPluginMngr, List<VideoSummarySegment> videoSummarySegments, TimeSpan totalTime, uint videoExportOffsetFromStart, uint videoExportOffsetFromEnd, bool playMode)
        {
            try
            {
                InitializeComponent();

                PlayMode = playMode;
                InitExportManager(videoPluginMngr, null, videoSummarySegments, totalTime, videoExportOffsetFromStart, videoExportOffsetFromEnd);
                InitSettings(path);
            }
            catch (Exception exc)
            {
                this.s_log.Error("Load ExportVideoSummaryVideoWindow error :", exc);
            }
        }

        /// <summary>
        /// Summary segments are passed as null and the total time as zero, so InitExportManager
        /// takes the metadata branch when the array is not empty.
        /// </summary>
        public ExportVideoWindow(string path, BasePluginManager videoPluginMngr, ObjectMetaData[] mdList,  uint videoExportOffsetFromStart, uint videoExportOffsetFromEnd, bool playMode)
        {
            try 
            { 
                InitializeComponent();

                PlayMode = playMode;
                InitExportManager(videoPluginMngr, mdList, null, new TimeSpan(0), videoExportOffsetFromStart, videoExportOffsetFromEnd);
                InitSettings(path);
            }
            catch (Exception exc)
            {
                this.s_log.Error("Load ExportVideoWindow error :", exc);
            }
            
        }

        private void InitSettings(string exportFilePath)
        {
            IncludeTracking = true;
            OpenContFolder = true;

            // The invariant culture keeps the digits and separators of the time stamp fixed
            // whatever the user's locale; the milliseconds keep names apart for windows opened
            // within the same second.
            FileName_ = "VideoClip_" + DateTime.Now.ToString("dd_MM_yy__HH_mm_ss_fff", System.Globalization.CultureInfo.InvariantCulture) + ".avi";
            
            // A backslash is appended so the file name can be joined directly, e.g. C:\Exports
            // becomes C:\Exports\; an empty path stays empty, and ClipPath is then the bare file
            // name.
            if (exportFilePath.Length > 0 && exportFilePath.Substring(exportFilePath.Length - 1, 1) != "\\")
            {
                exportFilePath += "\\";
            }

            InitialExportDirectory_ = exportFilePath;
            ClipPath = exportFilePath + FileName_;

            // The progress bar stays hidden until OK starts the export.
            ProgressBarVisibility = Visibility.Hidden;
        }

      
        /// <summary>
        /// A non-empty metadata array wins over summary segments. The VMS id comes from the sensor
        /// of the first metadata item, or of the first metadata item of the first segment, which
        /// must itself be non-empty or First throws. With neither input the method returns with no
        /// manager and no event subscriptions.
        /// </summary>
        private void InitExportManager(BasePluginManager videoPluginMngr, ObjectMetaData[] mdList, List<VideoSummarySegment> videoSummarySegments, TimeSpan totalTime, uint videoExportOffsetFromStart, uint videoExportOffsetFromEnd)
        {
            int vmsId;

            if (mdList != null && mdList.Any())
            {
                vmsId = mdList[0].Sensor.VmsId;
                ExportVideoManager_ = new ExportVideoManager();
                ((ExportVideoManager)ExportVideoManager_).ExportMetaData = mdList;
            }
            else if (videoSummarySegments != null && videoSummarySegments.Any())
            {
                vmsId = videoSummarySegments.First().MetadataList.First().Sensor.VmsId;
                ExportVideoManager_ = new ExportVideoSummaryManager();
                ((ExportVideoSummaryManager)ExportVideoManager_).VideoSummarySegments = videoSummarySegments;
                ((ExportVideoSummaryManager)ExportVideoManager_).VideoSummaryExportTime = totalTime;
            }
            else
            {
                return;
            }

            ExportVideoManager_.VideoExportOffsetFromStart = videoExportOffsetFromStart;
            ExportVideoManager_.VideoExportOffsetFromEnd = videoExportOffsetFromEnd;

            ExportVideoManager_.Init(videoPluginMngr, vmsId);

            ExportVideoManager_.EndExport += new BaseVideoPlugin.EndExportHandler(ExportVideoManager__EndExport);
            ExportVideoManager_.StartExport += new ExportVideoManagerBase.StartExportHandler(ExportVideoManager__StartExport);
            ExportVideoManager_.ImageAdded += new EventHandler(ExportVideoManager__ImageAdded);
            ExportVideoManager_.ExportFailed += new EventHandler(ExportVideoManager__ExportFailed);
        }

        /// <summary>
        /// After the user dismisses the error, the export is finished with both flags false and the
        /// window closes; all of this runs on the window's thread.
        /// </summary>
        void ExportVideoManager__ExportFailed(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    UserMessage userMessage = new UserMessage(ImageType.Error,
                                                                Properties.Resources.CAPTION_ERROR,
                                                                Properties.Resources.MSG_EXPORT_ERROR);
                    userMessage.ShowDialog();
                    if (ExportVideoManager_ != null)
                    {
                        ExportVideoManager_.FinishVideoExport(false, false);
                    }
                    Close();
                }));
        }

        #region  --- public propeties ---

        public string ClipPath
        {
            get { return (string)GetValue(ClipPathProperty); }
            set { SetValue(ClipPathProperty, value); }
        }

        public Visibility ProgressBarVisibility
        {
            get { return (Visibility)GetValue(ProgressBarVisibilityProperty); }
            set { SetValue(ProgressBarVisibilityProperty, value); }
        }

        public bool? IncludeTracking
        {
            get { return (bool?)GetValue(IncludeTrackingProperty); }
            set { SetValue(IncludeTrackingProperty, value); }
        }

        public bool? OpenContFolder
        {
            get { return (bool?)GetValue(OpenContFolderProperty); }
            set { SetValue(OpenContFolderProperty, value); }
        }

        #endregion 

        #region  --- private functions ---

        /// <summary>
        /// Cancelling the dialog leaves ClipPath unchanged; with AddExtension set, .avi is added
        /// when the user types a name without an extension.
        /// </summary>
        private void btn_Browse_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.DefaultExt = "avi";
            saveFileDialog.Filter = "Avi files (*.avi)|*.avi|All files (*.*)|*.*";
            saveFileDialog.AddExtension = true;
            saveFileDialog.InitialDirectory = InitialExportDirectory_;
            saveFileDialog.FileName = FileName_;
            if (saveFileDialog.ShowDialog() == true)
            {
                ClipPath = saveFileDialog.FileName;
            }
        }

        /// <summary>
        /// Return true if Xvid codec is installed
        /// </summary>
        /// <returns></returns>
        private static bool IsInstalledXVID()
        {
            // Only the presence of the key under the current user is tested; none of its values
            // are read.
            RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\GNU\\XviD");
            return (key != null);
        }


        /// <summary>
        /// Process complete export file
        /// </summary>
        private void ExportVideoManager__EndExport(object sender, BaseVideoPlugin.EndExportArgs args)
        {
            // Without a cancel, three outcomes are checked in order: the export file was never
            // opened (reported as a codec problem and the file deleted), the export reported
            // failure, or success; each of them ends by closing the window. After a cancel the
            // file is only deleted and this handler does not close the window.
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
                {
                    if(IsCanceled_ == false)
                    {
                        if (ExportVideoManager_ != null && !ExportVideoManager_.IsOpenedExportFile)
                        {
                            string message = String.Format(Properties.Resources.MSG_DIVX_CODEC_ERROR, CODEC_NAME);
                            UserMessage userMessage = new UserMessage(ImageType.Error, Properties.Resources.CAPTION_ERROR, message);
                            userMessage.ShowDialog();

                            DeleteExportFile();
                        }
                        else if (!args.Success)
                        {
                            UserMessage userMessage = new UserMessage(ImageType.Error,
                                                                      Properties.Resources.CAPTION_ERROR,
                                                                      Properties.Resources.MSG_EXPORT_ERROR);
                            userMessage.ShowDialog();
                        }
                        else
                        {
                            string message = String.Format(Properties.Resources.MSG_SAVE_VIDEO, ClipPath);
                            s_log.Debug(message);

                            if (OpenContFolder == true)
                            {
                                // Quotes are stripped from the path and the whole path is
                                // re-quoted, so explorer gets it as one argument after /select and
                                // highlights the new file.
                                string argument = "/select, \"" + ClipPath.Replace("\"", String.Empty) + "\"";
                                System.Diagnostics.Process.Start("explorer.exe", argument);
                            }
                            else
                            {
                                UserMessage userMessage = new UserMessage(ImageType.Information, Properties.Resources.CAPTION_SAVE_VIDEO, message);
                                userMessage.ShowDialog();
                            }

                        }
                        this.Close();
                    }
                    else
                    {
                        DeleteExportFile();
                    }
                }));
        }

        /// <summary>
        /// Deletes the file named by the manager, not ClipPath; a failed delete is only logged.
        /// </summary>
        private void DeleteExportFile()
        {
            try
            {
                if (System.IO.File.Exists(ExportVideoManager_.VideoFileName))
                {
                    System.IO.File.Delete(ExportVideoManager_.VideoFileName);
                }
            }
            catch (Exception exc)
            {
                s_log.Error("Cannot delete export video file: " + ExportVideoManager_.VideoFileName, exc);
            }
        }

        /// <summary>
        /// Nothing starts unless CheckValidPath succeeds. Maximum is the bar's pixel width, so
        /// progress is counted in pixels: the first 10 are added at once and the rest is spread
        /// over the frames by SetProgressBarStep. Any exception while starting is logged and
        /// reported, and the window closes.
        /// </summary>
        private void btn_Ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (!CheckValidPath(ClipPath))
                {
                    return;
                }

                pb_ExportVideo.Visibility = Visibility.Visible;
                btn_Ok.IsEnabled = false;
                btn_Browse.IsEnabled = false;
                
                pb_ExportVideo.Value = 0;
                pb_ExportVideo.Maximum = pb_ExportVideo.ActualWidth;

                ProgressBarVisibility = Visibility.Visible;
                
                btn_Cancel.Content = Properties.Resources.RES_CANCEL;
                // From here on Cancel stops the export instead of closing the window.
                IsExportStarted = true;

                // Reset because ExportStep_ is static and may still hold the step of an earlier
                // export; SetProgressBarStep subtracts this 10 from the width.
                ExportStep_ = 10;
                pb_ExportVideo.Value += ExportStep_;
                ProgressBarVisibility = Visibility.Visible;

                ExportVideoManager_.VideoFileName = ClipPath;
                ExportVideoManager_.IncludeTracking = (bool)IncludeTracking;

                ExportVideoManager_.StartVideoExport(PlayMode);
            }
            catch (Exception exc)
            {
                s_log.Error("Export error :", exc);
                UserMessage userMsg = new UserMessage(ImageType.Error, Properties.Resources.CAPTION_SAVE_VIDEO, Properties.Resources.MSG_SAVE_VIDEO_ERROR);
                userMsg.ShowDialog();
                this.Close();
            }

        }

        /// <summary>
        /// Each added image advances the bar by one step on the window's thread.
        /// </summary>
        void ExportVideoManager__ImageAdded(object sender, EventArgs e)
        {
            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                pb_ExportVideo.Value += ExportStep_;
            }));
        }

        void ExportVideoManager__StartExport(uint frameCount)
        {
            SetProgressBarStep(frameCount);
        }

        /// <summary>
        /// A zero frame count keeps the step at 10 and avoids dividing by zero. Otherwise the width
        /// left after the first 10 is spread over the frames: width 410 and 100 frames give (410 -
        /// 10) / 100 = 4, and 10 + 100 * 4 reaches the Maximum of 410.
        /// </summary>
        private void SetProgressBarStep(uint frameCount)
        {
            if (frameCount == 0)
            {
                return;
            }

            Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                ExportStep_ = Convert.ToDouble(pb_ExportVideo.ActualWidth - ExportStep_) / frameCount;
            }));

        }

        private void ExportVideoManager_EndExport_(object sender, EventArgs e) { }

        private bool CheckValidPath(string pathFile)
        {
            try
            {
                // The folder's write access is probed by creating and deleting a uniquely named
                // test file beside the target file. A path with no backslash makes Substring throw,
                // and that counts as invalid. A leftover probe file with the same name is deleted first.
                string checkFileName = pathFile.Substring(0, pathFile.LastIndexOf(@"\")) + @"\test_" + Guid.NewGuid().ToString("N") + ".txt";
                if (System.IO.File.Exists(checkFileName))
                {
                    System.IO.File.Delete(checkFileName);
                }

                System.IO.FileStream fileStream = System.IO.File.Open(checkFileName, System.IO.FileMode.CreateNew);
                fileStream.Close();
                System.IO.File.Delete(checkFileName);
                return true;
            }
            catch (Exception exc)
            {
                // Any failure, including a path with no backslash or a missing folder, is shown as
                // a write-permission message, and the export is not started.
                this.s_log.Error("CheckValidPath error :", exc);
                UserMessage userMessage = new UserMessage(ImageType.Error,
                                                            Properties.Resources.RES_TITLE_EXPORT,
                                                            Properties.Resources.MSG_WRITE_PERMISSION);
                userMessage.ShowDialog();
                return false;
            }
        }

        #endregion 

        /// <summary>
        /// IsCanceled_ is set before stopping, so the EndExport handler takes its delete-only
        /// branch. Before OK, Cancel just closes the window. IsExportStarted is cleared afterwards,
        /// so a second click closes the window even if the export has not yet ended.
        /// </summary>
        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            Dispatcher.Invoke(DispatcherPriority.Background, new Action(() =>
                {
                    try
                    {
                        IsCanceled_ = true;
                        if (IsExportStarted)
                        {
                            ExportVideoManager_.FinishVideoExport(false, false);
                        }
                        else
                        {
                            this.Close();
                        }
                        IsExportStarted = false;
                    }
                    catch (Exception exc)
                    {
                        this.s_log.Error("Export Canceled error : ", exc);;
                    }
                }));
        }

        /// <summary>
        /// Removing handlers with new delegate instances works because delegate equality compares
        /// target and method.
        /// </summary>
        private void ExportVideoClipWindow_Unloaded(object sender, RoutedEventArgs e)
        {
            if (ExportVideoManager_ != null)
            {
                ExportVideoManager_.EndExport -= new BaseVideoPlugin.EndExportHandler(ExportVideoManager__EndExport);
                ExportVideoManager_.StartExport -= new ExportVideoManagerBase.StartExportHandler(ExportVideoManager__StartExport);
                ExportVideoManager_.ImageAdded -= new EventHandler(ExportVideoManager__ImageAdded);
            }
        }
    }
}
