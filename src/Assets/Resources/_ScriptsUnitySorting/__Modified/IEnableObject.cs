/// <summary>
/// Lets an object be switched on or off through one call.
/// </summary>
public interface IEnableObject
{
	void SetEnable(bool isEnable);
}
