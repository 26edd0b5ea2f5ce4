/*
 * Holds a character's outfit as four slot entries in a fixed order: accessory, top, bottom and
 * shoes. One constructor applies a single set id to the three wear slots with a separate accessory
 * id.
 */
using System.Collections.Generic;

public class CostumeData
{
	public class Costume
	{
		public GameUnit.CharaMeshType type;

		public int costumeId;

		public Costume(GameUnit.CharaMeshType type, int costumeId)
		{
			this.type = type;
			this.costumeId = costumeId;
		}
	}

	private List<Costume> costumeList = new List<Costume>();

	public List<Costume> CostumeList
	{
		get
		{
			return costumeList;
		}
	}

	public CostumeData(int setCostumeId, int accessoryId)
	{
		costumeList.Clear();
		costumeList.Add(new Costume(GameUnit.CharaMeshType.Accessory, accessoryId));
		costumeList.Add(new Costume(GameUnit.CharaMeshType.TopWear, setCostumeId));
		costumeList.Add(new Costume(GameUnit.CharaMeshType.BottomWear, setCostumeId));
		costumeList.Add(new Costume(GameUnit.CharaMeshType.Shoes, setCostumeId));
	}

	/// <summary>
	/// Reads indexes 0 to 3 in slot order, so the array needs at least four entries.
	/// </summary>
	public CostumeData(int[] costumeIds)
	{
		costumeList.Clear();
		costumeList.Add(new Costume(GameUnit.CharaMeshType.Accessory, costumeIds[0]));
		costumeList.Add(new Costume(GameUnit.CharaMeshType.TopWear, costumeIds[1]));
		costumeList.Add(new Costume(GameUnit.CharaMeshType.BottomWear, costumeIds[2]));
		costumeList.Add(new Costume(GameUnit.CharaMeshType.Shoes, costumeIds[3]));
	}
}
