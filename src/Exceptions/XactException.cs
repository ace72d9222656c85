/*
 * Application-specific exception carrying only a message; the converters throw it on unexpected
 * input.
 */
using System;

namespace Xact.Exceptions;

public class XactException : Exception {
    public XactException( string message ) : base( message ) {
    }
}
