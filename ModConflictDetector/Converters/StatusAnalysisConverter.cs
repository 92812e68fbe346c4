/*
 * Maps a StatusAnalysis enum value to display text for WPF bindings. Each status text is a
 * dependency property set on the converter instance, so the strings can come from resources or
 * bindings rather than being fixed in code. Convert only reads those properties, and ConvertBack
 * is unsupported, so the converter suits one-way display of the current analysis status.
 */
using ModConflictDetector.Model.Analyzer;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace ModConflictDetector.Converters
{
    /// <summary>
    /// Deriving from DependencyObject is what lets the text properties below be targets of
    /// bindings; a plain IValueConverter could only hold fixed values.
    /// </summary>
    public class StatusAnalysisConverter : DependencyObject, IValueConverter
    {
        /// <summary>
        /// Each registration passes no metadata, so an unset text defaults to null and Convert then
        /// returns null for that status.
        /// </summary>
        public static DependencyProperty ConflictSearchProperty = DependencyProperty.Register("ConflictSearch", typeof(string), typeof(StatusAnalysisConverter));
        public static DependencyProperty ErrorProperty = DependencyProperty.Register("Error", typeof(string), typeof(StatusAnalysisConverter));
        public static DependencyProperty FindDuplicatesProperty = DependencyProperty.Register("FindDuplicates", typeof(string), typeof(StatusAnalysisConverter));
        public static DependencyProperty NoneProperty = DependencyProperty.Register("None", typeof(string), typeof(StatusAnalysisConverter));
        public static DependencyProperty ReadyProperty = DependencyProperty.Register("Ready", typeof(string), typeof(StatusAnalysisConverter));
        public static DependencyProperty UploadingIsInProgressProperty = DependencyProperty.Register("UploadingIsInProgress", typeof(string), typeof(StatusAnalysisConverter));
        public static DependencyProperty RequiresFileAnalysisProperty = DependencyProperty.Register("RequiresFileAnalysis", typeof(string), typeof(StatusAnalysisConverter));

        /// <summary>
        /// These wrappers only forward to GetValue and SetValue; XAML bindings set the dependency
        /// property directly and skip them, so logic added here would not run for bound values.
        /// </summary>
        public string ConflictSearch
        {
            get { return (string)GetValue(ConflictSearchProperty); }
            set { SetValue(ConflictSearchProperty, value); }
        }
        public string Error
        {
            get { return (string)GetValue(ErrorProperty); }
            set { SetValue(ErrorProperty, value); }
        }
        public string FindDuplicates
        {
            get { return (string)GetValue(FindDuplicatesProperty); }
            set { SetValue(FindDuplicatesProperty, value); }
        }
        public string None
        {
            get { return (string)GetValue(NoneProperty); }
            set { SetValue(NoneProperty, value); }
        }
        public string Ready
        {
            get { return (string)GetValue(ReadyProperty); }
            set { SetValue(ReadyProperty, value); }
        }
        public string UploadingIsInProgress
        {
            get { return (string)GetValue(UploadingIsInProgressProperty); }
            set { SetValue(UploadingIsInProgressProperty, value); }
        }
        public string RequiresFileAnalysis
        {
            get { return (string)GetValue(RequiresFileAnalysisProperty); }
            set { SetValue(RequiresFileAnalysisProperty, value); }
        }
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The value must be a boxed StatusAnalysis; the unboxing cast throws for null or any
            // other type instead of reaching the default case.
            var statusAnalysis = (StatusAnalysis)value;
            switch (statusAnalysis)
            {
                case StatusAnalysis.ConflictSearch:
                    return ConflictSearch;
                case StatusAnalysis.Error:
                    return Error;
                case StatusAnalysis.FindDuplicates:
                    return FindDuplicates;
                case StatusAnalysis.None:
                    return None;
                case StatusAnalysis.Ready:
                    return Ready;
                case StatusAnalysis.UploadingIsInProgress:
                    return UploadingIsInProgress;
                case StatusAnalysis.RequiresFileAnalysis:
                    return RequiresFileAnalysis;
                case StatusAnalysis.RequiresFileUploading:
                    return RequiresFileAnalysis;
                // A status with no case above comes back as the raw enum value rather than one of
                // the text properties.
                default:
                    return statusAnalysis;
            }
        }

        /// <summary>
        /// Throwing NotSupportedException limits this converter to one-way or one-time bindings.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
