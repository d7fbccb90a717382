// Stand-in for Xamarin.Essentials FileSystem: folders under the data folder (CALVOVIK_DATA_DIR, else ./calvovik-data).
using System;
using System.IO;

namespace Xamarin.Essentials
{
    public static class FileSystem
    {
        public static string AppDataDirectory => DataFolder.Sub("files");

        public static string CacheDirectory => DataFolder.Sub("cache");
    }

    // The one folder where the app keeps its data: CALVOVIK_DATA_DIR, else ./calvovik-data.
    static class DataFolder
    {
        public static string Path
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("CALVOVIK_DATA_DIR");
                path = System.IO.Path.GetFullPath(string.IsNullOrEmpty(path) ? "calvovik-data" : path);
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string Sub(string name)
        {
            var path = System.IO.Path.Combine(Path, name);
            Directory.CreateDirectory(path);
            return path;
        }
    }
}
