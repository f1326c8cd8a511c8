// Stand-in for the host's core services, written for this project: the project state, the
// command line, the environment, the file checks, logging monitors and asserts.
using System;
using System.IO;

namespace torneTec.SystemDesk.Core
{
    public enum ProjectStateEnum { IdleEmpty, Busy, IdleWaitForSaving, BusySaving, IdleSaved, BusyClosing }

    public class ApplicationStateManager
    {
        private static readonly ApplicationStateManager instance = new ApplicationStateManager();

        public static ApplicationStateManager GetInstance() => instance;

        public ProjectStateEnum State { get; private set; } = ProjectStateEnum.IdleEmpty;

        public event Action<ProjectStateEnum, ProjectStateEnum> ProjectStateChanged;

        /// <summary>A busy state is refused while another busy state runs; anything else is taken.</summary>
        public bool RequestProjectState(ProjectStateEnum state)
        {
            if (IsBusy(state) && IsBusy(State) && state != State) return false;
            ProjectStateEnum old = State;
            State = state;
            ProjectStateChanged?.Invoke(old, state);
            return true;
        }

        private static bool IsBusy(ProjectStateEnum state) =>
            state == ProjectStateEnum.Busy || state == ProjectStateEnum.BusySaving || state == ProjectStateEnum.BusyClosing;
    }

    public static class CommandLineManager
    {
        public static string Project { get; set; } = string.Empty;
        public static bool BatchMode { get; set; }
    }

    public static class EnvironmentManager
    {
        public static string ApplicationRoot { get; set; } = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\');

        /// <summary>The host's data folder: settings and session marks live here.</summary>
        public static string ApplicationDataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ProjectManagerHost");

        public static bool ShowPropertiesContextMenuItem { get; set; } = true;

        public static DirectoryInfo GetApplicationPersistentVariablesDir(string projectPath) =>
            new DirectoryInfo(Path.Combine(ApplicationDataPath, "PersistentVariables", Path.GetFileNameWithoutExtension(projectPath ?? string.Empty)));
    }

    public enum DriveCheckFailedReasonEnum { NoError, NetworkDrive, OutOfSpaceError, DriveNotReady, AbsolutePathNameRequired }

    public enum FileCheckResult { NoError, NotWritable, NotReadable, InUse, Security }

    /// <summary>Answers from the file system; what a drive can't tell here is NoError.</summary>
    public static class FileChecks
    {
        public static DriveCheckFailedReasonEnum CheckForValidDrive(string path)
        {
            if (string.IsNullOrEmpty(path) || !Path.IsPathRooted(path)) return DriveCheckFailedReasonEnum.AbsolutePathNameRequired;
            return DriveCheckFailedReasonEnum.NoError;
        }

        /// <summary>An existing file is checked for reading, and for writing when asked; a new
        /// file needs a writable folder.</summary>
        public static FileCheckResult CheckForPossibleFileProblems(string path, bool forWriting)
        {
            try
            {
                string full = Path.GetFullPath(path);
                if (File.Exists(full))
                {
                    if (!Accessible(full, 4)) return FileCheckResult.NotReadable;
                    if (forWriting && !Accessible(full, 2)) return FileCheckResult.NotWritable;
                    using (File.Open(full, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)) { }
                    return FileCheckResult.NoError;
                }
                string folder = Path.GetDirectoryName(full);
                if (Directory.Exists(folder) && !Accessible(folder, 2)) return FileCheckResult.NotWritable;
                return FileCheckResult.NoError;
            }
            catch (UnauthorizedAccessException) { return FileCheckResult.NotReadable; }
            catch (System.Security.SecurityException) { return FileCheckResult.Security; }
            catch (IOException) { return FileCheckResult.InUse; }
            catch (ArgumentException) { return FileCheckResult.NoError; }
        }

        /// <summary>The owner's permission bits (4 read, 2 write) on Unix, which hold for root too;
        /// the read-only attribute elsewhere.</summary>
        private static bool Accessible(string path, int bit)
        {
            if (Environment.OSVersion.Platform != PlatformID.Unix)
                return bit != 2 || (File.GetAttributes(path) & FileAttributes.ReadOnly) == 0;
            var stat = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("stat", "-c %a \"" + path + "\"") { RedirectStandardOutput = true, UseShellExecute = false });
            string mode = stat.StandardOutput.ReadToEnd().Trim();
            stat.WaitForExit();
            return mode.Length < 3 || ((mode[mode.Length - 3] - '0') & bit) != 0;
        }
    }
}

namespace torneTec.SystemDesk.Core.Logging
{
    /// <summary>Times a piece of work and writes its duration to standard output when disposed.</summary>
    public abstract class LoggingMonitor : IDisposable
    {
        private readonly System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();

        protected string Name { get; private set; }

        public static T GetInstance<T>(string name) where T : LoggingMonitor, new() => new T { Name = name };

        public void Dispose() => Console.WriteLine("  [{0}: {1} ms]", Name, watch.ElapsedMilliseconds);
    }

    public class PerformanceLoggingMonitor : LoggingMonitor { }
}

namespace torneTec.SystemDesk.Core.Internal
{
    public static class DoAssert
    {
        public static void IfArgumentNull(object argument, string name)
        {
            if (argument == null) throw new ArgumentNullException(name);
        }
    }
}
