/*
 * Returns EmptyTemplate for a DrawingList whose IsEmpty is true and ListTemplate otherwise. Each
 * item must be a DrawingList for the cast to succeed.
 */
using Chinese.Parts.Classes;
using Xamarin.Forms;

namespace Chinese
{
    public class DrawingListViewTemplateSelector : DataTemplateSelector
    {
        public DataTemplate ListTemplate { get; set; }
        public DataTemplate EmptyTemplate { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            if (((DrawingList)item).IsEmpty) return EmptyTemplate;
            return ListTemplate;
        }
    }
}
