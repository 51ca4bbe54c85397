// Stand-in for the app's web service (https://www.service.example/wcf/), which can't be had here:
// the actions the app posts, answered from and recorded in a data folder
// (lists/*.json, downloads.json, messages.jsonl).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Chinese.Server
{
    public sealed class Service
    {
        // Chinese text is written as is rather than as \u escapes.
        public static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping
        };

        static readonly JsonSerializerOptions IndentedOptions = new JsonSerializerOptions
        {
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
            WriteIndented = true
        };

        static readonly Encoding Utf8 = new UTF8Encoding(false);

        // Downloads and messages are written by concurrent requests.
        readonly object gate = new object();

        public string DataFolder { get; }

        public string ListsFolder => Path.Combine(DataFolder, "lists");

        public string DownloadsFile => Path.Combine(DataFolder, "downloads.json");

        public string MessagesFile => Path.Combine(DataFolder, "messages.jsonl");

        public Service(string dataFolder)
        {
            DataFolder = Path.GetFullPath(dataFolder);
            Seed();
        }

        /// <summary>
        /// On first start (no lists folder yet), copies the Data folder shipped beside the
        /// assembly into the data folder.
        /// </summary>
        void Seed()
        {
            if (Directory.Exists(ListsFolder))
            {
                return;
            }
            string shipped = Path.Combine(Path.GetDirectoryName(typeof(Service).Assembly.Location), "Data");
            if (Directory.Exists(shipped))
            {
                foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
                {
                    string target = Path.Combine(DataFolder, Path.GetRelativePath(shipped, file));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target, false);
                }
            }
            Directory.CreateDirectory(ListsFolder);
        }

        /// <summary>
        /// Answers "controller/action"; null for an action this service does not know.
        /// </summary>
        public JsonObject Handle(string action, JsonObject parameters)
        {
            switch (action.ToLowerInvariant())
            {
                case "chinese/getdrawinglists":
                    return GetDrawingLists();
                case "chinese/getdrawinglist":
                    return GetDrawingList(parameters);
                case "chinese/downloaddrawinglist":
                    return DownloadDrawingList(parameters);
                case "zenrinia/sendmessage":
                    return SendMessage(parameters);
                case "zenrinia/validatereceipt":
                    return ValidateReceipt();
                default:
                    return null;
            }
        }

        public static JsonObject Error(string message)
        {
            return new JsonObject { ["error"] = message };
        }

        /// <summary>
        /// {"lists": [{title, description, group, date_creation, date_maj, count, file, uuid}]}:
        /// texts as "French|English", dates as DateTime ticks, count = number of words.
        /// </summary>
        JsonObject GetDrawingLists()
        {
            var lists = new JsonArray();
            foreach (var (file, list) in ReadLists())
            {
                lists.Add(new JsonObject
                {
                    ["title"] = list["title"]?.DeepClone(),
                    ["description"] = list["description"]?.DeepClone(),
                    ["group"] = list["group"]?.DeepClone(),
                    ["date_creation"] = list["date_creation"]?.DeepClone(),
                    ["date_maj"] = list["date_maj"]?.DeepClone(),
                    ["count"] = (list["words"] as JsonArray)?.Count ?? 0,
                    ["file"] = file,
                    ["uuid"] = list["uuid"]?.DeepClone()
                });
            }
            return new JsonObject { ["lists"] = lists };
        }

        /// <summary>
        /// {"list": {words, date_maj, description}} for the list whose uuid is list_uuid.
        /// </summary>
        JsonObject GetDrawingList(JsonObject parameters)
        {
            string uuid = Text(parameters["list_uuid"]);
            var list = ReadLists().Select(x => x.List).FirstOrDefault(x => Text(x["uuid"]) == uuid);
            if (list == null)
            {
                return Error("unknown list: " + uuid);
            }
            return new JsonObject
            {
                ["list"] = new JsonObject
                {
                    ["words"] = list["words"]?.DeepClone() ?? new JsonArray(),
                    ["date_maj"] = list["date_maj"]?.DeepClone(),
                    ["description"] = list["description"]?.DeepClone()
                }
            };
        }

        /// <summary>
        /// Counts one download of the list named by list.title and list.group (the app sends one
        /// language's side of each "French|English" text) in downloads.json, keyed by list uuid.
        /// </summary>
        JsonObject DownloadDrawingList(JsonObject parameters)
        {
            string title = Text(parameters["list"]?["title"])?.Trim();
            string group = Text(parameters["list"]?["group"])?.Trim() ?? "";
            if (title == null)
            {
                return Error("no list title");
            }
            var list = ReadLists().Select(x => x.List)
                .FirstOrDefault(x => Sides(Text(x["title"])).Contains(title) && Sides(Text(x["group"])).Contains(group));
            if (list == null)
            {
                return Error("unknown list: " + title);
            }

            lock (gate)
            {
                var downloads = File.Exists(DownloadsFile)
                    ? JsonNode.Parse(File.ReadAllText(DownloadsFile, Utf8)).AsObject()
                    : new JsonObject();
                string uuid = Text(list["uuid"]);
                if (downloads[uuid] is not JsonObject entry)
                {
                    entry = new JsonObject
                    {
                        ["title"] = list["title"]?.DeepClone(),
                        ["group"] = list["group"]?.DeepClone(),
                        ["count"] = 0
                    };
                    downloads[uuid] = entry;
                }
                entry["count"] = entry["count"].GetValue<int>() + 1;
                File.WriteAllText(DownloadsFile, downloads.ToJsonString(IndentedOptions), Utf8);
            }
            return new JsonObject { ["response"] = true };
        }

        /// <summary>
        /// Appends the message with its fields, as they came, and the time received to
        /// messages.jsonl. A request without a message gets an error.
        /// </summary>
        JsonObject SendMessage(JsonObject parameters)
        {
            if (string.IsNullOrWhiteSpace(Text(parameters["message"])))
            {
                return Error("The message is empty.");
            }
            var record = new JsonObject { ["date"] = DateTime.UtcNow.ToString("o") };
            foreach (string field in new[] { "user_mail", "message", "program", "smiley", "version", "device", "platform" })
            {
                record[field] = parameters[field]?.DeepClone();
            }
            lock (gate)
            {
                File.AppendAllText(MessagesFile, record.ToJsonString(JsonOptions) + "\n", Utf8);
            }
            return new JsonObject { ["response"] = true };
        }

        /// <summary>
        /// Validates nothing: every receipt is answered "fraud", the one refusal the app reads.
        /// </summary>
        static JsonObject ValidateReceipt()
        {
            return new JsonObject { ["receipt"] = "fraud" };
        }

        /// <summary>
        /// The lists kept in lists/*.json, by file name.
        /// </summary>
        List<(string File, JsonObject List)> ReadLists()
        {
            return Directory.GetFiles(ListsFolder, "*.json")
                .OrderBy(x => x, StringComparer.Ordinal)
                .Select(x => (Path.GetFileName(x), JsonNode.Parse(File.ReadAllText(x, Utf8)).AsObject()))
                .ToList();
        }

        /// <summary>
        /// A value's text: a string as is, anything else as its JSON.
        /// </summary>
        static string Text(JsonNode node)
        {
            if (node is JsonValue value && value.TryGetValue(out string text))
            {
                return text;
            }
            return node?.ToJsonString();
        }

        /// <summary>
        /// The sides of a "French|English" text.
        /// </summary>
        static IEnumerable<string> Sides(string text)
        {
            return (text ?? "").Split('|').Select(x => x.Trim());
        }
    }
}
