/// <summary>
/// Told when the object it sits on has been turned by something other than its own transform,
/// such as a ConvertRotator spin.
/// </summary>
public interface IOnRotationChanged
{
    void OnRotationChanged();
}
