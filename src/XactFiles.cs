/*
 * Maps file names to paths under an Xact folder in the machine-wide application data directory,
 * split into fixed subfolders, and prepares those folders at startup. Each helper joins a name
 * onto one subfolder path. InitializeFolders first carries over any older per-user Xact directory,
 * then makes sure every subfolder exists.
 */
using System;
using System.IO;

namespace Xact
{
    public class XactFiles
    {
        /// <summary>
        /// Root for every path below; static readonly fields initialize in textual order, so it is
        /// set before the subfolder fields that build on it.
        /// </summary>
        private static readonly string XactApplicationDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Xact");
        private static readonly string DatabasePath = Path.Combine(XactApplicationDataPath, "db");
        private static readonly string CompanyProfilePath = Path.Combine(XactApplicationDataPath, "company_profile");
        private static readonly string TestSamplesPath = Path.Combine(XactApplicationDataPath, "test_samples");
        private static readonly string ConfigPath = Path.Combine(XactApplicationDataPath, "config");
        private static readonly string StatePath = Path.Combine(XactApplicationDataPath, "state");
        private static readonly string SavedSettingsPath = Path.Combine(XactApplicationDataPath, "saved_settings");

        public static string RootFile(string fileName) => Path.Combine(XactApplicationDataPath, fileName);
        public static string DataBaseFile(string fileName) => Path.Combine(DatabasePath, fileName);
        public static string CompanyFile(string fileName) => Path.Combine(CompanyProfilePath, fileName);
        public static string TestSampleFile(string fileName) => Path.Combine(TestSamplesPath, fileName);
        public static string ConfigFile(string fileName) => Path.Combine(ConfigPath, fileName);
        public static string StateFile(string fileName) => Path.Combine(StatePath, fileName);
        public static string SavedSettingFile(string fileName) => Path.Combine(SavedSettingsPath, fileName);

        public static void MoveTheOldApplicationDataDirectory()
        {
            string oldPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Xact");
            // Moves only when the new root is absent, since Directory.Move throws if the
            // destination exists; when both directories exist, the old one is left in place.
            if (Directory.Exists(oldPath) && !Directory.Exists(XactApplicationDataPath)) Directory.Move(oldPath, XactApplicationDataPath);
        }

        public static void InitializeFolders()
        {
            // Must run before the CreateDirectory calls, because creating any subfolder also
            // creates the root, which would then block the move.
            MoveTheOldApplicationDataDirectory();
            Directory.CreateDirectory(DatabasePath);
            Directory.CreateDirectory(CompanyProfilePath);
            Directory.CreateDirectory(TestSamplesPath);
            Directory.CreateDirectory(ConfigPath);
            Directory.CreateDirectory(StatePath);
            Directory.CreateDirectory(SavedSettingsPath);
        }
    }
}
