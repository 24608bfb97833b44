using SwitchMeasureDriver;

namespace IVIExample
{
	/// <summary>
	/// State shared by the form's handlers: the open driver session and the scan's time.
	/// </summary>
	public class Module1
	{
		public static SwitchMeasure driver;
		public static bool connected = false;
		public static double tottime;
	}
}
