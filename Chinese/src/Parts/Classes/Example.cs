/*
 * Data record of one example: an id, its Chinese text, pinyin, English and French.
 */
namespace Chinese.Parts.Classes
{
    public class Example
    {
        public int EXAMPLE_ID { get; set; }
        public string CHINESE { get; set; }
        public string PINYIN { get; set; }
        public string ENGLISH { get; set; }
        public string FRENCH { get; set; }
    }
}
