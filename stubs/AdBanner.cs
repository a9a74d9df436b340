// Stands in for the ad network's banner: keeps whether it is shown.
public static class AdBanner
{
	public static bool shown;
	public static void Show() => shown = true;
	public static void Hide() => shown = false;
}
