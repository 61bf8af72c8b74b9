/// <summary>
/// iPhone bridge that overrides nothing, so each call gets the base no-op behavior.
/// </summary>
public class IPhoneNativeCall : BaseNativeCall
{
	public IPhoneNativeCall() {
	}
}
