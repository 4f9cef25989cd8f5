/*
 * Static WPF element helpers: walking up the element tree to the nearest ancestor of a type,
 * finding or inserting a transform of a type in an element's RenderTransform or LayoutTransform,
 * and appending parsed XAML inlines to a TextBlock. The find-or-add methods search with
 * FindTransform. On a miss they extend or build a TransformGroup through AssignTransformGroup,
 * write it back to the element and search again. Nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Markup;

namespace ElbeTor.AllaRo.UI.Common.Helpers
{
    public class ControlsHelper
    {
        /// <summary>
        /// Returns the nearest Window ancestor, never the element itself, or null when the parents
        /// run out without one.
        /// </summary>
        public static Window GetTopParentWindow(FrameworkElement frameworkElement)
        {
            return FindVisualParent<Window>(frameworkElement);
        }

        public static T FindRenderTransform<T>(FrameworkElement frameworkElement) where T : Transform
        {
            var transformBase = frameworkElement.RenderTransform;
            return FindTransform<T>(transformBase);
        }

        public static T FindLayoutTransform<T>(FrameworkElement frameworkElement) where T : Transform
        {
            var transformBase = frameworkElement.LayoutTransform;
            return FindTransform<T>(transformBase);
        }

        /// <summary>
        /// Tests transformBase itself, then searches nested TransformGroups breadth first, testing
        /// every child of a group before any group queued from it. With Group[Group[Scale A], Scale
        /// B] and T as ScaleTransform, the inner group is queued, B matches and is returned. A null
        /// transformBase or no match gives null.
        /// </summary>
        private static T FindTransform<T>(Transform transformBase) where T : Transform
        {
            var transform = transformBase as T;

            if (transform == null)
            {
                var transformGroup = transformBase as TransformGroup;

                if (transformGroup != null)
                {
                    var transforms = new Queue<TransformGroup>();
                    transforms.Enqueue(transformGroup);

                    var found = false;

                    while ((transforms.Count > 0) && (!found))
                    {
                        var currentGroup = transforms.Dequeue();

                        for (var i = 0; i < currentGroup.Children.Count; i++)
                        {
                            transform = currentGroup.Children[i] as T;

                            if (transform != null)
                            {
                                found = true;
                                // Leaving the loop with found set stops the search before more
                                // queued groups are taken.
                                break;
                            }

                            transformGroup = currentGroup.Children[i] as TransformGroup;

                            if (transformGroup != null)
                            {
                                transforms.Enqueue(transformGroup);
                            }
                        }
                    }
                }
            }

            return transform;
        }

        /// <summary>
        /// On a miss, a new default T is added at the end of the transform chain and assigned back.
        /// It is then the only T, so the second search finds it and the caller can set its
        /// properties.
        /// </summary>
        public static T FindOrAddRenderTransform<T>(FrameworkElement frameworkElement) where T : Transform, new()
        {
            var transformBase = frameworkElement.RenderTransform;
            var transform = FindTransform<T>(transformBase);

            if (transform == null)
            {
                frameworkElement.RenderTransform = AssignTransformGroup<T>(transformBase);
                transformBase = frameworkElement.RenderTransform;
                transform = FindTransform<T>(transformBase);
            }

            return transform;
        }

        /// <summary>
        /// Same steps as FindOrAddRenderTransform, applied to LayoutTransform.
        /// </summary>
        public static T FindOrAddLayoutTransform<T>(FrameworkElement frameworkElement) where T : Transform, new()
        {
            var transformBase = frameworkElement.LayoutTransform;
            var transform = FindTransform<T>(transformBase);

            if (transform == null)
            {
                frameworkElement.LayoutTransform = AssignTransformGroup<T>(transformBase);
                transformBase = frameworkElement.LayoutTransform;
                transform = FindTransform<T>(transformBase);
            }

            return transform;
        }

        /// <summary>
        /// An existing TransformGroup is extended in place. Any other transform becomes the first
        /// child of a new group, so it still applies before the new T; a RotateTransform R gives
        /// Group[R, T].
        /// </summary>
        private static TransformGroup AssignTransformGroup<T>(Transform transformBase) where T : Transform, new()
        {
            var transformGroup = transformBase as TransformGroup;

            if (transformGroup == null)
            {
                transformGroup = new TransformGroup();

                if (transformBase != null)
                {
                    // The shared identity transform, which both properties default to, is dropped,
                    // so a bare identity gives Group[T].
                    if (transformBase != TransformGroup.Identity)
                    {
                        transformGroup.Children.Add(transformBase);
                    }
                }
            }

            transformGroup.Children.Add(new T());
            return transformGroup;
        }

        /// <summary>
        /// Takes the visual parent and falls back to FrameworkElement.Parent when there is none,
        /// returning the first ancestor that is a T. child itself is never tested, and null comes
        /// back when the parents run out or child is null.
        /// </summary>
        public static T FindVisualParent<T>(DependencyObject child) where T : DependencyObject
        {
            T result = null;

            while (child != null)
            {
                var parent = VisualTreeHelper.GetParent(child) ?? (child as FrameworkElement)?.Parent;

                if (parent != null)
                {
                    var parentT = parent as T;

                    if (parentT != null)
                    {
                        result = parentT;
                        break;
                    }

                    child = parent;
                }
                else
                {
                    result = null; /* There's no parent */
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Appends the inlines parsed from text to textBlock and keeps its existing inlines. text
        /// goes inside a TextBlock root with the presentation namespace as default and xml:space
        /// preserve. It therefore needs no namespace declarations of its own, and its spaces and
        /// line breaks are kept. Malformed markup makes XamlReader.Load throw to the caller.
        /// </summary>
        public static void AssignFormattedText(TextBlock textBlock, string text)
        {
            ParserContext context = new ParserContext();

            context.XmlnsDictionary.Add("", "http://schemas.microsoft.com/winfx/2006/xaml/presentation");

            text =
                "<TextBlock xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xml:space=\"preserve\">" +
                    text +
                "</TextBlock>";

            MemoryStream stream = new MemoryStream();
            var writer = new StreamWriter(stream);
            try
            {
                writer.Write(text);
                // Flush moves the buffered text into the stream and Seek rewinds it, so XamlReader
                // reads from the start.
                writer.Flush();
                stream.Seek(0, SeekOrigin.Begin);

                var subTextBlock = XamlReader.Load(stream, context) as TextBlock;

                if (subTextBlock != null)
                {
                    // Copying to an array gives AddRange a fixed list instead of the parsed
                    // TextBlock's own collection.
                    var inlines = new Inline[subTextBlock.Inlines.Count];
                    subTextBlock.Inlines.CopyTo(inlines, 0);

                    textBlock.Inlines.AddRange(inlines);
                }
            }
            finally
            {
                // Disposing the writer also disposes the memory stream it wraps.
                writer?.Dispose();
            }
        }
    }
}
