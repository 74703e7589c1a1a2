/*
 * Checks two pieces of client logic: the label Utils.GetMIPAppName gives for each MIP environment
 * type, and SettingsManager's round trip through the assembly's .config file. Both tests change
 * state shared with other tests: the environment type of the EnvironmentManager singleton, and the
 * config file on disk. Each test restores that state in a finally block.
 */
using System;
using System.IO;
using LantaDor.Client;
using LantaDor.Common;
using RalleBex.Data;
using VideoOS.Platform;
using Xunit;

namespace Tests
{
    /// <summary>001's plain logic: the host-type label and the client settings kept in LantaDor.dll.config.</summary>
    public class LantaDorTests
    {
        /// <summary>
        /// The cast value 99 names no defined EnvironmentType, so the last row checks the fallback
        /// label.
        /// </summary>
        [Theory]
        [InlineData(EnvironmentType.Service, "MIP (Event Server)")]
        [InlineData(EnvironmentType.SmartClient, "MIP (Smart Client)")]
        [InlineData(EnvironmentType.Administration, "MIP (Management Client)")]
        [InlineData(EnvironmentType.Standalone, "MIP (Standalone)")]
        [InlineData((EnvironmentType)99, "MIP (Unknown)")]
        public void GetMIPAppName_LabelsEachHostType(EnvironmentType type, string expected)
        {
            // EnvironmentManager.Instance is shared by the whole process, so the previous type is
            // saved here and restored in finally.
            EnvironmentType before = EnvironmentManager.Instance.EnvironmentType;
            try
            {
                EnvironmentManager.Instance.EnvironmentType = type;
                Assert.Equal(expected, Utils.GetMIPAppName());
            }
            finally
            {
                EnvironmentManager.Instance.EnvironmentType = before;
            }
        }

        [Fact]
        public void SettingsManager_SavesOnlyTrackedChangesAndInitReadsThemBack()
        {
            // The config file sits beside the compiled assembly. Its shipped text is kept and
            // written back in finally, because SaveSettings rewrites the file.
            string file = typeof(SettingsManager).Assembly.Location + ".config";
            string shipped = File.ReadAllText(file);
            try
            {
                var settings = new SettingsManager();
                Assert.True(settings.Init());
                Assert.Equal(UnitSystemEnum.Metric, settings.UnitsOfMeasurement);
                Assert.Equal(1000u, settings.SearchResultsLimit);
                Assert.True(settings.ZoomThumbs);

                // As in the options dialog: a copy, tracked, saved.
                var options = new SettingsManager(settings);
                // A change made before StartTracking leaves the copy clean. The reloaded settings
                // below show it was not saved either.
                options.ShowDebugInfo = true;
                Assert.False(options.IsDirty);
                options.StartTracking();
                options.UnitsOfMeasurement = UnitSystemEnum.Imperial;
                options.SearchResultsLimit = 250;
                options.StartOfWeek = DayOfWeek.Monday;
                options.ZoomThumbs = false;
                Assert.True(options.IsDirty);
                Assert.True(options.SaveSettings());
                // Reset leaves no tracked change, so a second SaveSettings reports false.
                options.Reset();
                Assert.False(options.SaveSettings());

                var reloaded = new SettingsManager();
                reloaded.Init();
                Assert.Equal(UnitSystemEnum.Imperial, reloaded.UnitsOfMeasurement);
                Assert.Equal(250u, reloaded.SearchResultsLimit);
                Assert.Equal(DayOfWeek.Monday, reloaded.StartOfWeek);
                Assert.False(reloaded.ZoomThumbs);
                Assert.False(reloaded.ShowDebugInfo);
                // Changes made to the copy must not reach the instance it was copied from.
                Assert.Equal(UnitSystemEnum.Metric, settings.UnitsOfMeasurement);
            }
            finally
            {
                File.WriteAllText(file, shipped);
            }
        }
    }
}
