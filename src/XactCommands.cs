/*
 * Decides whether commands are shown, as a Visibility that XAML can bind to. Each decider keeps
 * CommandVisibility in step with one input: whether the user is a super user, whether the user is
 * an admin, or whether two other deciders are both visible. Inputs arrive through one-way bindings
 * onto dependency properties whose change callbacks call Validate. Every constructor also calls
 * Validate once, so the result is right even when no callback fires.
 */
using System.Windows;
using System.Windows.Data;
using Xact.Models;

namespace Xact;
/// <summary>
/// CommandVisibility defaults to Visible, so a plain instance shows its command unless something
/// sets the property.
/// </summary>
public class XactCommandVisibilityDecider : DependencyObject
{
  public static readonly DependencyProperty CommandVisibilityProperty =
    DependencyProperty.Register("CommandVisibility",
      typeof(Visibility),
      typeof(XactCommandVisibilityDecider),
      new PropertyMetadata(Visibility.Visible));

  public Visibility CommandVisibility
  {
    get
    {
      return (Visibility)GetValue(CommandVisibilityProperty);
    }

    set
    {
      SetValue(CommandVisibilityProperty, value);
    }
  }
}

public class XactSUCommandVisibilityDecider : XactCommandVisibilityDecider
{
  public XactSUCommandVisibilityDecider()
  {
    // The source is the User object held in ActiveUser when this constructor runs. The binding
    // follows that object's IsSuperUser property, not later reassignments of ActiveUser.
    BindingOperations.SetBinding(this, IsSuperUserProperty, new Binding("IsSuperUser") {
      Source = Session.CurrentSession.ActiveUser,
      Path = new PropertyPath(User.IsSuperUserProperty),
      Mode = BindingMode.OneWay,
    });

    // This call is required because the callback fires only on a change. If the bound value equals
    // the default false, no callback runs, and CommandVisibility would stay at its inherited
    // Visible.
    Validate();
  }

  private void Validate()
  {
    CommandVisibility = IsSuperUser ? Visibility.Visible : Visibility.Collapsed;
  }

  /// <summary>
  /// Called on every IsSuperUser change, whether it comes from the binding or from a direct set.
  /// </summary>
  private static void OnIsSuperUserChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
  {
    (d as XactSUCommandVisibilityDecider)?.Validate();
  }

  private static readonly DependencyProperty IsSuperUserProperty =
    DependencyProperty.Register("IsSuperUser",
      typeof(bool),
      typeof(XactSUCommandVisibilityDecider),
      new PropertyMetadata(false, OnIsSuperUserChanged));

  private bool IsSuperUser
  {
    get
    {
      return (bool)GetValue(IsSuperUserProperty);
    }

    set
    {
      SetValue(IsSuperUserProperty, value);
    }
  }
}

public class XactAdminCommandVisibilityDecider : XactCommandVisibilityDecider
{
  public XactAdminCommandVisibilityDecider()
  {
    // Uses the same pattern as the super-user decider, bound to the IsAdmin property of the user
    // active at construction.
    BindingOperations.SetBinding(this, IsAdminProperty, new Binding("IsAdmin") {
      Source = Session.CurrentSession.ActiveUser,
      Path = new PropertyPath(User.IsAdminProperty),
      Mode = BindingMode.OneWay,
    });

    // If IsAdmin is false from the start, no callback fires, so this call is what collapses the
    // command.
    Validate();
  }

  private void Validate()
  {
    CommandVisibility = IsAdmin ? Visibility.Visible : Visibility.Collapsed;
  }

  private static void OnIsAdminChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
  {
    (d as XactAdminCommandVisibilityDecider)?.Validate();
  }

  private static readonly DependencyProperty IsAdminProperty =
    DependencyProperty.Register("IsAdmin",
      typeof(bool),
      typeof(XactAdminCommandVisibilityDecider),
      new PropertyMetadata(false, OnIsAdminChanged));

  private bool IsAdmin
  {
    get
    {
      return (bool)GetValue(IsAdminProperty);
    }

    set
    {
      SetValue(IsAdminProperty, value);
    }
  }
}

/// <summary>
/// Acts as a logical AND of two deciders: the result is Visible only when both inputs are Visible.
/// For example, Visible and Hidden gives Collapsed.
/// </summary>
public class XactAndAggragateCommandVisibilityDecider : XactCommandVisibilityDecider
{
  public XactAndAggragateCommandVisibilityDecider(XactCommandVisibilityDecider command1, XactCommandVisibilityDecider command2)
  {
    // Each input is bound one-way to the other decider's CommandVisibility, so a change in either
    // source re-runs Validate through OnParameterChanged.
    BindingOperations.SetBinding(this, Command1VisibilityProperty, new Binding("Command1Visibility") {
      Source = command1,
      Path = new PropertyPath(CommandVisibilityProperty),
      Mode = BindingMode.OneWay,
    });

    BindingOperations.SetBinding(this, Command2VisibilityProperty, new Binding("Command2Visibility") {
      Source = command2,
      Path = new PropertyPath(CommandVisibilityProperty),
      Mode = BindingMode.OneWay,
    });

    // Both inputs default to Visible, so bound values equal to that raise no callback; this call
    // sets the starting result.
    Validate();
  }

  private void Validate()
  {
    if (Command1Visibility == Visibility.Visible &&
        Command2Visibility == Visibility.Visible) {
      CommandVisibility = Visibility.Visible;
    } else {
      CommandVisibility = Visibility.Collapsed;
    }
  }

  private static void OnParameterChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
  {
    (d as XactAndAggragateCommandVisibilityDecider)?.Validate();
  }

  public static readonly DependencyProperty Command1VisibilityProperty =
    DependencyProperty.Register("Command1Visibility",
      typeof(Visibility),
      typeof(XactAndAggragateCommandVisibilityDecider),
      new PropertyMetadata(Visibility.Visible, OnParameterChanged));

  public Visibility Command1Visibility
  {
    get
    {
      return (Visibility)GetValue(Command1VisibilityProperty);
    }

    set
    {
      SetValue(Command1VisibilityProperty, value);
    }
  }

  public static readonly DependencyProperty Command2VisibilityProperty =
    DependencyProperty.Register("Command2Visibility",
      typeof(Visibility),
      typeof(XactAndAggragateCommandVisibilityDecider),
      new PropertyMetadata(Visibility.Visible, OnParameterChanged));

  public Visibility Command2Visibility
  {
    get
    {
      return (Visibility)GetValue(Command2VisibilityProperty);
    }

    set
    {
      SetValue(Command2VisibilityProperty, value);
    }
  }
}
