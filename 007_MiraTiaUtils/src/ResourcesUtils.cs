/*
 * Loads each application's icon and splash image, plus shared login and logo images, from resource
 * folders given as paths relative to the process's current working directory. Every loader checks
 * that the file exists, logs and returns null when it is missing, and catches and logs any
 * exception, also returning null. LoadAppIcon also stores its result in the static AppIcon, which
 * CreateWindowSettings copies into the window settings it builds. The icon must therefore be
 * loaded before those settings are created, or they carry null.
 */
using log4net;
using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace MiraTia.Utils
{
    public class ResourcesUtils
    {
        /// <summary>
        /// Each folder path ends in a backslash, so a file name can be appended by plain
        /// concatenation.
        /// </summary>
        public static readonly string SAVVI_MANAGER_RESOURCES_PATH = "..\\Resources\\savVi-Manager\\";
        public static readonly string SAVVI_ANALYST_RESOURCES_PATH = "..\\Resources\\savVi-Analyst\\";
        public static readonly string SAVVI_STATSREPORT_RESOURCES_PATH = "..\\Resources\\savVi-StatisticsReports\\";
        public static readonly string SAVVI_COMMON_PATH = "..\\Resources\\Common\\";

        private static readonly ILog s_log = LogManager.GetLogger(typeof(ResourcesUtils));

        /// <summary>
        /// Assigned only when LoadAppIcon succeeds. A later failed load leaves the previous icon in
        /// place.
        /// </summary>
        public static ImageSource AppIcon;

        public static ImageSource LoadAppIcon(ApplicationType appType)
        {
            try
            {
                // An ApplicationType value that matches no case leaves this path empty.
                // File.Exists then reports it as missing, so the method logs and returns null.
                string iconFilePath = string.Empty;
                switch (appType)
                {
                    case ApplicationType.MiraTia:
                        iconFilePath = SAVVI_MANAGER_RESOURCES_PATH + 
                            "savVI-Manager.ico";
                        break;
                    case ApplicationType.GarsaRen:
                        iconFilePath = SAVVI_ANALYST_RESOURCES_PATH + "savVI-Analyst.ico";
                        break;
                    case ApplicationType.CountingStats:
                        iconFilePath = SAVVI_STATSREPORT_RESOURCES_PATH + "savVi-StatisticsReports.ico";
                        break;
                }

                if (!File.Exists(iconFilePath))
                {
                    s_log.Info("App icon file doesn't exist: " + iconFilePath);
                    return null;
                }
                // WPF cannot use a System.Drawing.Icon directly, so the icon is written into a
                // memory stream and decoded from there by BitmapFrame.
                System.Drawing.Icon appIcon = new System.Drawing.Icon(iconFilePath);
                
                MemoryStream ms = new MemoryStream();
                //convert icon to stream.

                appIcon.Save(ms);
                // Save leaves the stream positioned at its end, so it is rewound first; otherwise
                // BitmapFrame.Create would start reading at the end and find no data.
                ms.Seek(0, SeekOrigin.Begin);

                AppIcon = BitmapFrame.Create(ms);
                return AppIcon;

            }
            catch (Exception ex)
            {
                s_log.Error("LoadAppIcon error: ", ex);
            }
            return null;
        }

        public static BitmapImage LoadSplashScreenImage(ApplicationType appType)
        {
            try
            {
                string splashScreenPath = string.Empty;
                switch (appType)
                {
                    case ApplicationType.MiraTia:
                        splashScreenPath = SAVVI_MANAGER_RESOURCES_PATH +
                            "savVi-ManagerSplash.png";
                        break;
                    case ApplicationType.GarsaRen:
                        splashScreenPath = SAVVI_ANALYST_RESOURCES_PATH + "savVi-AnalystSplash.png";
                        break;
                    case ApplicationType.CountingStats:
                        splashScreenPath = SAVVI_STATSREPORT_RESOURCES_PATH + "savVi-StatisticsReportsSplash.png";
                        break;
                }

                if (!File.Exists(splashScreenPath))
                {
                    s_log.Info("App splash file doesn't exist: " + splashScreenPath);
                    return null;
                }

                // FullName turns the relative path into an absolute one, which BitmapImage then
                // loads through a file URI.
                FileInfo fileInfo = new FileInfo(splashScreenPath);
                return new BitmapImage(new Uri(fileInfo.FullName, UriKind.RelativeOrAbsolute));

            }
            catch (Exception ex)
            {
                s_log.Error("LoadSplashScreenImage error: ", ex);
            }
            return null;
        }

        /// <summary>
        /// Returns the same LoginBackground image from the common folder whatever appType is
        /// passed.
        /// </summary>
        public static BitmapImage LoadCompanyLogin(ApplicationType appType)
        {
            try
            {
                string companyLogin = SAVVI_COMMON_PATH + "LoginBackground.png";

                if (!File.Exists(companyLogin))
                {
                    s_log.Info("App login file doesn't exist: " + companyLogin);
                    return null;
                }

                FileInfo fileInfo = new FileInfo(companyLogin);
                return new BitmapImage(new Uri(fileInfo.FullName, UriKind.RelativeOrAbsolute));

            }
            catch (Exception ex)
            {
                s_log.Error("LoadCompanyLogin error: ", ex);
            }
            return null;
        }

        public static BitmapImage LoadCompanyLogo(ApplicationType appType)
        {
            try
            {
                string companyLogo = SAVVI_COMMON_PATH + "CompanyLogo.png";

                if (!File.Exists(companyLogo))
                {
                    s_log.Info("App logo file doesn't exist: " + companyLogo);
                    return null;
                }

                FileInfo fileInfo = new FileInfo(companyLogo);
                return new BitmapImage(new Uri(fileInfo.FullName, UriKind.RelativeOrAbsolute));

            }
            catch (Exception ex)
            {
                s_log.Error("LoadCompanyLogo error: ", ex);
            }
            return null;
        }



        /// <summary>
        /// Unlike LoadCompanyLogo, it looks for the bare file name, so the file is sought in the
        /// current working directory rather than in the common resources folder.
        /// </summary>
        public static BitmapImage LoadCompanyLogoPlugin()
        {
            try
            {
                string companyLogo = "CompanyLogo.png";

                if (!File.Exists(companyLogo))
                {
                    s_log.Info("App logo file doesn't exist: " + companyLogo);
                    return null;
                }

                FileInfo fileInfo = new FileInfo(companyLogo);
                return new BitmapImage(new Uri(fileInfo.FullName, UriKind.RelativeOrAbsolute));

            }
            catch (Exception ex)
            {
                s_log.Error("LoadCompanyLogo error: ", ex);
            }
            return null;
        }

        /// <summary>
        /// Builds a dynamic property bag whose member names match WPF Window properties: a
        /// fixed-size window that sizes itself to its content and has the current app icon.
        /// </summary>
        public static System.Dynamic.ExpandoObject CreateWindowSettings(string title, bool showInTaskBar)
        {
            dynamic result = new System.Dynamic.ExpandoObject();
            result.ResizeMode = ResizeMode.NoResize;
            result.SizeToContent = SizeToContent.WidthAndHeight;
            // With a null title, no Title member is added at all, rather than one holding null.
            if (title != null)
            {
                result.Title = title;
            }
            // Reads AppIcon at the moment of the call, so a later LoadAppIcon does not update
            // settings that were already built.
            result.Icon = AppIcon;
            result.ShowInTaskbar = showInTaskBar;
            return result;
        }
    }
}
