/*
 * Pairs a fixed lookup code with text the user can edit. Both are dependency properties that
 * default to empty strings.
 */
using System.Windows;

namespace Xact.Models
{
    /// <summary>
    /// A label whose text the user may edit, found by its LookupCode (e.g. PART_ID).
    /// </summary>
    public class DynamicLabel : XactModel
    {
        /// <summary>
        /// LookupCode is the key the label is found by, while Text is what is shown. Editing Text
        /// leaves the code, and so the lookup, unchanged.
        /// </summary>
        public static readonly DependencyProperty LookupCodeProperty =
            DependencyProperty.Register(
                nameof(LookupCode),
                typeof(string),
                typeof(DynamicLabel), new PropertyMetadata(""));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                nameof(Text),
                typeof(string),
                typeof(DynamicLabel), new PropertyMetadata(""));

        public string LookupCode
        {
            get { return (string)GetValue(LookupCodeProperty); }
            set { SetValue(LookupCodeProperty, value); }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public DynamicLabel() { }
    }
}
