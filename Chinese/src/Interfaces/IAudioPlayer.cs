using System;
using System.Threading.Tasks;

namespace Chinese.Interfaces
{
    /// <summary>
    /// Plays recorded pinyin syllables. Play(path, 0) takes syllables with tone digits separated by
    /// commas, e.g. "ni3,hao3". Droid/Classes/AudioPlayer.cs implements it on Android.
    /// </summary>
    public interface IAudioPlayer
    {
        Action OnFinishedPlaying { get; set; }
        void CheckFiles(bool force = false);
        Task<bool> Play(string pathToAudioFile, int index);
        void Pause();
        void Play();
        void Stop();
    }
}
