using System;
using System.Text;

namespace WebSocketSharp
{
  /// <summary>
  /// Represents the event data for a closed WebSocket connection.
  /// </summary>
  public class CloseEventArgs : EventArgs
  {
    #region Private Fields

    private bool      _clean;
    private ushort    _code;
    private string    _reason;

    #endregion

    #region Internal Constructors

    /// <summary>
    /// Per the WebSocket close frame layout, the first two bytes hold a big-endian status code and
    /// the rest hold a UTF-8 reason. For example, the bytes 03 E8 give code 1000.
    /// </summary>
    internal CloseEventArgs (PayloadData payload)
    {
      var data = payload.ApplicationData;
      var dataLen = data.Length;

      // A payload shorter than 2 bytes has no code, so 1005 stands in for "no status code
      // received".
      _code = dataLen < 2
            ? (ushort) 1005
            : data.SubArray (0, 2).ToUInt16 (ByteOrder.Big);

      // Two bytes means a code with no reason text, so the reason stays empty.
      _reason = dataLen < 3
              ? String.Empty
              : Encoding.UTF8.GetString (data.SubArray (2, dataLen - 2));
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Gets the status code for the close.
    /// </summary>
    /// <value>
    /// <para>
    /// A <see cref="ushort"/> that represents the status code for the close.
    /// </para>
    /// <para>
    /// If the payload holds no status code, the value of this property is
    /// <c>1005</c> (no status code).
    /// </para>
    /// </value>
    public ushort Code {
      get {
        return _code;
      }
    }

    /// <summary>
    /// Gets the reason for the close.
    /// </summary>
    /// <value>
    /// <para>
    /// A <see cref="string"/> that represents the reason for the close.
    /// </para>
    /// <para>
    /// If the payload holds no reason, the value of this property is
    /// an empty string.
    /// </para>
    /// </value>
    public string Reason {
      get {
        return _reason;
      }
    }

    /// <summary>
    /// Gets a value indicating whether the connection has been closed cleanly.
    /// </summary>
    /// <value>
    /// <c>true</c> if the connection has been closed cleanly; otherwise, <c>false</c>.
    /// </value>
    public bool WasClean {
      get {
        return _clean;
      }

      // The payload does not record whether the close was clean, so the code that creates this
      // object sets it afterwards; it stays false until then.
      internal set {
        _clean = value;
      }
    }

    #endregion
  }
}
