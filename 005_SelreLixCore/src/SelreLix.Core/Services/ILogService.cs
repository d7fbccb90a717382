/*
 * Logging contract with per-level write methods that return strings, an exception writer taking an
 * optional handler name, and reading or deleting logs by LogLevel.
 */
using System;
using System.Collections.Generic;
namespace SelreLix.Core.Services
{
    public interface ILogService
    {
        string WriteDebug(string debugMessage);

        string WriteInfo(string info);

        string WriteWarn(string warn);

        string WriteError(Exception ex, string handler = "");

        string WriteLog(LogLevel logLevel, string message);

        IEnumerable<string> GetLogs(LogLevel logLevel);
        bool DeleteLogs(LogLevel logLevel);
    }
}
