/*
 * Checks Setting.Init and its read and update helpers against the preference file, which each test
 * deletes before and after it runs. Screen width is set through SystemParameters, and Dispose
 * restores 1920 so later tests see that value.
 */
using System;
using System.IO;
using System.Windows;
using launcher;
using Xunit;

namespace tests
{
    [Collection("AppFiles")]
    public class SettingTests : IDisposable
    {
        public SettingTests()
        {
            DatabaseFiles.DeleteAll();
        }

        public void Dispose()
        {
            SystemParameters.PrimaryScreenWidth = 1920.0;
            DatabaseFiles.DeleteAll();
        }

        [Fact]
        public void InitWritesPointCloudSizeByScreenWidth()
        {
            // Widths of 2560, 3840 and 1920 give sizes 7, 9 and 5. After each Init the file holds
            // one section with one key, so a rerun replaces the value rather than adding a line.
            foreach (var (width, size) in new[] { (2560.0, "7"), (3840.0, "9"), (1920.0, "5") })
            {
                SystemParameters.PrimaryScreenWidth = width;
                Setting.Init();
                string[] lines = File.ReadAllLines(DatabaseFiles.PreferencePath);
                Assert.Equal(new[] { "[APP]", "mesh_point_cloud_size=" + size }, lines);
            }
        }

        [Fact]
        public void InitReadsStoredValuesAndDefaults()
        {
            // guiding_mesh sits only under [OTHER], so the [APP] lookup misses it and the default
            // applies.
            File.WriteAllLines(DatabaseFiles.PreferencePath, new[] { "[APP]", "locale=de-de", "scanning_sound=1", "[OTHER]", "guiding_mesh=0" });

            Setting.Init();

            Assert.Equal("de-de", Setting.s_locale);
            Assert.Equal(1, Setting.s_scanningSound);
            Assert.Equal(int.Parse(Global.DefaultGuidingMesh), Setting.s_guidingMesh);
            Assert.Equal(Global.DefaultDataQualityColor, Setting.s_dataQualityColor);
            Assert.Equal(int.Parse(Global.DefaultToothSystem), Setting.s_default_tooth_system);
            Assert.Equal("5", Setting.ReadSetting(Setting.s_mesh_point_cloud_size_key));
            // The new key lands after the last non-empty line of [APP] and before [OTHER], because
            // IniFile.Write inserts at the section's end; the 1920 width gives 5.
            Assert.Equal(new[] { "[APP]", "locale=de-de", "scanning_sound=1", "mesh_point_cloud_size=5", "[OTHER]", "guiding_mesh=0" },
                File.ReadAllLines(DatabaseFiles.PreferencePath));

            Setting.UpdateSetting(Global.s_locale_key, "fr-fr");
            Assert.Equal("fr-fr", Setting.ReadSetting(Global.s_locale_key, "en-us"));
            Assert.Equal("fallback", Setting.ReadSetting("missing", "fallback"));
        }
    }
}
