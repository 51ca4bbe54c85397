/*
 * Chooses one of three templates for each DrawingStudy item.
 */
using Chinese.Parts.Classes;
using Xamarin.Forms;

namespace Chinese
{
    public class DrawingStudyViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate WordTemplate { get; set; }
        public DataTemplate CharacterTemplate { get; set; }
        public DataTemplate EmptyTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            var ds = (DrawingStudy)item;
            // IS_CHARACTER is tested first, so a character item gets CharacterTemplate even when
            // IsEmpty is true. Only non-character items can get EmptyTemplate.
            if (ds.IS_CHARACTER) return CharacterTemplate;
            else if (ds.IsEmpty) return EmptyTemplate;
            else return WordTemplate;
        }
    }
}
