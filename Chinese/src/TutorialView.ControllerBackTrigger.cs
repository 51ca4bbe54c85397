/*
 * Part of TutorialView that sends the controller's back-trigger event to GoBack and builds the
 * item template for tutorial parts. The constructor calls Start, then moves the event subscription
 * from the previous instance to the new one through a static field. CreatePartTemplate stacks
 * labels and an image bound by name to TutorialPart properties.
 */
using Xamarin.Forms;

namespace Chinese
{
    public partial class TutorialView : CustomContentView
    {
        /// <summary>
        /// Shared by all instances; holds the view whose handler is attached, so the next
        /// constructor can detach it.
        /// </summary>
        private static TutorialView current;

        public TutorialView()
        {
            Start();
            // Only the most recently created view stays subscribed to the controller event.
            if (current != null)
                FSApp.Controller.BackTriggeredTutorialForm -= current.OnBackTriggered;
            current = this;
            FSApp.Controller.BackTriggeredTutorialForm += OnBackTriggered;
        }

        /// <summary>
        /// Runs only while this instance is the one stored in current.
        /// </summary>
        private void OnBackTriggered()
        {
            GoBack();
        }

        private static DataTemplate CreatePartTemplate()
        {
            // The lambda runs for each item the template builds, and the bindings resolve against
            // that item's BindingContext.
            return new DataTemplate(() =>
            {
                var titleLabel = new Label();
                titleLabel.SetBinding(Label.TextProperty, nameof(TutorialPart.Title));

                var subTitleLabel = new Label();
                subTitleLabel.SetBinding(Label.TextProperty, nameof(TutorialPart.SubTitle));
                subTitleLabel.SetBinding(Label.FontFamilyProperty, nameof(TutorialPart.FontFamily));
                subTitleLabel.SetBinding(Label.HorizontalTextAlignmentProperty, nameof(TutorialPart.TextAlignment));

                var descriptionLabel = new Label();
                descriptionLabel.SetBinding(Label.TextProperty, nameof(TutorialPart.Description));
                descriptionLabel.SetBinding(Label.TextColorProperty, nameof(TutorialPart.TextColor));
                descriptionLabel.SetBinding(Label.FontAttributesProperty, nameof(TutorialPart.FontAttributes));
                descriptionLabel.SetBinding(Label.FontFamilyProperty, nameof(TutorialPart.FontFamily));
                descriptionLabel.SetBinding(Label.HorizontalTextAlignmentProperty, nameof(TutorialPart.TextAlignment));

                var image = new Image();
                image.SetBinding(Image.SourceProperty, nameof(TutorialPart.Image));

                // Child order gives the vertical order: title, subtitle, description, then image.
                return new StackLayout
                {
                    Children = { titleLabel, subTitleLabel, descriptionLabel, image }
                };
            });
        }
    }
}
