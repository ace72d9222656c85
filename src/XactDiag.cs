/*
 * Provides a small logging system. Loggers made by CreateLogger stamp each message with UTC time,
 * level and their own reference, then hand it to one shared MasterAppender, which passes it to
 * each appender in its list in order. With no appenders added, messages go nowhere.
 * LogLevelToBrushConverter colours log levels for WPF views.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Xact;

public class XactDiag
{
  public static MasterAppender Appender { get; } = new MasterAppender();

  /// <summary>
  /// Each call returns a new Logger, even for a name already used, and all of them share Appender.
  /// </summary>
  public static Logger CreateLogger(string name) => new Logger(name, Appender);

  public class Logger
  {
    public string Name { get; private set; }

    private IAppender Appender { get; set; }

    internal Logger(string name, IAppender appender)
    {
      Name = name;
      Appender = appender;
    }

    /// <summary>
    /// The time is taken in UTC at the moment of the call, before any appender runs.
    /// </summary>
    private void WriteLog(LogLevels logLevel, string message) => Appender.Append(new LogMessage(DateTime.UtcNow, logLevel, message, this));

    public void C(string message) => WriteLog(XactDiag.LogLevels.CRITICAL, message);

    public void E(string message) => WriteLog(XactDiag.LogLevels.ERROR, message);

    public void W(string message) => WriteLog(XactDiag.LogLevels.WARNING, message);

    public void I(string message) => WriteLog(XactDiag.LogLevels.INFO, message);

    public void D(string message) => WriteLog(XactDiag.LogLevels.DEBUG, message);

    public void T(string message) => WriteLog(XactDiag.LogLevels.TRACE, message);

    /// <summary>
    /// Writes the message and then ends the application with exit code 1 through
    /// Application.Current, so it needs a running WPF application.
    /// </summary>
    public void DIE(string message)
    {
      WriteLog(XactDiag.LogLevels.TRACE, message);
      Application.Current.Shutdown(1);
    }

  }

  /// <summary>
  /// Ordered from most to least severe, with numeric values 0 to 5 in this order.
  /// </summary>
  public enum LogLevels
  {
    CRITICAL,
    ERROR,
    WARNING,
    INFO,
    DEBUG,
    TRACE
  }

  public class LogLevelToBrushConverter : IValueConverter
  {
    /// <summary>
    /// Expects a LogLevels value; anything else fails the cast. DEBUG and TRACE share a colour, and
    /// values outside the enum get black. A new brush is created on each call.
    /// </summary>
    public object Convert(object value, System.Type targetType, object parameter, CultureInfo culture)
    {
      LogLevels logLevel = (LogLevels)value;
      return logLevel switch
      {
        LogLevels.CRITICAL => new SolidColorBrush(Color.FromRgb(0xCC, 0x33, 0x00)),
        LogLevels.ERROR => new SolidColorBrush(Color.FromRgb(0xFF, 0x99, 0x66)),
        LogLevels.WARNING => new SolidColorBrush(Color.FromRgb(0xFF, 0xCC, 0x00)),
        LogLevels.INFO => new SolidColorBrush(Color.FromRgb(0x99, 0xCC, 0x33)),
        LogLevels.DEBUG => new SolidColorBrush(Color.FromRgb(0x85, 0x79, 0x6f)),
        LogLevels.TRACE => new SolidColorBrush(Color.FromRgb(0x85, 0x79, 0x6f)),
        _ => Brushes.Black,
      };
    }
    /// <summary>
    /// The converter works one way only, so a binding that writes back throws here.
    /// </summary>
    public object ConvertBack(object value, System.Type targetType, object parameter, CultureInfo culture)
    {
      throw new NotSupportedException();
    }
  }

  public class LogMessage
  {
    public Logger Logger { get; private set; }
    public DateTime DateTime { get; private set; }
    public LogLevels LogLevel { get; private set; }
    public string Message { get; private set; }

    public LogMessage(DateTime dateTime, LogLevels logLevel, string message, Logger logger)
    {
      DateTime = dateTime;
      LogLevel = logLevel;
      Message = message;
      Logger = logger;
    }
  }

  public interface IAppender
  {
    void Append(LogMessage message);
  }

  /*
    This is to ensure there is one instance, which can be shared by many loggers.
  */
  public class MasterAppender : IAppender
  {
    /// <summary>
    /// Appenders run in list order on the caller's thread. An exception in one of them stops the
    /// rest for that message.
    /// </summary>
    public List<IAppender> Appenders { get; } = new List<IAppender>();

    public void Append(LogMessage message)
    {
      foreach (var appender in Appenders) {
        appender.Append(message);
      }
    }
  }
}
