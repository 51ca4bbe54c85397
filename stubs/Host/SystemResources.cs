// Stand-ins for two pieces of Xamarin.Forms' Android platform: the system text styles, and the
// store of Application.Properties, kept as Android keeps it (a DataContract file in the app's
// private folder) so that settings survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Chinese.Host
{
    public class SystemResourcesProvider : ISystemResourcesProvider
    {
        public IResourceDictionary GetSystemResources()
        {
            var dictionary = new ResourceDictionary();
            dictionary[Device.Styles.TitleStyleKey] = TextStyle(Device.GetNamedSize(NamedSize.Title, typeof(Label)));
            dictionary[Device.Styles.SubtitleStyleKey] = TextStyle(Device.GetNamedSize(NamedSize.Subtitle, typeof(Label)));
            dictionary[Device.Styles.BodyStyleKey] = TextStyle(Device.GetNamedSize(NamedSize.Body, typeof(Label)));
            dictionary[Device.Styles.CaptionStyleKey] = TextStyle(Device.GetNamedSize(NamedSize.Caption, typeof(Label)));
            dictionary[Device.Styles.ListItemTextStyleKey] = TextStyle(Device.GetNamedSize(NamedSize.Default, typeof(Label)));
            dictionary[Device.Styles.ListItemDetailTextStyleKey] = TextStyle(Device.GetNamedSize(NamedSize.Small, typeof(Label)));
            return dictionary;
        }

        private static Style TextStyle(double size)
        {
            var style = new Style(typeof(Label));
            // Sets only the font size, whereas Android's provider builds each style from a theme
            // text appearance, which also gives a text colour.
            style.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = size });
            return style;
        }
    }

    public class PropertiesDeserializer : IDeserializer
    {
        private readonly string path;

        public PropertiesDeserializer(string dataFolder)
        {
            path = Path.Combine(dataFolder, "PropertyStore.forms");
        }

        public Task<IDictionary<string, object>> DeserializePropertiesAsync()
        {
            if (!File.Exists(path))
            {
                return Task.FromResult<IDictionary<string, object>>(null);
            }
            using (var stream = File.OpenRead(path))
            {
                if (stream.Length == 0)
                {
                    return Task.FromResult<IDictionary<string, object>>(null);
                }
                // A file that fails to parse throws here, whereas Xamarin.Forms' Android
                // deserializer catches such errors and returns null.
                var serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
                return Task.FromResult<IDictionary<string, object>>((Dictionary<string, object>)serializer.ReadObject(stream));
            }
        }

        public Task SerializePropertiesAsync(IDictionary<string, object> properties)
        {
            // Written to a temporary file first, so a failed write keeps the last good store.
            var temporary = path + ".tmp";
            using (var stream = File.Create(temporary))
            {
                var serializer = new DataContractSerializer(typeof(Dictionary<string, object>));
                serializer.WriteObject(stream, new Dictionary<string, object>(properties));
            }
            File.Copy(temporary, path, true);
            File.Delete(temporary);
            return Task.CompletedTask;
        }
    }
}
