// This machine's implementations of the app's device services (Chinese.Interfaces), modelled on
// src/Droid. What only a phone can do (notifications, speech, audio, the store, other apps) is
// recorded, so a run or a test can read what the app asked for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Chinese.Interfaces;

namespace Chinese.Host
{
    public class PlatformSpecific : IPlatformSpecific
    {
        private readonly string dataFolder;

        public PlatformSpecific(string dataFolder)
        {
            this.dataFolder = dataFolder;
        }

        /// <summary>
        /// The system's night mode; Undefined leaves the choice to the app's own setting, as on
        /// Android when the system reports neither.
        /// </summary>
        public Theme SystemTheme { get; set; } = Theme.Light;

        public List<(string id, long time, string title, string body)> Notifications { get; } = new List<(string, long, string, string)>();
        public List<string> Requests { get; } = new List<string>();
        public bool SleepDisabled { get; private set; }

        public double BottomNavifationBarHeight() => 48;
        public bool HasNotch() => false;
        public bool IsSimulator() => true;

        public Theme GetTheme()
        {
            if (SystemTheme != Theme.Undefined)
            {
                return SystemTheme;
            }
            return App.Settings != null && App.Settings.IsDarkTheme ? Theme.Dark : Theme.Light;
        }

        // Raw pixels, as on Android; the window fills the screen.
        public double ScreenWidth() => 1080;
        public double ScreenHeight() => 2340;
        public double WindowWidth() => ScreenWidth();
        public double WindowHeight() => ScreenHeight();

        public void DisableSleep(bool disable) => SleepDisabled = disable;

        public void OpenApp(string path) => Requests.Add("open " + path);
        public bool CheckAppExists(string path) => false;
        public void RateApp() => Requests.Add("rate");
        public void OpenAppSettings() => Requests.Add("settings");

        public void RegisterNotification(string id, long time, string title, string body)
        {
            Notifications.Add((id, time, title, body));
        }

        public void UnregisterNotification() => Notifications.Clear();

        public string LoadFile(string data)
        {
            var path = Path.Combine(dataFolder, data);
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        public void SaveFile(string file, string data) => File.WriteAllText(Path.Combine(dataFolder, file), data);

        public void DeleteFile(string file)
        {
            var path = Path.Combine(dataFolder, file);
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// Only App Store receipts carry such a token; there is none on this platform.
        /// </summary>
        public SortedDictionary<string, object> DecodeAppStoreToken(string token) => new SortedDictionary<string, object>();
    }

    public class CultureInfoService : ICultureInfo
    {
        public CultureInfo CurrentCulture
        {
            get => Thread.CurrentThread.CurrentCulture;
            set => Thread.CurrentThread.CurrentCulture = value;
        }

        public CultureInfo CurrentUICulture
        {
            get => Thread.CurrentThread.CurrentUICulture;
            set => Thread.CurrentThread.CurrentUICulture = value;
        }
    }

    public class TextToSpeech : ITextToSpeech
    {
        public List<(string text, string language)> Spoken { get; } = new List<(string, string)>();

        public Task<bool> Speak(string text, string language = "zh-CN")
        {
            Spoken.Add((text, language));
            return Task.FromResult(true);
        }

        public void Speak(List<string> text) => text.ForEach(t => Spoken.Add((t, null)));

        public void Stop()
        {
        }

        public List<Voice> GetVoices() => new List<Voice>();
    }

    public class AudioPlayer : IAudioPlayer
    {
        /// <summary>
        /// Each Play(path, 0) call: the syllables, e.g. "ni3,hao3".
        /// </summary>
        public List<string> Played { get; } = new List<string>();

        public Action OnFinishedPlaying { get; set; }

        public void CheckFiles(bool force = false)
        {
        }

        public Task<bool> Play(string pathToAudioFile, int index)
        {
            Played.Add(pathToAudioFile);
            OnFinishedPlaying?.Invoke();
            return Task.FromResult(true);
        }

        public void Pause()
        {
        }

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    /// <summary>
    /// Saves into the Saved folder of the data folder, as a user would pick it.
    /// </summary>
    public class SaveFilePicker : ISaveFilePicker
    {
        private readonly string folder;

        public SaveFilePicker(string dataFolder)
        {
            folder = Path.Combine(dataFolder, "Saved");
        }

        public string LastLocation { get; private set; }

        public Task<string> SaveFileAsync(string fileName, string content)
        {
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, fileName);
            File.WriteAllText(path, content);
            return Task.FromResult(path);
        }

        public void SaveSettings(string location) => LastLocation = location;
    }
}
