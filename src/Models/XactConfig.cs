/*
 * Stores, as a bindable dependency property, the User named for automatic sign-in. Its metadata
 * gives no default, so it starts out null until assigned.
 */
using System.Windows;

namespace Xact.Models
{
    public class XactConfig : XactModel
    {
        public static readonly DependencyProperty AutoSignInUserProperty = DependencyProperty.Register(
            nameof(AutoSignInUser),
            typeof(User),
            typeof(XactConfig),
            new PropertyMetadata()
            );

        public User AutoSignInUser
        {
            get { return (User)GetValue(AutoSignInUserProperty); }
            set { SetValue(AutoSignInUserProperty, value); }
        }

        public XactConfig() { }
    }
}
