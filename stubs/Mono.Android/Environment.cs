// Stand-in for Android.OS.Environment (Mono.Android), which Xamarin.Android would supply and is
// not on this machine. The phone's external storage is a folder of this machine, set in
// ExternalStorageFolder (the host sets it to its data folder); it holds the Download folder, as
// a phone's storage does.
using System.IO;

namespace Android.OS
{
    public static class Environment
    {
        /// <summary>
        /// The folder that stands for the phone's external storage.
        /// </summary>
        public static string ExternalStorageFolder { get; set; } =
            Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal, System.Environment.SpecialFolderOption.DoNotVerify), "Chinese");

        public static string DirectoryDownloads => "Download";

        public static Java.IO.File ExternalStorageDirectory
        {
            get
            {
                Directory.CreateDirectory(Path.Combine(ExternalStorageFolder, DirectoryDownloads));
                return new Java.IO.File(ExternalStorageFolder);
            }
        }
    }
}
