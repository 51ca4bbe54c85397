/*
 * Plays pinyin syllable audio on Android by chaining MP3 files from an unpacked folder. CheckFiles
 * unpacks a bundled zip into a Pinyin folder under the personal folder. It unpacks it again
 * whenever the version file is missing or differs from App.AudioVersion. Play runs CheckFiles once
 * per process through the static filesChecked flag. A call with index 0 splits a comma-separated
 * list into syllables, and each Completion event plays the next index on the same MediaPlayer. The
 * first returned task therefore completes only after the last syllable, or with false once a file
 * is missing.
 */
using System;
using System.IO;
using Android.Media;
using System.Threading.Tasks;
using Xamarin.Forms;
using Android.Content;
using Plugin.CurrentActivity;
using Android.Views;
using Android.Icu.Text;
using System.Collections.Generic;
using System.Linq;
using System.IO.Compression;
using Android.Net;

namespace Chinese.Droid.Classes
{
    public class AudioPlayer : Interfaces.IAudioPlayer
    {
        /// <summary>
        /// Created when the first existing file is played and reused for every later syllable;
        /// Reset is called before each new data source.
        /// </summary>
        MediaPlayer _mediaPlayer;
        /// <summary>
        /// Syllable names of the current request, rebuilt only when Play is called with index 0;
        /// later indexes read this list.
        /// </summary>
        private List<string> syllables;
        /// <summary>
        /// Position in syllables being played; the completion handler advances it before chaining
        /// to the next call.
        /// </summary>
        private int currentIndex;
        /// <summary>
        /// The Completion handler currently attached, kept so it can be removed before the next one
        /// is added; otherwise each syllable would add another handler and fire all earlier ones
        /// too.
        /// </summary>
        private EventHandler currentCompletion;

        public void Stop()
        {
        }

        public Action OnFinishedPlaying { get; set; }

        /// <summary>
        /// Static, so the unpack check runs once per process across all AudioPlayer instances.
        /// </summary>
        private static bool filesChecked { get; set; }

        /// <summary>
        /// Ensures the Pinyin folder holds the extracted audio: it extracts when the folder is
        /// absent or force is true, and otherwise checks only the version file.
        /// </summary>
        public void CheckFiles(bool force = false)
        {
            var mainPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Pinyin");
            if (!Directory.Exists(mainPath) | force)
            {
                if (!force)
                    Directory.CreateDirectory(mainPath);
                else
                {
                    Console.WriteLine("-------------------------------------------- Audio : check again - force");
                    // A forced refresh deletes the whole folder, including the version file and
                    // old MP3s, so extraction starts from an empty folder.
                    Directory.Delete(mainPath, true);
                    Directory.CreateDirectory(mainPath);
                }

                var dbfile = MainActivity.Instance.GetAsset("pinyin.zip");
                var tempZip = Path.Combine(mainPath, "pinyin.zip");

                // A zip left over from an interrupted earlier run is removed before copying.
                if (File.Exists(tempZip))
                    File.Delete(tempZip);

                // The asset stream is copied into a real file in 1 KB chunks so the path-based
                // ZipFile.ExtractToDirectory overload can read it.
                using (var outputStream = new FileStream(tempZip, FileMode.OpenOrCreate))
                {
                    var buffer = new byte[1024];
                    var length = buffer.Length;
                    int bytes;

                    while ((bytes = dbfile.Read(buffer, 0, length)) > 0)
                        outputStream.Write(buffer, 0, bytes);

                    outputStream.Flush();
                    outputStream.Close();
                    dbfile.Close();

                    // Extracts without overwriting, which works because the folder was either just
                    // created or just recreated empty.
                    ZipFile.ExtractToDirectory(tempZip, mainPath);
                    File.Delete(tempZip);
                }
            }
            else
            {
                // Once the folder exists, the version file inside it decides whether its contents
                // are current.
                var verPath = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Pinyin", "version");
                var forceCheck = false;
                if (!File.Exists(verPath))
                {
                    Console.WriteLine("-------------------------------------------- Audio : version doestn't exist");
                    forceCheck = true;
                }
                else
                {
                    Console.WriteLine("-------------------------------------------- Audio : version exists");
                    var version = "";
                    using(StreamReader reader = new StreamReader(verPath))
                    {
                        // Line breaks and surrounding whitespace are stripped, so a file holding
                        // the version followed by a newline still matches.
                        version = reader.ReadToEnd()?.Trim().Replace("\r",  "").Replace("\n", "");
                    }

                    if (version != App.AudioVersion)
                    {
                        Console.WriteLine("-------------------------------------------- Audio : bad version");
                        forceCheck = true;
                    }
                    else
                    {
                        Console.WriteLine("-------------------------------------------- Audio : good version");
                    }
                }

                if (forceCheck)
                {
                    Console.WriteLine("-------------------------------------------- Audio : check again");
                    // The recursive call passes force true and so takes the extraction branch; it
                    // recurses at most once.
                    CheckFiles(force: true);
                }
            }

            // Set after a normal check and after a forced extraction, so Play skips CheckFiles for
            // the rest of the process.
            filesChecked = true;
        }

        /// <summary>
        /// Plays syllables[index] and resolves when the chain ending at the last syllable finishes.
        /// For example, a path "a,b" at index 0 becomes two entries, played as a.mp3 then b.mp3
        /// from the Pinyin folder.
        /// </summary>
        public Task<bool> Play(string pathToAudioFile, int index)
        {
            TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();

            if (!filesChecked)
            {
                CheckFiles();
            }

            currentIndex = index;
            // Only index 0 rebuilds the list; chained calls pass an empty path and rely on the
            // list kept from the first call.
            if (index == 0)
            {
                syllables = new List<string>();

                if (pathToAudioFile.Contains(","))
                    syllables = pathToAudioFile.Split(',').ToList();
                else
                    syllables.Add(pathToAudioFile);
            }

            // Precondition: a call with index 0 must come first so that syllables exists and index
            // lies within it.
            var path = syllables[currentIndex];
            var filename_path = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Pinyin", path + ".mp3");

            if (File.Exists(filename_path))
            {
                EventHandler onCompletion = null;
                // The handler captures this call's tcs. For a middle syllable it starts the next
                // Play and completes this task with that call's result, so the first task waits
                // for the whole chain.
                onCompletion = async (sender2, e) =>
                {
                    if (currentIndex < syllables.Count - 1)
                    {
                        tcs.TrySetResult(await Play("", ++currentIndex));
                    }
                    else
                    {
                        try
                        {
                            // Any exception from removing the handler is swallowed, so
                            // OnFinishedPlaying and the result still run.
                            _mediaPlayer.Completion -= onCompletion;
                        }
                        catch
                        {
                        }

                        OnFinishedPlaying?.Invoke();
                        tcs.TrySetResult(true);
                    }
                };

                if (_mediaPlayer == null)
                {
                    _mediaPlayer = new MediaPlayer();
                    // The Prepared handler is attached once and only starts playback.
                    _mediaPlayer.Prepared += (sender, args) =>
                    {
                        _mediaPlayer.Start();
                    };
                }

                // Swapping handlers keeps a single Completion subscriber, the one bound to the
                // current call's tcs.
                if (currentCompletion != null)
                    _mediaPlayer.Completion -= currentCompletion;
                currentCompletion = onCompletion;
                _mediaPlayer.Completion += onCompletion;

                // Reset returns the reused player to the idle state so SetDataSource is accepted;
                // PrepareAsync then raises Prepared, whose handler starts playback.
                _mediaPlayer.Reset();
                _mediaPlayer.SetVolume(1.0f, 1.0f);
                _mediaPlayer.SetDataSource(filename_path);
                _mediaPlayer.PrepareAsync();
            }
            else
            {
                Console.WriteLine("-------------------------------------- Audio file not found : " + path);
                // A missing file ends the chain: this call, and through the awaiting handlers
                // every earlier call, completes with false, and OnFinishedPlaying is not raised.
                tcs.TrySetResult(false);
            }

            return tcs.Task;
        }

        /// <summary>
        /// Pause here and the parameterless Play below act on the shared player and do nothing
        /// before it exists.
        /// </summary>
        public void Pause()
        {
            _mediaPlayer?.Pause();
        }

        public void Play()
        {
            _mediaPlayer?.Start();
        }
    }
}
