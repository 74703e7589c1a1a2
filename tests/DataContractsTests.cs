/*
 * Tests the data-contract helpers: sensor status decoding, picking event boxes and crop rectangles
 * from metadata, copying rule statistics, and the settings manager's read and save cycle. For the
 * settings tests, each test writes a temporary appSettings file and creates an AppDomain whose
 * configuration file is that copy. A static callback then runs SettingsManager inside that domain
 * and hands its results back through SetData. The test reads those results with GetData, then
 * reads the rewritten file to see which keys were saved.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using MiraTia.Data.Contracts.Common_Data;
using MiraTia.Data.Contracts.MetadataHelper;
using WSManager.ViGateway;
using Xunit;

namespace Tests
{
    public class DataContractsTests
    {
        [Fact]
        public void ConvertSensorStatusToSensorImageStatus_DecodesFlagsByPriority()
        {
            // Zero alone gives Disabled. 0x00880000 and 0x01000000 further down also lack bit 0x1
            // but give Normal and BwOptimization, so Disabled is not just the absence of 0x1.
            Assert.Equal(SensorStatusImageEnum.Disabled, CommonUtils.ConvertSensorStatusToSensorImageStatus(0));
            Assert.Equal(SensorStatusImageEnum.Normal, CommonUtils.ConvertSensorStatusToSensorImageStatus(0x00000001));
            // Either 0x8 or 0x400 on its own is enough for Malfunction.
            Assert.Equal(SensorStatusImageEnum.Malfunction, CommonUtils.ConvertSensorStatusToSensorImageStatus(0x00000008));
            Assert.Equal(SensorStatusImageEnum.Malfunction, CommonUtils.ConvertSensorStatusToSensorImageStatus(0x00000400));
            // A fault outranks the video issue, which outranks ASL, overwrite and bandwidth.
            Assert.Equal(SensorStatusImageEnum.Malfunction, CommonUtils.ConvertSensorStatusToSensorImageStatus(0x00100008));
            // 0x00180001 holds the ASL bit 0x00080000 together with 0x1, yet the result is
            // VideoIssue, so the extra 0x00100000 is checked before ASL.
            Assert.Equal(SensorStatusImageEnum.VideoIssue, CommonUtils.ConvertSensorStatusToSensorImageStatus(0x00180001));
            // Each next value peels off one bit. Removing 0x00080000 turns AslInProgress into
            // OverwriteRule, and removing 0x00800000 and 0x1 as well leaves only BwOptimization.
            Assert.Equal(SensorStatusImageEnum.AslInProgress, CommonUtils.ConvertSensorStatusToSensorImageStatus(0x01880001));
            Assert.Equal(SensorStatusImageEnum.OverwriteRule, CommonUtils.ConvertSensorStatusToSensorImageStatus(0x01800001));
            Assert.Equal(SensorStatusImageEnum.BwOptimization, CommonUtils.ConvertSensorStatusToSensorImageStatus(0x01000000));
            // ASL and overwrite need bit 0x1 as well.
            Assert.Equal(SensorStatusImageEnum.Normal, CommonUtils.ConvertSensorStatusToSensorImageStatus(0x00880000));
            // Playback looks at the connection bits only.
            Assert.Equal(SensorStatusImageEnum.Normal, CommonUtils.GetPlayVideoStatus(0x00100400));
            // 0x400 gives Malfunction for the image status above but Normal here, while 0x4 still
            // gives Malfunction.
            Assert.Equal(SensorStatusImageEnum.Malfunction, CommonUtils.GetPlayVideoStatus(0x00000004));
        }

        /// <summary>
        /// Builds an instance stamped with time plus a separate millisecond part ms, with a 0.1 by
        /// 0.1 box whose left edge is left. The tests tell instances apart by that Left value
        /// alone.
        /// </summary>
        private static QueryResultObjectInstance Instance(DateTime time, uint ms, float left)
        {
            return new QueryResultObjectInstance
            {
                Timestamp = new Time { Value = time, MilliSeconds = ms },
                BoundingBox = new Box { Left = left, Top = 0.1f, Right = left + 0.1f, Bottom = 0.2f }
            };
        }

        [Fact]
        public void UpdateEventBoxes_ClampsTimeAndTakesTheNearestInstanceWithinASecond()
        {
            var t = new DateTime(2020, 5, 1, 10, 0, 0);
            // Both instances of near fall inside the window, at 0 and 400 ms after t. far's only
            // instance is 5 s after t.
            var near = new QueryResultObject { ObjectInstances = new[] { Instance(t, 0, 0.1f), Instance(t, 400, 0.3f) } };
            var far = new QueryResultObject { ObjectInstances = new[] { Instance(t.AddSeconds(5), 0, 0.7f) } };
            // The list starts with a placeholder box; after the call it must hold exactly the
            // chosen box and nothing else.
            var boxes = new List<Box> { new Box() };

            // The requested time t + 3 s lies past the window end t + 1 s and is returned as t + 1
            // s. Measured from there, the 400 ms instance (0.6 s away) beats the one at t (1 s
            // away). far's instance, 4 s away, is more than a second off and contributes nothing.
            DateTime shown = MetadataHelperUtils.UpdateEventBoxes(t, t.AddSeconds(1), boxes, new List<QueryResultObject> { near, far }, t.AddSeconds(3));

            Assert.Equal(t.AddSeconds(1), shown);
            Assert.Single(boxes);
            Assert.Equal(0.3f, boxes[0].Left);
        }

        [Fact]
        public void GetCroppedRectangle_GrowsTheCropAroundTheBoxesAndKeepsItInside()
        {
            var box = new Box { Left = 0.4f, Top = 0.4f, Right = 0.5f, Bottom = 0.5f };
            // The box covers pixels 400 to 500 both ways, centre (450, 450). The crop stays
            // centred on it: 317 + 266/2 = 450 and 350 + 200/2 = 450. Its 266:200 shape keeps the
            // 200:150 aspect.
            Assert.Equal(new Rectangle(317, 350, 266, 200),
                MetadataHelperUtils.GetCroppedRectangle(1000, 1000, new List<Box> { box }, 200, 150, 50));

            // Right = 1.2 runs past the frame; the call clamps it and writes 1.0 back into this
            // same Box object, as the assertion after the call checks.
            var edge = new Box { Left = 0.9f, Top = 0.9f, Right = 1.2f, Bottom = 1.0f };
            // The result is exactly 200 by 150, pushed into the corner so that 800 + 200 and 850 +
            // 150 both meet the 1000-pixel edge.
            Assert.Equal(new Rectangle(800, 850, 200, 150),
                MetadataHelperUtils.GetCroppedRectangle(1000, 1000, new List<Box> { edge }, 200, 150, 100));
            Assert.Equal(1.0f, edge.Right);

            // With no boxes there is nothing to frame, and Rectangle.Empty comes back instead of
            // an exception.
            Assert.Equal(Rectangle.Empty, MetadataHelperUtils.GetCroppedRectangle(1000, 1000, new List<Box>(), 200, 150, 50));
        }

        [Fact]
        public void RuleStatisticsParameters_CopyIsDeepAndLookupIgnoresCase()
        {
            var source = new RuleStatisticsParameters
            {
                Name = "Counting",
                ReportingIntervalSeconds = 60,
                StatsParameters = new List<RuleStatisticsParameter> { new RuleStatisticsParameter { TypeName = "Count-In", HighWaterMark = 5 } }
            };
            // The copy constructor copies each parameter object as well as Name and the interval,
            // so the change made through the copy leaves source's HighWaterMark at 5.
            var copy = new RuleStatisticsParameters(source);
            // Lookup by TypeName ignores case: COUNT-IN finds the entry named Count-In.
            copy.GetParameterByName("COUNT-IN").HighWaterMark = 9;

            Assert.Equal("Counting", copy.Name);
            Assert.Equal(60u, copy.ReportingIntervalSeconds);
            Assert.Equal(5, source.GetParameterByName("count-in").HighWaterMark);
            // An absent name, and an instance built with the default constructor, both give null
            // rather than throwing.
            Assert.Null(copy.GetParameterByName("Count-Out"));
            Assert.Null(new RuleStatisticsParameters().GetParameterByName("Count-In"));
        }

        // Runs in a domain of its own whose configuration file is a temporary copy, so the
        // settings read by ConfigurationManager are those written here.
        private static void InitAndSaveSettings()
        {
            var settings = new SettingsManager();
            // Results leave through SetData on this domain and are read by the test with GetData.
            // Each value is a bool, int or string, so it can cross the domain boundary.
            var domain = AppDomain.CurrentDomain;
            domain.SetData("init", settings.Init());
            // The six properties are joined with '|' into one string, so a single value crosses
            // over and one assertion checks every parsed setting.
            domain.SetData("read", settings.WebServicePort + "|" + settings.AgentsFilter + "|" + settings.ROIOpacity + "|" +
                settings.SupportVMS + "|" + settings.Skin + "|" + settings.TimeoutPeriod);
            // Nothing has changed since Init, so this first save is expected to return false.
            domain.SetData("saveUnchanged", settings.SaveSettings());
            settings.StartTracking();
            settings.AgentsFilter = CommonEnums.AgentsFilterTypes.PhysicalLocationInstallation;
            // Skin is set to Light, the value Init already read, so only AgentsFilter ends up
            // differing from the file.
            settings.Skin = CommonEnums.SkinTypes.Light;
            domain.SetData("save", settings.SaveSettings());
            // The per-key flags are read after the save and still show AgentsFilter as changed.
            // Changes, read next, is expected to be empty once the save succeeds.
            domain.SetData("flag", settings.SettingsManagerChanges.IsAgentsFilterChanged && !settings.SettingsManagerChanges.IsThumbnailSizeChanged);
            domain.SetData("pending", settings.Changes.Count);
        }

        [Fact]
        public void SettingsManager_ReadsTheConfigurationAndSavesOnlyChangedKeys()
        {
            // GetTempFileName creates an empty file, which is overwritten with a minimal
            // configuration for the domain below.
            string path = System.IO.Path.GetTempFileName();
            // A value that does not parse stops Init; the keys after it keep their defaults.
            System.IO.File.WriteAllText(path, "<configuration><appSettings><add key=\"webserviceport\" value=\"8080\" />" +
                "<add key=\"AgentsFilter\" value=\"1\" /><add key=\"ROIOpacity\" value=\"0.5\" /><add key=\"SupportVMS\" value=\"\" />" +
                "<add key=\"Skin\" value=\"1\" /><add key=\"MaxNumOfEvents\" value=\"many\" /><add key=\"TimeoutPeriod\" value=\"5\" />" +
                "</appSettings></configuration>");
            // ApplicationBase lets the new domain load the test's assemblies, and
            // ConfigurationFile makes the temporary file its configuration.
            var domain = AppDomain.CreateDomain("settings", null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = path });
            try
            {
                // DoCallBack runs the static method inside the new domain, where
                // ConfigurationManager reads the temporary file.
                domain.DoCallBack(InitAndSaveSettings);

                Assert.False((bool)domain.GetData("init"));
                // The lower-case key webserviceport still gives 8080. AgentsFilter 1 reads as
                // InstallationPhysicalLocation, Skin 1 as Light, and the empty SupportVMS as -1.
                // TimeoutPeriod shows 30 rather than the file's 5 because it comes after
                // MaxNumOfEvents.
                Assert.Equal("8080|InstallationPhysicalLocation|0.5|-1|Light|30", domain.GetData("read"));
                // Values read by Init are not changes; setting an equal value is none either.
                Assert.False((bool)domain.GetData("saveUnchanged"));
                Assert.True((bool)domain.GetData("save"));
                Assert.True((bool)domain.GetData("flag"));
                Assert.Equal(0, domain.GetData("pending"));
                string saved = System.IO.File.ReadAllText(path);
                // AgentsFilter is rewritten as 0 for PhysicalLocationInstallation. Skin stays 1
                // and the unparsable MaxNumOfEvents is left as it was, since only changed keys are
                // written.
                Assert.Contains("<add key=\"AgentsFilter\" value=\"0\" />", saved);
                Assert.Contains("<add key=\"Skin\" value=\"1\" />", saved);
                Assert.Contains("<add key=\"MaxNumOfEvents\" value=\"many\" />", saved);
            }
            finally
            {
                // Unloading runs even when an assertion fails; the temporary configuration is
                // deleted afterwards.
                AppDomain.Unload(domain);
                System.IO.File.Delete(path);
            }
        }

        private static void InitAndSaveFlags()
        {
            var settings = new SettingsManager();
            var domain = AppDomain.CurrentDomain;
            domain.SetData("init", settings.Init());
            // Both empty values read as -1, and TimeoutPeriod is 5 here because nothing stops Init
            // before it.
            domain.SetData("read", settings.MaxNumOfEvents + "|" + settings.AuthenticationType + "|" + settings.TimeoutPeriod);
            settings.StartTracking();
            // The only change is this flag, which lives inside the comma-separated AppExecMode
            // value rather than in a key of its own.
            settings.DisableOnWrongDir = true;
            domain.SetData("save", settings.SaveSettings());
        }

        [Fact]
        public void SettingsManager_ReadsSavedEmptyValuesAndSavesTheDraviriaFlags()
        {
            string path = System.IO.Path.GetTempFileName();
            // Empty values are what SaveSettings writes for -1.
            System.IO.File.WriteAllText(path, "<configuration><appSettings><add key=\"MaxNumOfEvents\" value=\"\" />" +
                "<add key=\"AuthenticationType\" value=\"\" /><add key=\"TimeoutPeriod\" value=\"5\" />" +
                "<add key=\"AppExecMode\" value=\"Draviria,0,0\" /></appSettings></configuration>");
            var domain = AppDomain.CreateDomain("flags", null,
                new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = path });
            try
            {
                domain.DoCallBack(InitAndSaveFlags);

                // With empty values accepted as -1, Init succeeds this time.
                Assert.True((bool)domain.GetData("init"));
                Assert.Equal("-1|-1|5", domain.GetData("read"));
                Assert.True((bool)domain.GetData("save"));
                // The second field of AppExecMode goes from 0 to 1 for DisableOnWrongDir = true,
                // and the other two fields keep their values.
                Assert.Contains("<add key=\"AppExecMode\" value=\"Draviria,1,0\" />", System.IO.File.ReadAllText(path));
            }
            finally
            {
                AppDomain.Unload(domain);
                System.IO.File.Delete(path);
            }
        }
    }
}
