/*
 * Declares one method taking a filename, content type and in-memory stream.
 */
using System.IO;

namespace SleepInterventionSystem
{
    public interface ISaveAndView
    {
        void SaveAndView(string filename, string contentType, MemoryStream stream);
    }
}
