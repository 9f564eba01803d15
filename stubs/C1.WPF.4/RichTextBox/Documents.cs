// Stand-in for ComponentOne's rich text document model (not served by any registry): C1TextElement is a WPF Span,
// so a document shows in the C1RichTextBox's text block; a click on a C1Hyperlink asks the box to navigate.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace C1.WPF.RichTextBox.Documents
{
    public class C1TextElement : Span
    {
        /// <summary>
        /// This element and all text elements below it, depth first.
        /// </summary>
        public IEnumerable<C1TextElement> EnumerateSubtree()
        {
            yield return this;
            foreach (var child in Inlines.OfType<C1TextElement>())
            {
                foreach (var element in child.EnumerateSubtree())
                {
                    yield return element;
                }
            }
        }
    }

    public class C1Document : C1TextElement
    {
    }

    public class C1Hyperlink : C1TextElement
    {
        public Uri NavigateUri { get; set; }

        protected override void OnMouseLeftButtonUp(MouseButtonEventArgs e)
        {
            base.OnMouseLeftButtonUp(e);
            DependencyObject owner = this;
            while (owner != null && !(owner is C1RichTextBox))
            {
                owner = LogicalTreeHelper.GetParent(owner);
            }
            e.Handled = ((C1RichTextBox)owner)?.Navigate(this) ?? false;
        }
    }
}
