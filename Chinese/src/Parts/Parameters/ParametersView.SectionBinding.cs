/*
 * Binds a settings section to a sequence of menu items through a generic BindItems call. Each item
 * is paired with a flag, and the separator visibility is read and written through lambdas. A
 * per-parent array holds the section, the view and the last item, and the cell factory reads it
 * back by position.
 */
using System.Collections.Generic;
using System.Linq;
using Chinese;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Chinese.Parts.Parameters
{
    public partial class ParametersView : CustomContentView
    {
        /// <summary>
        /// Bind the section to the menu items. The key selector returns a tuple holding the separator visibility of the item.
        /// </summary>
        public static void BindSection(Section section, IEnumerable<MenuItem> items)
        {
            // The key lambda pairs each item with true. The getter yields
            // (IsBottomSeparatorVisible, true) for a MenuItem and (false, false) for anything
            // else. The setter changes only MenuItem instances.
            section.BindItems<MenuItem, bool>(items,
                                              item => (item, true),
                                              groupItem => groupItem is MenuItem n ? (n.IsBottomSeparatorVisible, true) : default((bool, bool)),
                                              (groupItem, b) => { if (groupItem is MenuItem n) { n.IsBottomSeparatorVisible = b; } },
                                              a => a,
                                              pv => pv.Home,
                                              setView: null,
                                              getView: null,
                                              unbindAction: null,
                                              reuseBindings: true,
                                              optimiseDispose: true,
                                              parentValues: p =>
                                              {
                                                  // Each call enumerates items again. The result is
                                                  // null when items is empty.
                                                  var lastItem = items.LastOrDefault();
                                                  // The slot order is fixed: 0 is the section, 1 is
                                                  // the view (or null when p is not a ParametersView),
                                                  // and 2 is the last item. The cell factory below
                                                  // reads the slots by these indexes.
                                                  return new object[] {
                                                  section,
                                                  p is ParametersView root ? root : (ParametersView)null,
                                                      lastItem
                                              };
                                              }, v => cell =>
                                              {
                                                  // The v parameter must be the array built by
                                                  // parentValues. Any other value gives null here, and
                                                  // the indexing below then throws.
                                                  var parentValues = v as object[];
                                                  var section = parentValues[0] as Section;
                                                  var root = parentValues[1] as ParametersView;
                                                  var lastItem = parentValues[2] as MenuItem;
                                                  // The path "Item1.IsEnabled" reaches the menu item
                                                  // through the first field of the key tuple. The
                                                  // converter passes the value through unchanged.
                                                  return cell
                                              .SetBindings(TextCell.IsEnabledProperty, "Item1.IsEnabled",
                                                  convert: input => input,
                                                  mode: BindingMode.Default);
                                              });
        }
    }
}
