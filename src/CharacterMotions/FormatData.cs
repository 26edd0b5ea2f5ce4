/*
 * Format strings that turn enum names into animator trigger and state names.
 */
namespace CharacterMotions
{
	public class FormatData
	{
		public const string Lid = "Lid{0}";

		public const string Saccades = "Saccades{0}";

		public const string MouthOpen = "MouthOpen_{0}";

		public const string MouthClose = "MouthClose_{0}";
	}
}
