/*
 * Contract exposing one public application data directory path as a string.
 */
namespace SelreLix.Core.Services
{
    public interface IFileService
    {
        string PublicAppDataDirectory { get; }

    }
}
