using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ElbeTor.DMFeedback.API;
using ElbeTor.DMFeedback.UI;
using ElbeTor.DMFeedback.UI.Localization;

namespace Holders
{
    /// <summary>
    /// Each proxy forwards to one call the feedback window and its controller make; its forms are
    /// the names its callers use.
    /// </summary>
    internal static class SharedHolder60
    {
        internal static void Invoke() { Texts.LoadLocalization(); }
    }
    internal static class SharedHolder24
    {
        /// <summary>
        /// Loads the window's markup; the named elements exist only after this has run.
        /// </summary>
        internal static void Invoke(DMFeedbackWindow window) { window.InitializeComponent(); }
    }
    internal static class SharedHolder21
    {
        /// <summary>
        /// Child elements that set no DataContext of their own inherit this value, so their
        /// bindings resolve against it.
        /// </summary>
        internal static void Invoke(FrameworkElement element, object dataContext) { element.DataContext = dataContext; }
    }
    internal static class SingletonHolder046
    {
        internal static object Invoke(FrameworkElement element) { return element.DataContext; }
    }
    internal static class StaticHolder36
    {
        /// <summary>
        /// The handler runs for a paste into this element or any element inside it.
        /// </summary>
        internal static void Invoke(DependencyObject element, DataObjectPastingEventHandler handler) { DataObject.AddPastingHandler(element, handler); }
    }
    internal static class StaticHolder01
    {
        /// <summary>
        /// The string has to match the kind: a relative string with UriKind.Absolute throws
        /// UriFormatException.
        /// </summary>
        internal static Uri Invoke(string uriString, UriKind uriKind) { return new Uri(uriString, uriKind); }
    }
    internal static class SingletonHolder86
    {
        internal static void Invoke(Window window, ImageSource icon) { window.Icon = icon; }
        internal static void InvokeVirtual(Window window, ImageSource icon) { window.Icon = icon; }
    }
    internal static class SingletonHolder15
    {
        internal static void Invoke(string iconSource) { DMFeedbackWindowController.BigIconSource = iconSource; }
    }
    internal static class Holder05
    {
        internal static string Invoke() { return DMFeedbackWindowController.BigIconSource; }
    }
    internal static class Probe043
    {
        internal static Window Invoke() { return DMFeedbackWindowController.CurrentWindow; }
    }
    internal static class StaticHolder91
    {
        internal static DMFeedbackWindow Invoke(FeedbackTypes feedbackType, string exception) { return new DMFeedbackWindow(feedbackType, exception); }
    }
    internal static class Holder89
    {
        /// <summary>
        /// Blocks until the window closes and returns its DialogResult; throws
        /// InvalidOperationException if the window is already visible.
        /// </summary>
        internal static bool? InvokeVirtual(Window window) { return window.ShowDialog(); }
    }
    internal static class ProtectedHolder20
    {
        internal static IDataObject InvokeVirtual(DataObjectPastingEventArgs e) { return e.DataObject; }
    }
    internal static class ProtectedHolder06
    {
        /// <summary>
        /// With autoConvert true, formats the data can be converted to also count as present.
        /// </summary>
        internal static bool InvokeVirtual(IDataObject data, string format, bool autoConvert) { return data.GetDataPresent(format, autoConvert); }
    }
    internal static class Holder107
    {
        internal static object InvokeVirtual(IDataObject data, string format) { return data.GetData(format); }
    }
    internal static class StringCaster
    {
        /// <summary>
        /// Returns null for anything that is not a string, so check the result before
        /// ProtectedSingletonHolder124 reads its Length.
        /// </summary>
        internal static string AsString(object value) { return value as string; }
    }
    internal static class ProtectedSingletonHolder124
    {
        internal static int InvokeVirtual(string text) { return text.Length; }
    }
    internal static class ProtectedSingletonHolder104
    {
        /// <summary>
        /// Stops the paste from reaching the control's own handling.
        /// </summary>
        internal static void InvokeVirtual(DataObjectPastingEventArgs e) { e.CancelCommand(); }
    }
    internal static class LocalTypeCaster
    {
        /// <summary>
        /// Throws InvalidCastException if the DataContext holds another type; null passes through
        /// as null.
        /// </summary>
        internal static FeedbackViewModel AsLocalType(object value) { return (FeedbackViewModel)value; }
    }
    internal static class ProtectedSingletonHolder019
    {
        internal static ICommand InvokeVirtual(FeedbackViewModel viewModel) { return viewModel.ActivationCodePastedCommand; }
    }
    internal static class Holder125
    {
        internal static ICommand InvokeVirtual(FeedbackViewModel viewModel) { return viewModel.SaveFormCommand; }
    }
    internal static class Holder64
    {
        internal static ICommand InvokeVirtual(FeedbackViewModel viewModel) { return viewModel.ContentRenderedCommand; }
    }
    internal static class Holder27
    {
        /// <summary>
        /// Execute does not consult CanExecute first.
        /// </summary>
        internal static void InvokeVirtual(ICommand command, object parameter) { command.Execute(parameter); }
    }
    internal static class DualSingletonHolder105
    {
        internal static object Invoke(DependencyObject element, DependencyProperty property) { return element.GetValue(property); }
    }
    internal static class Probe098
    {
        internal static void Invoke(DependencyObject element, DependencyProperty property, object value) { element.SetValue(property, value); }
    }
    internal static class BitmapSourceCaster
    {
        /// <summary>
        /// Throws InvalidCastException for a value that is not a BitmapSource; null passes through.
        /// </summary>
        internal static BitmapSource ToBitmapSource(object value) { return (BitmapSource)value; }
    }
}
