// Stand-in for Plugin.FilePicker's picker, which no registry here serves. On a phone the user
// picks a file; here the run names it beforehand in FilePickerImplementation.PickedFilePath (the
// host sets it, e.g. from an environment variable). With no file named, picking is cancelled and
// PickFile returns null, as when the user backs out. Each pick is counted in PickCount.
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;

namespace Plugin.FilePicker
{
    public class FilePickerImplementation
    {
        int pickCount;

        /// <summary>
        /// The file the user picks; null or empty picks nothing.
        /// </summary>
        public static string PickedFilePath { get; set; }

        /// <summary>
        /// How many times the app opened the picker.
        /// </summary>
        public int PickCount => pickCount;

        public Task<FileData> PickFile()
        {
            Interlocked.Increment(ref pickCount);
            var path = PickedFilePath;
            if (string.IsNullOrEmpty(path))
                return Task.FromResult<FileData>(null);
            return Task.FromResult(new FileData(File.ReadAllBytes(path)));
        }
    }
}
