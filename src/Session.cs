/*
 * Holds the application-wide session state as one WPF dependency object, reached through
 * CurrentSession: the signed-in user, the product version, the active length and angle display
 * units, and an idle flag, all bindable from XAML. The sign-in methods set ActiveUser from the
 * user and config services and then raise OnSignIn or OnSignOut. RegisterMainWindow hooks the main
 * window's message loop, so every message goes out through OnWindowMessage, and the session's own
 * handler turns USB arrival and removal into OnDeviceChange. Changing ActiveUnitType or
 * ActiveAngleType swaps the matching converter and suffix through property-changed callbacks.
 */
using System;
using System.Windows;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Reflection;
using Xact.Models;
using Xact.Services;
using Xact.Views;

namespace Xact;

public class Session : DependencyObject
{
  /// <summary>
  /// Carries the native handle of the main window to OnMainWindowRegister subscribers.
  /// </summary>
  public class OnMainWindowRegisterEventArgs : EventArgs
  {
    public nint Handle { get; set; }
  }

  public class DeviceChangeEventArgs : EventArgs
  {
    public enum EventType
    {
      DeviceRemoveComplete,
      DeviceArrival
    }

    public EventType Event { get; set; }
  }

  /// <summary>
  /// Wraps one raw window message. A handler sets Handled to true to mark the message as consumed,
  /// and WndProc copies that flag back to the hook's ref parameter.
  /// </summary>
  public class WindowMessageEventArgs : EventArgs
  {
    public int Message { get; set; }
    public nint WParam { get; set; }
    public nint LParam { get; set; }
    public bool Handled { get; set; }
  }

  public static readonly DependencyProperty XactVersionProperty =
    DependencyProperty.Register("XactVersion",
      typeof(string),
      typeof(Session));

  public event EventHandler<bool>? ProductActivated;

  /// <summary>
  /// Raises ProductActivated with true on every call; this class never raises it with false.
  /// </summary>
  public void InvokeProductActivated()
  {
    ProductActivated?.Invoke(this, true);
  }

  /// <summary>
  /// Created with the session itself, so it exists before RegisterMainWindow gives it an owner.
  /// ShowDiagnostics and HideDiagnostics act on this single window.
  /// </summary>
  private DiagView DiagnosticsView { get; } = new DiagView();

  public void ShowDiagnostics()
  {
    DiagnosticsView.Show();
  }

  public void HideDiagnostics()
  {
    DiagnosticsView.Hide();
  }

  /// <summary>
  /// Built by a static initializer, and static initializers run in text order. At this point
  /// XactVersionProperty is the only registration that has already run, so the constructor must not
  /// touch ActiveUser or any unit or angle property, whose registration fields are still null here.
  /// </summary>
  public static Session CurrentSession { get; } = new Session();

  private Session()
  {
    // Subscribed before any outside code can reach the instance, so this handler runs ahead of
    // every other OnWindowMessage subscriber.
    OnWindowMessage += Session_OnWindowMessage;

    // ProductVersion comes from the executing assembly's file version resource and may be null,
    // which the nullable property allows.
    XactVersion = FileVersionInfo.GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;
  }

  public string? XactVersion
  {
    get
    {
      return (string?)GetValue(XactVersionProperty);
    }

    set
    {
      SetValue(XactVersionProperty, value);
    }
  }

  public static readonly DependencyProperty ActiveUserProperty =
    DependencyProperty.Register("ActiveUser",
      typeof(User),
      typeof(Session));

  public event EventHandler? OnSignIn;
  public event EventHandler? OnSignOut;

  /// <summary>
  /// Null until one of the sign-in methods runs. The private setter means only these methods change
  /// it, and each change is followed by its event.
  /// </summary>
  public User? ActiveUser
  {
    get => (User?)GetValue(ActiveUserProperty);
    private set => SetValue(ActiveUserProperty, value);
  }

  /// <summary>
  /// Looks up the credentials through the user service. On no match it returns false and leaves
  /// ActiveUser unchanged with no event. Otherwise it sets the user before raising OnSignIn, so
  /// handlers already see the new user.
  /// </summary>
  public bool SignIn(string userName, string password)
  {
    var user = ServiceFactory.UserService.FindUser(userName, password);

    if (user == null) {
      return false;
    }

    ActiveUser = user;

    OnSignIn?.Invoke(this, new EventArgs());

    return true;
  }

  /// <summary>
  /// Signs in the user stored in the active config, with no password. When the config holds no such
  /// user it returns false and changes nothing.
  /// </summary>
  public bool TryAutoSignIn()
  {
    if (ServiceFactory.XactConfigService.ActiveConfig.AutoSignInUser != null) {
      ActiveUser = ServiceFactory.XactConfigService.ActiveConfig.AutoSignInUser;

      OnSignIn?.Invoke(this, new EventArgs());

      return true;
    }

    return false;
  }

  /// <summary>
  /// Makes the service's admin user active and raises OnSignIn; no credentials are checked here.
  /// </summary>
  public void SuperUserSignIn()
  {
    ActiveUser = ServiceFactory.UserService.AdminUser;

    OnSignIn?.Invoke(this, new EventArgs());
  }

  /// <summary>
  /// Switches to the guest user rather than clearing ActiveUser, so ActiveUser is not null after a
  /// sign-out, and then raises OnSignOut.
  /// </summary>
  public void SignOut()
  {
    ActiveUser = ServiceFactory.UserService.GuestUser;

    OnSignOut?.Invoke(this, new EventArgs());
  }

  public event EventHandler<OnMainWindowRegisterEventArgs>? OnMainWindowRegister;
  public nint MainWindowHandle { get; private set; }

  /// <summary>
  /// The window must already have its native handle; before that, FromVisual gives null and the
  /// AddHook line throws.
  /// </summary>
  public void RegisterMainWindow(Window window)
  {
    // WPF rejects an Owner that has not been shown yet, so this also requires the main window to
    // have been shown.
    DiagnosticsView.WindowStartupLocation = WindowStartupLocation.Manual;
    DiagnosticsView.Owner = window;

    var source = PresentationSource.FromVisual(window) as HwndSource;
    source!.AddHook(WndProc);
    // Device notifications are registered for the same handle the hook now listens on, so
    // WM_DEVICECHANGE messages reach WndProc.
    RegisterUsbDeviceNotification(source.Handle);
    MainWindowHandle = source.Handle;
    // Raised last, so subscribers receive a handle that already has the hook and the device
    // registration in place.
    OnMainWindowRegister?.Invoke(this, new OnMainWindowRegisterEventArgs(){ Handle = source.Handle });
  }

  const int WM_DEVICECHANGE = 0x0219;

  /// <summary>
  /// These are the wParam codes of WM_DEVICECHANGE that Session_OnWindowMessage maps to
  /// DeviceArrival and DeviceRemoveComplete; no other code raises an event.
  /// </summary>
  const int DBT_DEVICEARRIVAL = 0x8000;
  const int DBT_DEVICEREMOVECOMPLETE = 0x8004;

  /// <summary>
  /// This device-type value marks the filter as a device-interface broadcast, narrowed to the USB
  /// device class GUID below.
  /// </summary>
  const int DbtDevtypDeviceinterface = 0x00000005;
  static readonly Guid GuidDevinterfaceUSBDevice = new Guid("A5DCBF10-6530-11D2-901F-00C04FB951ED");

  [DllImport("user32.dll", SetLastError = true, CharSet = CharSet.Auto)]
  static extern IntPtr RegisterDeviceNotification(IntPtr recipient, IntPtr notificationFilter, int flags);

  [DllImport("user32.dll")]
  static extern bool UnregisterDeviceNotification(IntPtr handle);

  /// <summary>
  /// The sequential layout mirrors the native device-interface broadcast header. Name is a two-byte
  /// slot at the start of the trailing name field and is left zero in a filter.
  /// </summary>
  [StructLayout(LayoutKind.Sequential)]
  struct DevBroadcastDeviceinterface
  {
    internal int Size;
    internal int DeviceType;
    internal int Reserved;
    internal Guid ClassGuid;
    internal short Name;
  }
  /// <summary>
  /// Builds the filter in unmanaged memory because the native call takes a pointer. A flags value
  /// of 0 means the recipient is a window handle, so notifications arrive as window messages.
  /// </summary>
  static void RegisterUsbDeviceNotification(IntPtr windowHandle)
  {
    DevBroadcastDeviceinterface dbi = new()
    {
      DeviceType = DbtDevtypDeviceinterface,
      Reserved = 0,
      ClassGuid = GuidDevinterfaceUSBDevice,
      Name = 0
    };

    // Size is set after the initializer because it depends on the marshalled layout of the struct
    // itself, padding included.
    dbi.Size = Marshal.SizeOf(dbi);
    IntPtr buffer = Marshal.AllocHGlobal(dbi.Size);
    Marshal.StructureToPtr(dbi, buffer, true);

    _ = RegisterDeviceNotification(windowHandle, buffer, 0);
    // The call keeps its own copy of the filter, so the buffer is freed right after it.
    Marshal.FreeHGlobal(buffer);
  }

  public event EventHandler<WindowMessageEventArgs>? OnWindowMessage;

  /// <summary>
  /// Wraps each message the main window receives in event args and lets the subscribers decide
  /// Handled. The result is copied back, so WPF skips its own processing of handled messages. The
  /// return value is zero for every message.
  /// </summary>
  private IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam,
                          ref bool handled)
  {
    var windowMessageEventArgs = new WindowMessageEventArgs
    {
      Message = msg,
      WParam = wParam,
      LParam = lParam,
      Handled = false
    };
    OnWindowMessage?.Invoke(this, windowMessageEventArgs);
    handled = windowMessageEventArgs.Handled;

    return IntPtr.Zero;
  }

  public event EventHandler<DeviceChangeEventArgs>? OnDeviceChange;

  /// <summary>
  /// Acts only on WM_DEVICECHANGE. For example, wParam DBT_DEVICEARRIVAL raises DeviceArrival and
  /// DBT_DEVICEREMOVECOMPLETE raises DeviceRemoveComplete. Any other wParam raises no event, but
  /// the message is still marked handled.
  /// </summary>
  private void Session_OnWindowMessage(object? sender, WindowMessageEventArgs e)
  {
    if (WM_DEVICECHANGE == e.Message) {
      switch (e.WParam.ToInt32()) {
      case DBT_DEVICEREMOVECOMPLETE:
        OnDeviceChange?.Invoke(this, new DeviceChangeEventArgs()
        {
          Event = DeviceChangeEventArgs.EventType.DeviceRemoveComplete
        });
        break;

      case DBT_DEVICEARRIVAL:
        OnDeviceChange?.Invoke(this, new DeviceChangeEventArgs()
        {
          Event = DeviceChangeEventArgs.EventType.DeviceArrival
        });
        break;

      default:
        break;
      }

      e.Handled = true;
    }
  }

  /// <summary>
  /// These static fields must stay above the DependencyProperty registrations that take them as
  /// defaults (ActiveUnitConverter, ActiveAngleConverter): static initializers run in text order,
  /// so placed below those registrations they would still be null there and the properties would
  /// start as null.
  /// </summary>
  private static Controls.IDoubleConverter metricConverter = new MetricConverter();
  private static Controls.IDoubleConverter imperialConverter = new ImperialConverter();
  private static Controls.IDoubleConverter degreeConverter = new DegreeConverter();
  private static Controls.IDoubleConverter radianConverter = new RadianConverter();

  /// <summary>
  /// The default is the metric converter because ActiveUnitType starts as Metric and its callback
  /// runs only on a change, so the defaults must already match Metric.
  /// </summary>
  public static readonly DependencyProperty ActiveUnitConverterProperty =
    DependencyProperty.Register("ActiveUnitConverter",
      typeof(Controls.IDoubleConverter),
      typeof(Session),
      new PropertyMetadata(metricConverter));

  public Controls.IDoubleConverter? ActiveUnitConverter
  {
    get
    {
      return (Controls.IDoubleConverter?)GetValue(ActiveUnitConverterProperty);
    }

    set
    {
      SetValue(ActiveUnitConverterProperty, value);
    }
  }

  static private string metricSuffix = "μm";
  static private string imperialSuffix = "mil";

  public static readonly DependencyProperty ActiveUnitSuffixProperty =
    DependencyProperty.Register("ActiveUnitSuffix",
      typeof(string),
      typeof(Session),
      new PropertyMetadata(metricSuffix));

  public string? ActiveUnitSuffix
  {
    get
    {
      return (string?)GetValue(ActiveUnitSuffixProperty);
    }

    set
    {
      SetValue(ActiveUnitSuffixProperty, value);
    }
  }

  /// <summary>
  /// Runs only when ActiveUnitType actually changes. It sets the converter and the suffix together,
  /// so both always name the same unit. An enum value outside both names falls back to metric.
  /// </summary>
  private static void ActiveUnitTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
  {
    var session = (Session)d;

    session.ActiveUnitConverter = session.ActiveUnitType switch
    {
      UnitType.Imperial => imperialConverter,
      UnitType.Metric => metricConverter,
      _ => metricConverter,
    };
    session.ActiveUnitSuffix = session.ActiveUnitType switch
    {
      UnitType.Imperial => imperialSuffix,
      UnitType.Metric => metricSuffix,
      _ => metricSuffix,
    };
  }

  public static readonly DependencyProperty ActiveUnitTypeProperty =
    DependencyProperty.Register("ActiveUnitType",
      typeof(UnitType),
      typeof(Session),
      new PropertyMetadata(UnitType.Metric, ActiveUnitTypeChanged));

  public UnitType ActiveUnitType
  {
    get
    {
      return (UnitType)GetValue(ActiveUnitTypeProperty);
    }

    set
    {
      SetValue(ActiveUnitTypeProperty, value);
    }
  }

  /// <summary>
  /// The default toggler is a single instance held in the metadata. It flips CurrentSession rather
  /// than the object the property belongs to.
  /// </summary>
  public static readonly DependencyProperty ActiveUnitTogglerProperty =
    DependencyProperty.Register("ActiveUnitToggler",
      typeof(Controls.IUnitToggler),
      typeof(Session),
      new PropertyMetadata(new UnitToggler()));

  public Controls.IUnitToggler? ActiveUnitToggler
  {
    get
    {
      return (Controls.IUnitToggler?)GetValue(ActiveUnitTogglerProperty);
    }

    set
    {
      SetValue(ActiveUnitTogglerProperty, value);
    }
  }

  /// <summary>
  /// Degree matches the initial ActiveAngleType, because ActiveAngleTypeChanged does not run for
  /// the initial value.
  /// </summary>
  public static readonly DependencyProperty ActiveAngleConverterProperty =
    DependencyProperty.Register("ActiveAngleConverter",
      typeof(Controls.IDoubleConverter),
      typeof(Session),
      new PropertyMetadata(degreeConverter));

  public Controls.IDoubleConverter? ActiveAngleConverter
  {
    get
    {
      return (Controls.IDoubleConverter?)GetValue(ActiveAngleConverterProperty);
    }

    set
    {
      SetValue(ActiveAngleConverterProperty, value);
    }
  }

  private static string degreeSuffix = "°";
  private static string radianSuffix = "rad";

  public static readonly DependencyProperty ActiveAngleSuffixProperty =
    DependencyProperty.Register("ActiveAngleSuffix",
      typeof(string),
      typeof(Session),
      new PropertyMetadata(degreeSuffix));

  public string? ActiveAngleSuffix
  {
    get
    {
      return (string?)GetValue(ActiveAngleSuffixProperty);
    }

    set
    {
      SetValue(ActiveAngleSuffixProperty, value);
    }
  }

  /// <summary>
  /// Does the same for angles as ActiveUnitTypeChanged does for lengths: converter and suffix
  /// switch together, and unknown values fall back to degrees.
  /// </summary>
  private static void ActiveAngleTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
  {
    var session = (Session)d;

    session.ActiveAngleConverter = session.ActiveAngleType switch
    {
      AngleType.Degree => degreeConverter,
      AngleType.Radian => radianConverter,
      _ => degreeConverter,
    };
    session.ActiveAngleSuffix = session.ActiveAngleType switch
    {
      AngleType.Degree => degreeSuffix,
      AngleType.Radian => radianSuffix,
      _ => degreeSuffix,
    };
  }

  public static readonly DependencyProperty ActiveAngleTypeProperty =
    DependencyProperty.Register("ActiveAngleType",
      typeof(AngleType),
      typeof(Session),
      new PropertyMetadata(AngleType.Degree, ActiveAngleTypeChanged));

  public AngleType ActiveAngleType
  {
    get
    {
      return (AngleType)GetValue(ActiveAngleTypeProperty);
    }

    set
    {
      SetValue(ActiveAngleTypeProperty, value);
    }
  }

  public static readonly DependencyProperty ActiveAngleTogglerProperty =
    DependencyProperty.Register("ActiveAngleToggler",
      typeof(Controls.IUnitToggler),
      typeof(Session),
      new PropertyMetadata(new AngleToggler()));

  public Controls.IUnitToggler? ActiveAngleToggler
  {
    get
    {
      return (Controls.IUnitToggler?)GetValue(ActiveAngleTogglerProperty);
    }

    set
    {
      SetValue(ActiveAngleTogglerProperty, value);
    }
  }

  /// <summary>
  /// Starts true; nothing in this class changes it.
  /// </summary>
  public static readonly DependencyProperty IsAppIdleProperty =
    DependencyProperty.Register("IsAppIdle",
      typeof(bool),
      typeof(Session),
      new PropertyMetadata(true));

  public bool IsAppIdle
  {
    get
    {
      return (bool)GetValue(IsAppIdleProperty);
    }

    set
    {
      SetValue(IsAppIdleProperty, value);
    }
  }

  /// <summary>
  /// Identity conversion: stored lengths are already in the unit named by the μm suffix.
  /// </summary>
  private class MetricConverter : Controls.IDoubleConverter
  {
    public double Convert(double value)
    {
      return value;
    }
  }

  /// <summary>
  /// Divides by 25.4 to turn micrometres into mils. For example, 254 becomes 10, shown with the mil
  /// suffix.
  /// </summary>
  private class ImperialConverter : Controls.IDoubleConverter
  {
    public double Convert(double value)
    {
      return value / 25.4;
    }
  }

  public enum UnitType
  {
    Metric,
    Imperial,
  }

  /// <summary>
  /// Flips ActiveUnitType on CurrentSession, and that setter triggers ActiveUnitTypeChanged, which
  /// updates the converter and suffix. Any unknown value resets to Metric.
  /// </summary>
  private class UnitToggler : Controls.IUnitToggler
  {
    public void ToggleUnit()
    {
      Session.CurrentSession.ActiveUnitType = Session.CurrentSession.ActiveUnitType switch
      {
        Session.UnitType.Imperial => Session.UnitType.Metric,
        Session.UnitType.Metric => Session.UnitType.Imperial,
        _ => Session.UnitType.Metric,
      };
    }
  }

  /// <summary>
  /// Treats stored angles as radians and multiplies by 180/π for display. For example, π/2 becomes
  /// 90, shown with the ° suffix.
  /// </summary>
  private class DegreeConverter : Controls.IDoubleConverter
  {
    public double Convert(double value)
    {
      return value * (180.0 / Math.PI);
    }
  }

  /// <summary>
  /// Identity conversion, because stored angles are already in radians.
  /// </summary>
  private class RadianConverter : Controls.IDoubleConverter
  {
    public double Convert(double value)
    {
      return value;
    }
  }

  public enum AngleType
  {
    Degree,
    Radian,
  }

  /// <summary>
  /// Swaps Degree and Radian on CurrentSession; any other value resets to Degree.
  /// </summary>
  private class AngleToggler : Controls.IUnitToggler
  {
    public void ToggleUnit()
    {
      Session.CurrentSession.ActiveAngleType = Session.CurrentSession.ActiveAngleType switch
      {
        Session.AngleType.Degree => Session.AngleType.Radian,
        Session.AngleType.Radian => Session.AngleType.Degree,
        _ => Session.AngleType.Degree,
      };
    }
  }
}
