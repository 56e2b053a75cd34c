/// <summary>
/// Three named startup options: Default, Update and Logout.
/// </summary>
public enum StartupOptions
{
	Default,
	Update,
	Logout
}
