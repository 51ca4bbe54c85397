/*
 * Chooses the row template for each dictionary entry in a word's detail list by testing its flags
 * in a fixed order, so when several flags are set the first match decides. Entries with none of
 * the flags fall back to their group name: the characters group, the components group, groups
 * whose name starts with "Ex", and the definition template otherwise.
 */
using System;
using Xamarin.Forms;
using Chinese.Parts.Classes;
using static Chinese.Constants;

namespace Chinese
{
	public class WordDetailsListViewTemplateSelector : DataTemplateSelector
	{
		public DataTemplate DefinitionTemplate { get; set; }
		public DataTemplate StudyTemplate { get; set; }
		public DataTemplate VariantTemplate { get; set; }
		public DataTemplate WordTemplate { get; set; }
		public DataTemplate CharacterTemplate { get; set; }
		public DataTemplate ComponentTemplate { get; set; }
		public DataTemplate CharactersTemplate { get; set; }
		public DataTemplate ComponentsTemplate { get; set; }
		public DataTemplate CharactersSeparatorTemplate { get; set; }
		public DataTemplate ListSeparatorTemplate { get; set; }
		public DataTemplate MoreListSeparatorTemplate { get; set; }
		public DataTemplate ComponentVisibilityTemplate { get; set; }
		public DataTemplate GrammarTemplate { get; set; }
		public DataTemplate SourceTemplate { get; set; }

		protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
		{
			var lineStr = (DictionaryEntry)item;

			// Definition and list membership are tested before everything else, so a variant that
			// is also in a list gets StudyTemplate.
			if (lineStr.IsDefinition) return DefinitionTemplate;
			if (lineStr.IsInList) return StudyTemplate;

			if (lineStr.IsCharacters)
			{
				// Character-list entries split on IsRadicals: radical lists get
				// CharactersTemplate, all others ComponentsTemplate.
				if (lineStr.IsRadicals) return CharactersTemplate;
				return ComponentsTemplate;
			}

			if (lineStr.IS_VARIANT) return VariantTemplate;
			if (lineStr.IsCharactersSeparator) return CharactersSeparatorTemplate;
			if (lineStr.IsComponentVisibilitySeparator) return ComponentVisibilityTemplate;
			if (lineStr.IsGrammar) return GrammarTemplate;
			if (lineStr.ShowMoreList) return MoreListSeparatorTemplate;
			if (lineStr.IsSource) return SourceTemplate;
			if (lineStr.IsListSeparator) return ListSeparatorTemplate;

			if (lineStr.GroupName == Localization.Label.Characters) return CharacterTemplate;
			// The components group name is the localized component label with "s" appended, so a
			// label of "Component" matches "Components".
			if (lineStr.GroupName == Localization.Label.Component + "s") return ComponentTemplate;
			if (lineStr.GroupName?.StartsWith("Ex") == true) return WordTemplate;
			if (lineStr.IsInList) return StudyTemplate;
			return DefinitionTemplate;
		}
	}
}
