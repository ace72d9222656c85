/*
 * Holds the company details printed on reports: a name, separate postal address parts, contact
 * fields and an optional logo image. Each is a dependency property, so settings views and report
 * previews bound to it update when a value changes. The ten text fields default to empty strings
 * and the logo to null, so only the logo needs a null check when read.
 */
using System.Windows;
using System.Windows.Media.Imaging;

namespace Xact.Models
{
    /// <summary>
    /// The company shown on reports. The Logo is kept beside the database, not in it.
    /// </summary>
    public class CompanyProfile : XactModel
    {
        /// <summary>
        /// All ten text properties register an empty-string default, so each reads "" on a new
        /// profile unless null is assigned explicitly.
        /// </summary>
        public static readonly DependencyProperty NameProperty =
            DependencyProperty.Register(
                nameof(Name),
                typeof(string),
                typeof(CompanyProfile), new PropertyMetadata(""));

        /// <summary>
        /// Address, City, State, Country and PostalCode are kept as separate strings; nothing in
        /// this class joins them into one line.
        /// </summary>
        public static readonly DependencyProperty AddressProperty =
            DependencyProperty.Register(
                nameof(Address),
                typeof(string),
                typeof(CompanyProfile), new PropertyMetadata(""));

        public static readonly DependencyProperty CityProperty =
            DependencyProperty.Register(
                nameof(City),
                typeof(string),
                typeof(CompanyProfile), new PropertyMetadata(""));

        public static readonly DependencyProperty StateProperty =
            DependencyProperty.Register(
                nameof(State),
                typeof(string),
                typeof(CompanyProfile), new PropertyMetadata(""));

        public static readonly DependencyProperty CountryProperty =
            DependencyProperty.Register(
                nameof(Country),
                typeof(string),
                typeof(CompanyProfile), new PropertyMetadata(""));

        public static readonly DependencyProperty PostalCodeProperty =
            DependencyProperty.Register(
                nameof(PostalCode),
                typeof(string),
                typeof(CompanyProfile), new PropertyMetadata(""));

        /// <summary>
        /// EMail, WWW, Phone and Fax are plain strings. This class applies no format check, so any
        /// text is accepted and stored as given.
        /// </summary>
        public static readonly DependencyProperty EMailProperty =
            DependencyProperty.Register(
                nameof(EMail),
                typeof(string),
                typeof(CompanyProfile), new PropertyMetadata(""));

        public static readonly DependencyProperty WWWProperty =
            DependencyProperty.Register(
                nameof(WWW),
                typeof(string),
                typeof(CompanyProfile), new PropertyMetadata(""));

        public static readonly DependencyProperty PhoneProperty =
            DependencyProperty.Register(
                nameof(Phone),
                typeof(string),
                typeof(CompanyProfile), new PropertyMetadata(""));

        public static readonly DependencyProperty FaxProperty =
            DependencyProperty.Register(
                nameof(Fax),
                typeof(string),
                typeof(CompanyProfile), new PropertyMetadata(""));

        /// <summary>
        /// Typed BitmapSource with a null default, meaning no logo, which is why the property below
        /// is declared nullable.
        /// </summary>
        public static readonly DependencyProperty LogoProperty =
            DependencyProperty.Register(
                nameof(Logo),
                typeof(BitmapSource),
                typeof(CompanyProfile), new PropertyMetadata(null));

        /// <summary>
        /// The text getters cast without a null check. Thanks to the "" default, they return ""
        /// rather than null unless null was assigned.
        /// </summary>
        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public string Address
        {
            get { return (string)GetValue(AddressProperty); }
            set { SetValue(AddressProperty, value); }
        }

        public string City
        {
            get { return (string)GetValue(CityProperty); }
            set { SetValue(CityProperty, value); }
        }

        public string State
        {
            get { return (string)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        public string Country
        {
            get { return (string)GetValue(CountryProperty); }
            set { SetValue(CountryProperty, value); }
        }

        public string PostalCode
        {
            get { return (string)GetValue(PostalCodeProperty); }
            set { SetValue(PostalCodeProperty, value); }
        }

        public string EMail
        {
            get { return (string)GetValue(EMailProperty); }
            set { SetValue(EMailProperty, value); }
        }

        public string WWW
        {
            get { return (string)GetValue(WWWProperty); }
            set { SetValue(WWWProperty, value); }
        }

        public string Phone
        {
            get { return (string)GetValue(PhoneProperty); }
            set { SetValue(PhoneProperty, value); }
        }

        public string Fax
        {
            get { return (string)GetValue(FaxProperty); }
            set { SetValue(FaxProperty, value); }
        }

        /// <summary>
        /// Unlike the text properties this one is nullable. A profile without a logo returns null
        /// here, so any code that draws it must check first.
        /// </summary>
        public BitmapSource? Logo
        {
            get { return (BitmapSource?)GetValue(LogoProperty); }
            set { SetValue(LogoProperty, value); }
        }

        public CompanyProfile() { }
    }
}
