/*
 * Defines LanguageData, a flat set of public string fields with one string per named entry, and
 * AttachedProperties, which adds an AnimatedProgress attached property to ProgressBar.
 * LanguageData has no constructor, methods or initializers, so every field starts as null and
 * stays null until some caller assigns it. AttachedProperties works through a change callback:
 * setting AnimatedProgress on a ProgressBar cancels any animation running on it and animates
 * Progress toward the new value instead of jumping.
 */
using Xamarin.Forms.Xaml;
using System;
using System.Collections.Generic;
using SkiaSharp;
using Xamarin.Forms;

namespace Chinese
{
    /// <summary>
    /// These are plain fields rather than properties. They can be read and written directly, but
    /// Xamarin.Forms bindings only resolve properties, so a binding path naming one of these fields
    /// finds nothing. To bind, copy the string into a property or assign it in code.
    /// </summary>
    public class LanguageData
    {

        /// <summary>
        /// French, English and Spanish are ordinary strings like every other field, and this class
        /// gives them no special role.
        /// </summary>
        public string French;
        public string English;
        public string Spanish;

        /// <summary>
        /// The fields are independent: none is computed from another, and declaration order has no
        /// effect inside this class, so entries can be added or regrouped here freely.
        /// </summary>
        public string Write;
        public string Writing;
        public string Dictionary;
        public string Tables;
        public string Parameters;
        public string Close;
        public string Error;
        public string Informations;
        public string Yes;
        public string No;
        public string Add;
        public string Words;
        public string Search;
        public string Miscellaneous;
        public string Save;
        public string Reset;
        public string Edit;
        public string Send;
        public string Cancel;
        public string Email;
        public string ConnectionError;
        public string Delete;
        public string SendMessage;
        public string YourMessage;
        public string MessageSent;
        public string YourEmail;
        public string Version;
        public string References;
        public string Commentary;
        public string Numbers;

        public string NotFound;
        public string ColorThemeTitle;
        public string ColorThemeToggle;

        public string DownloadAudio;
        /// <summary>
        /// List, ListLabel, ListGroup and the other List-prefixed fields are separate strings.
        /// ListWords1 and ListWords2 are two fields, each assigned on its own.
        /// </summary>
        public string List;
        public string Edition;
        public string ListLabel;
        public string ListGroup;
        public string ListDescription;
        public string ListWords1;
        public string ListWords2;
        public string ListBrowse;
        public string Characters;
        public string CompleteListGroupName;
        public string NewItems;

        public string Learning;
        public string Display;

        public string Progress;
        /// <summary>
        /// From AddNewWordAutomatically through SortCharactersByPinyinComment, every field has a
        /// twin with the Comment suffix, while SortByDate stands alone. Each member of a pair is a
        /// separate field, so assigning the name leaves its Comment null.
        /// </summary>
        public string AddNewWordAutomatically;
        public string AddNewWordAutomaticallyComment;
        public string DailyNewWordCount;
        public string DailyNewWordCountComment;
        public string ShowPinyin;
        public string ShowPinyinComment;
        public string HearPinyin;
        public string HearPinyinComment;
        public string LearnTone;
        public string LearnToneComment;
        public string HearTone;
        public string HearToneComment;
        public string ShowWriting;
        public string ShowWritingComment;
        public string ShowWritingEnd;
        public string ShowWritingEndComment;
        public string ShowProgressionInWriting;
        public string ShowProgressionInWritingComment;
        public string CombineProgression;
        public string CombineProgressionComment;
        public string SortWordsByPinyin;
        public string SortWordsByPinyinComment;
        public string SortCharactersByPinyin;
        public string SortCharactersByPinyinComment;
        public string SortByDate;

        public string Items;
        public string Tones;
        public string Studied;
        public string InProgress;
        public string Known;
        /// <summary>
        /// ShowHint and NextCharacterDelay follow the same pairing with a Comment field, as do
        /// StrokeThickness, ReadPinyin and DecompositionExpanded further down.
        /// </summary>
        public string ShowHint;
        public string ShowHintComment;
        public string NextCharacterDelay;
        public string NextCharacterDelayComment;

        public string Remaining;
        public string TimeElapsed;
        public string Today;
        public string Practice;
        /// <summary>
        /// New and NewS are two distinct fields despite the shared stem. Neither falls back to the
        /// other, so code must name the one it means.
        /// </summary>
        public string New;
        public string NewS;
        public string Studying;
        public string Revising;
        public string Combined;
        public string CharactersInList;
        public string CharactersInActiveList;

        /// <summary>
        /// NotificationTitle and NotificationTitle2 are separate fields, as are
        /// NotificationCharacter and NotificationCharacters. A null in one is not filled from the
        /// other.
        /// </summary>
        public string NotificationTitle;
        public string NotificationTitle2;
        public string NotificationMessage;
        public string NotificationCharacter;
        public string NotificationCharacters;
        public string NotificationWeek;
        public string NotificationMonth;

        public string AppearsInCharacter;
        public string AppearsInRadical;

        public string DatabaseUpdate;
        public string Component;
        public string StrokeThickness;
        public string StrokeThicknessComment;
        public string Simplified;
        public string Traditional;
        public string Hour;
        public string NotificationNeverStarted;
        public string ComponentVisibilityText;
        public string ServerAvailableLists;
        public string ServerAvailableListsCount;
        public string Element;
        public string Loading2;
        public string DrawingListExists;
        public string Overwrite;
        /// <summary>
        /// Update and the later Update2 are separate fields, each holding its own string.
        /// </summary>
        public string Update;

        /// <summary>
        /// The Cloud-prefixed fields here, and CloudModified, CloudDataManagement and
        /// CloudAvailable further down, are declared apart but are stored the same way. Their
        /// placement in the class has no effect.
        /// </summary>
        public string LoadCloud;
        public string SaveCloud;
        public string Synchronization;
        public string CloudEmpty;
        public string CloudReplace;
        public string CloudSaved;
        public string CloudSaveFailed;
        public string CloudLoading;
        public string CloudSaving;
        public string CloudUnavailable;
        public string CloudSaveConfirm;

        public string FileSave;
        public string FileOpen;
        public string FileSaved;
        public string WrongFileFormat;

        public string SortExclusionFirst;
        public string SortExclusionLast;
        public string SortExclusionAlphabetically;

        public string Download;
        public string DeleteCharacter;

        public string StudyAll;
        public string StudyKnown;
        public string StudyUnknown;
        public string StudyErrors;
        public string StudyToday;
        public string StudyFavorites;

        public string Copy;

        public string ShowMore;
        public string ShowLess;

        public string Revise;
        public string CompleteList;
        public string LoadComponents;
        public string ReadPinyin;
        public string ReadPinyinComment;
        public string DecompositionExpanded;
        public string DecompositionExpandedComment;
        public string Definitions;
        public string DeleteList;
        public string SystemColorThemeToggle;

        public string DarkLogo;
        public string LightLogo;
        public string IconTitle;

        public string Grammar;
        public string HskGrammar;
        public string MeasureWords;
        /// <summary>
        /// MeasureWords1 through MeasureWords6 are six separate fields rather than an array, so
        /// they cannot be indexed or looped over. Code choosing one by number has to name it, and
        /// adding a seventh means declaring a new field. Numbers1 is likewise separate from
        /// Numbers.
        /// </summary>
        public string MeasureWords1;
        public string MeasureWords2;
        public string MeasureWords3;
        public string MeasureWords4;
        public string MeasureWords5;
        public string MeasureWords6;
        public string Numbers1;
        public string Revision;
        public string ShowCardTranslationDelay;
        public string DetailExampleCount;
        public string ShowHskGrammaticalPoints;
        public string BuySubscription;
        public string Font;
        public string AppRestart;
        public string DefaultIcon;
        public string CurrentItemsShort;
        public string LastWritten;
        public string Home;
        public string NewList;
        public string LastPracticeLength;
        public string ShowGammarExample;
        public string SendMail;
        public string CloudModified;
        public string CloudDataManagement;
        public string CloudAvailable;

        public string Message;
        public string CloudLocalMessage;
        public string Sorting;

        public string HearStrokePinyin;
        public string Statistics;

        public string ProgressionLegendGeneralShort;
        public string ProgressionLegendWritingShort;
        public string ProgressionLegendTonesShort;
        public string Locatives;
        public string CompoundLocatives;
        /// <summary>
        /// Correct and Incorrect are distinct from CorrectU and IncorrectU, which are declared
        /// later. Assigning one pair leaves the other null.
        /// </summary>
        public string Correct;
        public string Incorrect;
        public string ShowOtherCharacter;
        public string ShowDictionaryPinyin;
        public string ShowTranslation;
        public string Study;
        public string NoBackup;
        public string DeleteItem;
        public string MyLists;
        public string RemoveItem;
        public string WordEquals;
        public string WordStartingWith;
        public string WordContaining;
        public string WordEndingWith;

        public string Favorite;
        public string OtherGroup;
        public string LoadMore;
        public string SortFavoritesByDate;
        public string SortHistoryByDate;
        public string Examples;
        public string ExampleSentences;
        public string NoWordsFound;
        public string See_examples;
        public string ViewReferences;
        /// <summary>
        /// See_examples, Element_study and Alone_character_drawing keep underscores in their names,
        /// unlike the fields around them. Any lookup or mapping by field name must use them exactly
        /// as written.
        /// </summary>
        public string Element_study;
        public string Alone_character_drawing;
        public string Stroke;
        public string UnihanInformation;
        public string Variants;
        public string Variant;
        public string SemanticVariant;
        public string SpecializedSemanticVariant;
        public string VariantSimplified;
        public string VariantTraditional;
        /// <summary>
        /// Nine HistoryGroup fields run from HistoryGroupToday to HistoryGroup2years. They are
        /// declared in that order, but nothing in this class relies on the order.
        /// </summary>
        public string HistoryGroupToday;
        public string HistoryGroupYesterday;
        public string HistoryGroupThisWeek;
        public string HistoryGroupLastWeek;
        public string HistoryGroupThisMonth;
        public string HistoryGroupLastMonth;
        public string HistoryGroupThisYear;
        public string HistoryGroupLastYear;
        public string HistoryGroup2years;
        /// <summary>
        /// Pronouns heads six Pronouns-prefixed fields. The heading string and each sub-entry are
        /// separate fields, so each must be set for it to be non-null.
        /// </summary>
        public string Pronouns;
        public string PronounsPersonal;
        public string PronounsPossessive;
        public string PronounsClassical;
        public string PronounsDemonstrative;
        public string PronounsInterrogative;
        public string PronounsIndefinite;

        public string DirectionalVerbs;
        public string Radical;
        public string Radicals;
        public string StudiedElements;
        public string All;
        public string Summary;
        public string CorrectU;
        public string IncorrectU;
        public string HistoryNoData;
        public string DurationInMinutes;
        public string Continue;
        public string ElementsToReview;
        public string Restart;
        public string Never;
        public string ShowZhuyin;
        public string TranscriptionPinyin;
        public string TranscriptionZhuyin;
        public string LastSession;
        public string SendingMessage;
        public string ListProtected;
        public string NetworkError;
        public string NetworkNoConnection;
        public string NetworkConnection;
        public string UpdateConfirmation;

        public string Update2;
        public string GenderMale;
        public string GenderFemale;
        public string ContinentalChina;
        public string Voice;
        public string VoiceSlow;
        public string VoiceNormal;
        public string VoiceFast;
        public string VoiceSpeed;
        public string Audio;
        public string EditableList;
        public string ResetItem;
        public string ResetItems;
        public string CreationDate;
        public string UpdateDate;

        public string Notifications;
        public string ShowNotifications;
        public string ShowIconBadge;
        public string ManageNotifications;
        public string ManageSettings;
        public string Automatic;
        public string Language;
        public string ManageLists;

        public string AutomaticCardChanging;
        public string AutomaticCardChangingDelay;
        public string ResetProgression;
        public string Pinyin;
        public string Both;
        public string LetsGo;
        public string Item;

        public string WrongTranslation;
        public string HearAllSyllables;
        public string OpenInPleco;
        public string RateAppStore;
        public string ShareApp;
        public string AppInformation;

        public string Grouping;
        public string SessionLast;
        public string AddFavorites;
        public string RemoveFavorites;
        public string TitleHistory;
        public string TitleFavorites;
        public string TextAnalysis;

        public string SubscriptionMonthly;
        public string SubscriptionSixMonthly;
        public string SubscriptionYearly;
        public string SubscriptionNone;
        public string SubscriptionManage;

        /// <summary>
        /// ExportChinese, ExportPinyin and ExportTranslation are separate from ExportLabelChinese,
        /// ExportLabelPinyin and ExportLabelTranslations, and only the last of these is plural.
        /// Each of the six is assigned on its own, and any one left unassigned reads null.
        /// </summary>
        public string ExportItems;
        public string ExportCharacters;
        public string ExportWritingSheet;
        public string Export;
        public string ExportLabelChinese;
        public string ExportLabelPinyin;
        public string ExportLabelTranslations;
        public string ExportPrint;
        public string ExportHorizontalLines;
        public string ExportVerticalLines;
        public string ExportBorders;
        public string ExportChinese;
        public string ExportPinyin;
        public string ExportTranslation;
        public string ExportPDF;
        public string ExportCSV;
        public string ExportSheetPinyin;
        public string ExportSheetFirstLine;
        public string ExportPages;
        public string ExportParameters;
        public string ExportHeader;
        public string ExportPrintConfirm;

        public string LoadingElements;
        public string Website;
        public string ExportMail;
        public string MoreExamples;

        /// <summary>
        /// ListDuplicateEditableMessage, ListDuplicateEditableMessage2 and
        /// ListDuplicateEditableMessage3 are three distinct fields, not parts of one string. The
        /// ListDescription-prefixed fields below them likewise each hold their own value.
        /// </summary>
        public string ListDuplicateEditable;
        public string ListDuplicate;
        public string ListEditable;
        public string ListDuplicateEditableMessage;
        public string ListDuplicateEditableMessage2;
        public string ListDuplicateEditableMessage3;
        public string ListCopy;
        public string ListDescriptionComplete;
        public string ListDescriptionCurrent;
        public string ListDescriptionToday;
        public string ListDescriptionKnown;
        public string ListDescriptionDifficult;
        public string ListDescriptionErrors;
        public string ListDescriptionFavorites;
        public string ListStateActive;
        public string ListStateInactive;

        /// <summary>
        /// The TutorialStudy-prefixed fields and the TutorialStudyList-prefixed ones after
        /// StudyView are distinct, for example TutorialStudyEdit versus TutorialStudyListEdit, so
        /// each needs its own value.
        /// </summary>
        public string Tutorials;
        public string TutorialShowAgain;
        public string TutorialReset;
        public string TutorialSwipe;

        public string TutorialButton;
        public string TutorialButtonNext;
        public string TutorialButtonPrevious;
        public string TutorialShowHelp;

        public string TutorialWelcomeTitle;
        public string TutorialWelcomeDescription;
        public string TutorialWelcomeDescription2;

        public string TutorialStudy;
        public string TutorialStudyEdit;
        public string TutorialStudyTrash;
        public string TutorialStudyAdd;
        public string TutorialStudyWrite;
        public string TutorialStudyTranslate;
        
        public string StudyView;
        public string TutorialStudyListDescription;
        public string TutorialStudyListExport;
        public string TutorialStudyListEdit;
        public string TutorialStudyListInclusions;
        public string TutorialStudyListInformation;
        public string TutorialStudyListTrash;
        public string TutorialStudyListWrite;
        public string TutorialStudyListTranslate;
        public string TutorialDictionaryDescription;
        public string TutorialDictionarySearchRadical;
        public string TutorialDictionarySearchDraw;
        public string TutorialDictionarySearchKeyboard;
        public string TutorialDictionaryHistory;
        public string TutorialDictionaryFavorites;
        public string TutorialDictionaryAddList;
        public string TutorialDictionaryAddFavorites;

        public string DarkLabel;
        public string LightLabel;
        public string SubscriptionButtonSee;
        public string SubscriptionButtonSave;
        public string SubscriptionUnlock;
        /// <summary>
        /// From here to SubscriptionSupport, the fields come in pairs: a name with the Title
        /// suffix, then the same name without it, such as SubscriptionUnlimitedWritingTitle and
        /// SubscriptionUnlimitedWriting. Each half of a pair is its own field.
        /// </summary>
        public string SubscriptionUnlimitedWritingTitle;
        public string SubscriptionUnlimitedWriting;
        public string SubscriptionUnlimitedDownloadsTitle;
        public string SubscriptionUnlimitedDownloads;
        public string SubscriptionAdditionalTranslationTitle;
        public string SubscriptionAdditionalTranslation;
        public string SubscriptionUnlimitedTranslationTitle;
        public string SubscriptionUnlimitedTranslation;
        public string SubscriptionUlimitedListsTitle;
        public string SubscriptionUlimitedLists;
        public string SubscriptionUnlimitedStatisticsTitle;
        public string SubscriptionUnlimitedStatistics;
        public string SubscriptionUnlimitedWritingSheetsTitle;
        public string SubscriptionUnlimitedWritingSheets;
        public string SubscriptionSettingsTitle;
        public string SubscriptionSettings;
        public string SubscriptionSupportTitle;
        public string SubscriptionSupport;
        public string SubscriptionMonth;
        public string Subscription6Month;
        public string SubscriptionYear;
        public string SubscriptionTrial;
        public string SubscriptionPopular;
        public string SubscriptionRestore;
        public string SubscriptionCancel;
        public string SubscriptionAlreadyPurchased;
        public string SubscriptionLoadingError;
        public string SubscriptionPurchaseError;
        public string SubscriptionCGU;
        public string SubscriptionPrivacy;

        public string SubscriptionImpossible;
        public string SubscriptionNoneFoundTitle;
        public string SubscriptionNoneFound;
        public string SubscriptionExpired;
        public string SubscriptionPending;
        public string SubscriptionFree;
        public string SubscriptionFound;

        public string Help;
        public string LockedFeatureTitle;
        /// <summary>
        /// LockedFeatureTitle and LockedFeatureTitle2 are two separate fields.
        /// </summary>
        public string LockedFeatureTitle2;
        public string LockedFeatureDescription;
        public string Program;
        public string Database;
        public string EntriesCount;
        public string CharactersCount;
        public string TutorialWriting;
        public string TutorialProgress;
        public string TutorialWidgetsTitle;
        public string TutorialWidgets;

        public string ServerUnavailable;
        public string ListStudyEmpty;
        public string RequestList;
        public string RequestListManualOrWords;

        public string Reminder;
        public string ReminderCloudSaving;
        public string ReminderCloudSavingSave;
        public string PreviousCrashTitle;
        public string PreviousCrashMessage;
        public string PreviousCrashEmail;
        public string PreviousCrashNotification;

        public string NewItemAdded;

        public string NewItemNotAdded;

        public string Translations;
        public string Details;

        public string Validate;
        public string CheckAll;
        public string UncheckAll;
        public string SortAll;

        public string ExpiredSubscriptionTitle;
        public string ExpiredSubscription;

        public string PaymentPending;

        public string ThemeChanged;
        public string NoMailClient;
        public string InvalidSubscription;

        public string GrammaticalWords;
        public string Adverbs;

    }

    /// <summary>
    /// Holds attached properties for stock controls. Being static, it is never instantiated; a
    /// property is set on the target, for example
    /// progressBar.SetValue(AttachedProperties.AnimatedProgressProperty, 0.5).
    /// </summary>
    public static class AttachedProperties
    {
        /// <summary>
        /// Registered with owner type ProgressBar and a default of 0.0. The callback casts its
        /// target to ProgressBar, so setting this on any other kind of element fails with an
        /// invalid cast. The callback fires only when the stored value changes, so setting the same
        /// value twice does not restart the animation.
        /// </summary>
        public static BindableProperty AnimatedProgressProperty = BindableProperty.CreateAttached("AnimatedProgress", typeof(double), typeof(ProgressBar), 0.0, propertyChanged: (b, o, n) => ProgressBarProgressChanged((ProgressBar)b, (double)n));

        static void ProgressBarProgressChanged(ProgressBar progressBar, double progress)
        {
            // Cancelling first stops an animation still running from an earlier value, so the bar
            // heads only for the newest target. Example: set 0.3, then 0.7 after 200 ms. The first
            // animation stops part-way, and a new 800 ms animation runs from wherever Progress
            // stands to 0.7.
            progressBar.CancelAnimations();
            // ProgressTo animates Progress from its current value to the target over 800 ms with
            // SinOut easing. The attached value itself is stored at once; only the visible
            // Progress lags behind.
            progressBar.ProgressTo(progress, 800, Easing.SinOut);
        }
    }
}
