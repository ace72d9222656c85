using System;
using System.Windows;

namespace Xact.Models
{
    /// <summary>
    /// Base of every stored model. The ID is made here, as 32 lower-case hex digits, and is
    /// replaced by the stored one when a service loads the model.
    /// </summary>
    public class XactModel : DependencyObject
    {
        public static readonly DependencyProperty IsEnabledProperty =
            DependencyProperty.Register(
                nameof(IsEnabled),
                typeof(bool),
                typeof(XactModel), new PropertyMetadata(true));

        public string ID { get; set; } = Guid.NewGuid().ToString("N");

        /// <summary>
        /// True until XactService.LoadModel takes the model in.
        /// </summary>
        public bool IsNew { get; set; } = true;

        public bool IsSticky { get; set; }

        public bool IsReadOnly { get; set; }

        public bool IsEnabled
        {
            get { return (bool)GetValue(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public XactModel() { }
    }
}
