/*
 * Plain property bag for a voice's name, language, gender and identifier.
 */
namespace Chinese
{
    public class Voice
    {
        public string Name { get; set; }
        public string Language { get; set; }
        public string Gender { get; set; }
        public string Identifier { get; set; }
    }
}
