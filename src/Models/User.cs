/*
 * Describes a user account as dependency properties and keeps two role booleans, IsSuperUser and
 * IsAdmin, in step with bits 0 and 1 of the 64-bit FlagsA word. Setting either boolean sets or
 * clears its bit, and setting FlagsA recomputes both booleans from it. The two paths call each
 * other; the loop ends because WPF raises no change when a property is set to the value it already
 * holds.
 */
using System;
using System.Windows;

namespace Xact.Models
{
    public class User : XactModel
    {
        #region Properties
        public static readonly DependencyProperty NameProperty =
              DependencyProperty.Register(
                  nameof(Name),
                  typeof(string),
                  typeof(User), new PropertyMetadata(""));

        public static readonly DependencyProperty UserNameProperty =
       DependencyProperty.Register(
           nameof(UserName),
           typeof(string),
           typeof(User), new PropertyMetadata(""));

        public static readonly DependencyProperty PasswordHashProperty =
       DependencyProperty.Register(
           nameof(PasswordHash),
           typeof(string),
           typeof(User), new PropertyMetadata(""));

        public static readonly DependencyProperty IsSuperUserProperty =
       DependencyProperty.Register(
           nameof(IsSuperUser),
           typeof(bool),
           typeof(User), new PropertyMetadata(false, OnIsSuperUserChanged));

        public static readonly DependencyProperty IsAdminProperty =
       DependencyProperty.Register(
           nameof(IsAdmin),
           typeof(bool),
           typeof(User), new PropertyMetadata(false, OnIsAdminChanged));

        public static readonly DependencyProperty FlagsAProperty =
       DependencyProperty.Register(
           nameof(FlagsA),
           typeof(UInt64),
           typeof(User), new PropertyMetadata(0UL, OnFlagsAChanged));
        #endregion Properties
        /// <summary>
        /// These are bit positions within FlagsA, not masks. FlagsA = 3 means both roles, 2 means
        /// admin only, and 1 means super user only.
        /// </summary>
        private const int FLAG_A_SUPER_USER = 0;
        private const int FLAG_A_ADMIN = 1;

        public string Name
        {
            get { return (string)GetValue(NameProperty); }
            set { SetValue(NameProperty, value); }
        }

        public string UserName
        {
            get { return (string)GetValue(UserNameProperty); }
            set { SetValue(UserNameProperty, value); }
        }

        public string PasswordHash
        {
            get { return (string)GetValue(PasswordHashProperty); }
            set { SetValue(PasswordHashProperty, value); }
        }

        /// <summary>
        /// Shifts 1 up to the bit position and tests it; for bit 1 the mask is 2, so FlagsA 3
        /// yields true and FlagsA 1 yields false.
        /// </summary>
        private bool FlagABitIsSet(int bit)
        {
            return 0 != (FlagsA & (((UInt64)1)<<bit));
        }

        /// <summary>
        /// Writes through the FlagsA property, so OnFlagsAChanged runs whenever the bit was not
        /// already set.
        /// </summary>
        private void SetFlagABit(int bit)
        {
            FlagsA |= (((UInt64)1) << bit);
        }

        private void ClrFlagABit(int bit)
        {
            // XOR with MaxValue gives a mask with every bit set except the target. For bit 1 only
            // the 2s bit is cleared, and all other bits, including unmapped high ones, are kept.
            FlagsA &= (UInt64.MaxValue ^ (((UInt64)1) << bit));
        }

        /// <summary>
        /// Example: setting IsSuperUser true with FlagsA 0 makes FlagsA 1. OnFlagsAChanged then
        /// assigns IsSuperUser true and IsAdmin false, both unchanged, so no further callbacks run.
        /// </summary>
        private static void OnIsSuperUserChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var user = d as User;
            if (user.IsSuperUser)
            {
                user.SetFlagABit(FLAG_A_SUPER_USER);
            } else
            {
                user.ClrFlagABit(FLAG_A_SUPER_USER);
            }
        }
        public bool IsSuperUser
        {
            get { return (bool)GetValue(IsSuperUserProperty); }
            set { SetValue(IsSuperUserProperty, value); }
        }

        private static void OnIsAdminChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var user = d as User;
            if (user.IsAdmin)
            {
                user.SetFlagABit(FLAG_A_ADMIN);
            }
            else
            {
                user.ClrFlagABit(FLAG_A_ADMIN);
            }
        }
        public bool IsAdmin
        {
            get { return (bool)GetValue(IsAdminProperty); }
            set { SetValue(IsAdminProperty, value); }
        }

        /// <summary>
        /// Both roles are re-derived on every FlagsA change. Bits above 1 are preserved in the word
        /// but mapped to no property here.
        /// </summary>
        private static void OnFlagsAChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var user = d as User;
            user.IsSuperUser = user.FlagABitIsSet(FLAG_A_SUPER_USER);
            user.IsAdmin = user.FlagABitIsSet(FLAG_A_ADMIN);
        }

        public UInt64 FlagsA
        {
            get { return (UInt64)GetValue(FlagsAProperty); }
            set { SetValue(FlagsAProperty, value); }
        }

        public User() { }
    }
}
