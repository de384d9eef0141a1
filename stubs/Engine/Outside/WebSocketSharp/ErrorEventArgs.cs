using System;

namespace WebSocketSharp
{
  /// <summary>
  /// Represents the event data for an error.
  /// </summary>
  public class ErrorEventArgs : EventArgs
  {
    #region Private Fields

    /// <summary>
    /// Set only once, by the constructor, so the message cannot change.
    /// </summary>
    private string _message;

    #endregion

    #region Internal Constructor

    /// <summary>
    /// Internal, so only code in this assembly can create error data.
    /// </summary>
    internal ErrorEventArgs (string message)
    {
      _message = message;
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the error message.
    /// </summary>
    /// <value>
    /// A <see cref="string"/> that represents the error message.
    /// </value>
    public string Message {
      get {
        return _message;
      }
    }

    #endregion
  }
}
