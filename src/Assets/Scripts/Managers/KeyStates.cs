/// <summary>
/// An enum of two key states: none and playing.
/// </summary>
public enum KeyStates
{
	none,
	playing
}
