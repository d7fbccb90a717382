using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SelreLix.Core.Services;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(SelreLix.Droid.Services.LogService))]
namespace SelreLix.Droid.Services
{
    /// <summary>
    /// 日志：每个级别一个文件，保存在应用数据目录的 Logs 下
    /// </summary>
    public class LogService : ILogService
    {
        static string PathOf(LogLevel logLevel) => Path.Combine(FileSystem.AppDataDirectory, "Logs", logLevel + ".log");

        public string WriteDebug(string debugMessage) => WriteLog(LogLevel.Debug, debugMessage);

        public string WriteInfo(string info) => WriteLog(LogLevel.Info, info);

        public string WriteWarn(string warn) => WriteLog(LogLevel.Warn, warn);

        public string WriteError(Exception ex, string handler = "") => WriteLog(LogLevel.Error, handler + " " + ex);

        public string WriteLog(LogLevel logLevel, string message)
        {
            var line = $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} [{logLevel}] {message}";
            var path = PathOf(logLevel);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            lock (this)
                File.AppendAllText(path, line + Environment.NewLine);
            return line;
        }

        public IEnumerable<string> GetLogs(LogLevel logLevel)
        {
            var path = PathOf(logLevel);
            return File.Exists(path) ? File.ReadAllLines(path) : Enumerable.Empty<string>();
        }

        public bool DeleteLogs(LogLevel logLevel)
        {
            var path = PathOf(logLevel);
            if (!File.Exists(path))
                return false;
            File.Delete(path);
            return true;
        }
    }
}
