// Stand-in for Plugin.FilePicker.Abstractions' FileData, which no registry here serves: the
// contents of a picked file.
using System;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData : IDisposable
    {
        public FileData(byte[] dataArray)
        {
            DataArray = dataArray;
        }

        public byte[] DataArray { get; private set; }

        public void Dispose()
        {
            DataArray = null;
        }
    }
}
