/*
 * Holds a licence key as a bindable model and converts it to and from the plain form the licence
 * file keeps. The plain form copies ID and LicenseKey from a registration, and
 * GenerateXactRegistration builds a fresh registration back from those two values.
 */
using System.Windows;

namespace Xact.Models
{
    public class XactRegistration : XactModel
    {
        public static readonly DependencyProperty LicenseKeyProperty =
            DependencyProperty.Register(
                nameof(LicenseKey),
                typeof(string),
                typeof(XactRegistration), new PropertyMetadata(""));

        public string LicenseKey
        {
            get { return (string)GetValue(LicenseKeyProperty); }
            set { SetValue(LicenseKeyProperty, value); }
        }

        public XactRegistration() { }
    }

    /// <summary>
    /// The plain form of a registration that the licence file holds.
    /// </summary>
    public class SarializableXactRegistration
    {
        public string ID { get; set; } = "";
        public string LicenseKey { get; set; } = "";

        public SarializableXactRegistration() { }

        public SarializableXactRegistration(XactRegistration registration)
        {
            ID = registration.ID;
            LicenseKey = registration.LicenseKey;
        }

        public XactRegistration GenerateXactRegistration()
        {
            // The initializer runs after the base constructor, so the stored ID replaces the
            // generated one, while IsNew keeps its default of true.
            return new XactRegistration() { ID = ID, LicenseKey = LicenseKey };
        }
    }
}
