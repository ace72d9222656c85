/*
 * Holds a client's name as a dependency property, defaulting to an empty string.
 */
using System.Windows;

namespace Xact.Models
{
    public class Client : XactModel
    {
        /// <summary>
        /// The empty-string default means a new client reads "" rather than null until a name is
        /// assigned.
        /// </summary>
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register(
                nameof(Name),
                typeof(string),
                typeof(Client), new PropertyMetadata(""));

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public Client() { }
    }
}
