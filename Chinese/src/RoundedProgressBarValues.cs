/*
 * Shapes for JSON whose "data" object maps string keys to entries carrying string value and delta
 * fields.
 */
using Newtonsoft.Json;

namespace Chinese
{
	public class Values
	{
		[JsonProperty("data")]
		public System.Collections.Generic.Dictionary<string, Datum> Data { get; set; }
	}
    public class Datum
    {
		[JsonProperty("value")]
		public string Value { get; set; }
		[JsonProperty("delta")]
		public string Delta { get; set; }
	}
}
