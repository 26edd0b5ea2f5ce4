namespace Enhance.Synthesis
{
	/// <summary>
	/// Card level-up (synthesis) screen: holds the enhance info shared by its parts.
	/// </summary>
	public class EnhanceController
	{
		/// <summary>
		/// Enhance info of the base card, as the material parts read it.
		/// </summary>
		public class EnhanceInfo
		{
			/// <summary>
			/// One enhancement item that can be used as material.
			/// </summary>
			public class EnhanceItem
			{
				/// <summary>Item id</summary>
				public int ItemId { get; set; }

				/// <summary>Exp gained per unit</summary>
				public int GetExp { get; set; }

				/// <summary>Units owned</summary>
				public int ItemCount { get; set; }
			}
		}
	}
}
