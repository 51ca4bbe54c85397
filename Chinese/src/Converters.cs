/*
 * Value converters and a group lookup helper that drive how grouped Syncfusion list views look in
 * Xamarin.Forms bindings. GetGroup finds the group header that owns a bound item.
 * ItemRadiusConverter uses it to round the corners of the first and last cells of each group. The
 * other converters read a bound GroupResult, or a plain value, and turn it into a font size,
 * margin, visibility flag, height, count or header text. No converter supports a real reverse
 * conversion: each ConvertBack hands back its input or a fixed value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Chinese;
using Syncfusion.DataSource.Extensions;
using Syncfusion.ListView.XForms;
using Xamarin.Forms;

namespace Chinese
{
    public static class Converters
    {
        /// <summary>
        /// Resolves the group an item belongs to in three passes, each used only if the one before
        /// it found nothing. First it compares the item's GroupName with each top-level group key
        /// and then each subgroup key, trimmed and lower-cased. Next it does a culture-aware,
        /// case-insensitive search of DisplayItems for a header with that key. Last it falls back
        /// to position in the display.
        /// </summary>
        public static GroupResult GetGroup(SfListView listView, object itemData)
        {
            if (itemData is MenuItem item)
            {
                // The top-level match is checked before that group's subgroups, so a parent and a
                // child with the same key resolve to the parent.
                foreach (GroupResult group in listView.DataSource.Groups as List<GroupResult>)
                {
                    if ((group.Key?.ToString().Trim().ToLower() ?? "") == (item.GroupName?.Trim().ToLower() ?? "")) return group;
                    if (group.SubGroups?.Count() > 0)
                    {
                        foreach (GroupResult subgroup in group.SubGroups)
                        {
                            if ((subgroup.Key?.ToString().Trim().ToLower() ?? "") == (item.GroupName?.Trim().ToLower() ?? "")) return subgroup;
                        }
                    }
                }
            }

            // Runs for both unmatched MenuItems and other item types; a non-MenuItem gives a null
            // GroupName on the right-hand side.
            var returnedGroup = listView.DataSource.DisplayItems.FirstOrDefault(x => x is GroupResult && string.Equals((x as
                GroupResult)?.Key?.ToString().Trim(), (itemData as MenuItem)?.GroupName?.Trim(), StringComparison.CurrentCultureIgnoreCase))
                as GroupResult;
            if (returnedGroup == null)
            {
                // Positional fallback keeps the last header seen before the item. For example,
                // with DisplayItems [Header A, item1, Header B, item2], asking for item2 returns
                // Header B. If the item is not in DisplayItems, the last header in the list is
                // returned.
                foreach (var data in listView.DataSource.DisplayItems)
                {
                    if (data == itemData) break;
                    if (data is GroupResult res)
                        returnedGroup = res;
                }
            }

            return returnedGroup;
        }
    }

    /// <summary>
    /// Chooses header styling from an integer value. The value 1 gets one look and every other
    /// value gets another, and the branch is picked by the name of the binding's target type.
    /// </summary>
    public class MultiGroupHeaderMarginConverter : IValueConverter
    {
        /// <summary>
        /// The value must be a boxed int, or the casts throw. Target types other than the five
        /// handled here return null, so the binding falls back to its default.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType != null)
            {
                if (targetType.Name == "Double")
                {
                    if ((int)value == 1)
                        return Device.GetNamedSize(NamedSize.Medium, typeof(Label));
                    else
                        return Device.GetNamedSize(NamedSize.Small, typeof(Label));
                }
                // A value other than 1 gets a wider left inset on iOS (20) than on other platforms
                // (12).
                if (targetType.Name == "Thickness")
                {
                    if ((int)value == 1)
                        return new Thickness(0, 20, 0, 0);
                    else
                        return new Thickness(Device.RuntimePlatform == Device.iOS ? 20 : 12, 15, 0, 0);
                }
                if (targetType.Name == "LayoutOptions")
                {
                    if ((int)value == 1)
                        return LayoutOptions.Center;
                    else
                        return LayoutOptions.Start;
                }
                if (targetType.Name == "Color")
                {
                    if ((int)value == 1)
                        return Application.Current.Resources["defaultTextColor"];
                    else
                        return Application.Current.Resources["lightTextColor"];
                }
                // Both "Bool" and "Boolean" are accepted. Value 1 yields false, so the bound
                // element is hidden for that case.
                if (targetType.Name == "Bool" || targetType.Name == "Boolean")
                {
                    if ((int)value == 1)
                        return false;
                    else
                        return true;
                }
            }
            return null;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (targetType.Name == "Thickness")
            {
                if ((int)value == 1)
                    return new Thickness(0, 0, 0, 0);
                else
                    return new Thickness(0, 0, 0, 0);
            }
            return value;
        }
    }

    /// <summary>
    /// Rounds the outer corners of the cells at the edges of a group, or of the whole list when it
    /// has no groups, using the "groupCornerRadius" app resource. The list view must be passed as
    /// the converter parameter; without it every cell gets zero radius.
    /// </summary>
    public class ItemRadiusConverter : IValueConverter
    {
        /// <summary>
        /// Reassigned from the parameter on every Convert call, so it only holds the list view of
        /// the most recent call.
        /// </summary>
        private CustomListView listView;

        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            listView = parameter as CustomListView;
            var margins = new CornerRadius(0, 0, 0, 0);
            if (listView != null)
            {
                // The resource must be present and its text must parse as an int. This line sits
                // outside the try blocks, so a missing or bad resource throws out of Convert.
                var groupCornerRadius = int.Parse(Application.Current.Resources["groupCornerRadius"].ToString());
                int lastIndex;
                    
                // With no groups, or a null item, the flat Items list stands in for a single
                // group. Any exception, such as an out-of-range index on an empty list, is
                // swallowed and the radius gathered so far is returned.
                if (value == null || (listView.DataSource.Groups as List<GroupResult>).Count == 0)
                {
                    try
                    {
                        // One column: the first item rounds its top corners and the last rounds
                        // its bottom corners. A lone item rounds all four, because the later check
                        // overrides the earlier ones.
                        if (listView.Columns == 1)
                        {
                            if (listView.DataSource.Items[0] == value)
                                margins = new CornerRadius(groupCornerRadius, groupCornerRadius, 0, 0);
                            else
                            {
                                lastIndex = listView.DataSource.Items.Count - 1;
                                if (listView.DataSource.Items[lastIndex] == value)
                                    margins = new CornerRadius(0, 0, groupCornerRadius, groupCornerRadius);
                            }
                            if (listView.DataSource.Items[0] == value && listView.DataSource.Items.Count == 1)
                                margins = new CornerRadius(groupCornerRadius, groupCornerRadius, groupCornerRadius, groupCornerRadius);
                        }
                        else
                        {
                            // Several columns: only the first row is rounded. With Columns = 3,
                            // item 0 gets the top-left corner and item 2 gets the top-right
                            // corner.
                            if (listView.DataSource.Items[0] == value)
                                margins = new CornerRadius(groupCornerRadius, 0, 0, 0);
                            else if (listView.DataSource.Items.Count >= listView.Columns - 1 && listView.DataSource.Items[listView.Columns - 1] == value)
                                margins = new CornerRadius(0, groupCornerRadius, 0, 0);
                        }
                    }
                    catch { }
                    return margins;
                }

                try
                {
                    // Grouped case: the same corner rules are applied to the items of the group
                    // that owns this item, found through GetGroup. If no group is found, the
                    // radius stays zero.
                    var items = Converters.GetGroup(listView, value)?.Items?.ToList<object>().ToList();
                    if (items != null)
                    {

                        if (listView.Columns == 1)
                        {
                            if (items[0] == value)
                                margins = new CornerRadius(groupCornerRadius, groupCornerRadius, 0, 0);
                            else
                            {
                                lastIndex = items.Count - 1;
                                if (items[lastIndex] == value)
                                    margins = new CornerRadius(0, 0, groupCornerRadius, groupCornerRadius);
                            }
                            if (items[0] == value && items.Count == 1)
                                margins = new CornerRadius(groupCornerRadius, groupCornerRadius, groupCornerRadius, groupCornerRadius);
                        }
                        else
                        {
                            if (items[0] == value)
                                margins = new CornerRadius(groupCornerRadius, 0, 0, 0);
                            else if (items.Count >= listView.Columns - 1 && items[listView.Columns - 1] == value)
                                margins = new CornerRadius(0, groupCornerRadius, 0, 0);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    // Failures are written to the console and do not reach the binding; the radius
                    // set before the failure is still returned.
                    System.Console.WriteLine("--------------------------- Converter error : " + ex);
                }
            }

            return margins;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Returns a zero Thickness for every value.
    /// </summary>
    public class ItemMarginConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
        {
            return new Thickness(0, 0, 0, 0);
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Returns false only when the bound group has an item list with zero entries. A null group or
    /// null Items gives a null count, and null == 0 is false, so the result stays true.
    /// </summary>
    public class GroupCountConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var group = value as GroupResult;
            bool returnType = true;
            if (group?.Items?.ToList<MenuItem>().Count() == 0)
            {
                returnType = false;
            }

            return returnType;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Adds up ENTRY_COUNT over the group's items, each cast to DrawingList. A null group or null
    /// Items gives 0.
    /// </summary>
    public class GroupTotalConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var group = value as GroupResult;
            int returnValue = 0;
            if (group != null)
            {
                return group.Items?.ToList<MenuItem>().Sum(x => (x as Chinese.Parts.Classes.DrawingList).ENTRY_COUNT) ?? 0;
            }

            return returnValue;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    public class GroupHistoryConverter : IValueConverter
    {
        /// <summary>
        /// Keeps the text after the last '|'. For example, "a|b|c" becomes "c". Text with no '|'
        /// passes through unchanged, and null becomes an empty string.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string name = value?.ToString() ?? "";

            if (name.Contains("|"))
            {
                name = name.Split('|').Last();
            }

            return name;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    public class GroupDrawingStudyConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // '#' takes precedence over '|'. For example, "x|y#z" splits on '#' and gives "z".
            // Only when there is no '#' is '|' used.
            string name = value?.ToString() ?? "";

            if (name.Contains("#"))
            {
                name = name.Split('#').Last();
            }else if (name.Contains("|"))
            {
                name = name.Split('|').Last();
            }
            return name;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    /// <summary>
    /// Gives a header height of 30 for any value, and 0 only for a GroupResult whose key is null or
    /// empty, which collapses an unnamed header.
    /// </summary>
    public class GroupHeightConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var group = value as GroupResult;
            var returnValue = 30d;
            if(group != null)
            {
                if (string.IsNullOrEmpty(group.Key?.ToString()))
                    returnValue = 0;
            }
            return returnValue;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return 0;
        }
    }

    public class GroupHomeCountConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var group = value as GroupResult;
            // Returns false when the group holds any item with GroupIndex 2. Non-group values and
            // every other group give true.
            if (value is GroupResult)
            {
                var value_ignore = (group?.Items?.ToList<MenuItem>().FirstOrDefault(x => x.GroupIndex == 2));
                if (value_ignore != null)
                    return false;
            }
            return true;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    public class GroupHomeImageConverter : IValueConverter
    {
        /// <summary>
        /// Tells whether the image named by the parameter should show for a group. Items with
        /// GroupIndex 1 are checked first and answer only for "history". Failing those, items with
        /// GroupIndex 2 answer only for "favorites". Everything else gives false.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var group = value as GroupResult;
            if (group != null)
            {
                var value_history = (group?.Items?.ToList<MenuItem>().FirstOrDefault(x => x.GroupIndex == 1));
                if (value_history != null) {
                    // A group holding both kinds of item is decided here, so "favorites" returns
                    // false for it.
                    if (parameter.ToString() == "history")
                        return true;
                    else
                        return false;
                }
     
                var value_ignore = (group?.Items?.ToList<MenuItem>().FirstOrDefault(x => x.GroupIndex == 2));
                if (value_ignore != null) { 
                    if (parameter.ToString() == "favorites")
                        return true;
                    else
                        return false;
                }
            }
            return false;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }

    public class GroupHeaderConverter : IValueConverter
    {
        /// <summary>
        /// Builds the header title from the GroupName of the group's items. Later checks overwrite
        /// earlier ones, so the priority runs from lowest to highest: Traductions, Caractères,
        /// Composants, then the "Exemples..." names. The singular form is used for a single item.
        /// </summary>
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var group = value as GroupResult;
            string displayName = "";
            if (group != null)
            {
                var items = group?.Items?.ToList<Parts.Classes.DictionaryEntry>().Where(x => x.GroupName == "Traductions")?.ToList();
                if (items?.Count > 0)
                {
                    if (items.Count > 1)
                        displayName = "Traductions";
                    else
                        displayName = "Traduction";
                }

                items = group?.Items?.ToList<Parts.Classes.DictionaryEntry>().Where(x => x.GroupName == "Caractères")?.ToList();
                if (items?.Count > 0)
                {
                    if (items.Count > 1)
                        displayName = "Caractères";
                    else
                        displayName = "Caractère";
                }

                items = group?.Items?.ToList<Parts.Classes.DictionaryEntry>().Where(x => x.GroupName == "Composants")?.ToList();
                if (items?.Count > 0)
                {
                    if (items.Count > 1)
                        displayName = "Composants";
                    else
                        displayName = "Composant";
                }

                // Each distinct "Exemples" name is processed in order of first appearance, and the
                // last one wins. A plural count is appended, so three items named "Exemples A"
                // give "Exemples A (3)".
                var groupList = group?.Items?.ToList<Parts.Classes.DictionaryEntry>().Where(x => x.GroupName.StartsWith("Exemples"))
                    .Select(x=> x.GroupName).ToList();
                foreach (var groupKey in groupList.Distinct().ToList())
                {
                    items = group?.Items?.ToList<Parts.Classes.DictionaryEntry>().Where(x => x.GroupName == groupKey)?.ToList();
                    if (items?.Count > 0)
                    {
                        if (items.Count > 1)
                            displayName = groupKey + " (" + items.Count + ")";
                        else
                            displayName = groupKey;
                    }
                }
            }

            return displayName;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;
        }
    }
}
