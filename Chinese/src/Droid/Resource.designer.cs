namespace Chinese.Droid
{
    public partial class Resource
    {
        public partial class Styleable
        {
            private Styleable()
            {
            }
        }

        public class Transition
        {
            public const int lb_browse_enter_transition = 2131951616;
            public const int lb_browse_entrance_transition = 2131951617;
            public const int lb_browse_headers_in = 2131951618;
            public const int lb_browse_headers_out = 2131951619;
            public const int lb_browse_return_transition = 2131951620;
            public const int lb_details_enter_transition = 2131951621;
            public const int lb_details_return_transition = 2131951622;
            public const int lb_enter_transition = 2131951623;
            public const int lb_guidedstep_activity_enter = 2131951624;
            public const int lb_guidedstep_activity_enter_bottom = 2131951625;
            public const int lb_return_transition = 2131951626;
            public const int lb_shared_element_enter_transition = 2131951627;
            public const int lb_shared_element_return_transition = 2131951628;
            public const int lb_title_in = 2131951629;
            public const int lb_title_out = 2131951630;
            public const int lb_vertical_grid_enter_transition = 2131951631;
            public const int lb_vertical_grid_entrance_transition = 2131951632;
            public const int lb_vertical_grid_return_transition = 2131951633;

            static Transition()
            {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Transition()
            {
            }
        }

        public class Xml
        {
            public const int appwidgetprovider1 = 2132017152;
            public const int appwidgetprovider2 = 2132017153;
            public const int image_share_filepaths = 2132017154;
            public const int standalone_badge = 2132017155;
            public const int standalone_badge_gravity_bottom_end = 2132017156;
            public const int standalone_badge_gravity_bottom_start = 2132017157;
            public const int standalone_badge_gravity_top_start = 2132017158;
            public const int standalone_badge_offset = 2132017159;
            public const int xamarin_essentials_fileprovider_file_paths = 2132017160;

            static Xml()
            {
                Android.Runtime.ResourceIdManager.UpdateIdValues();
            }

            private Xml()
            {
            }
        }
    }
}
