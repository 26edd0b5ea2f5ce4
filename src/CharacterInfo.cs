/*
 * Holds character profile rows in a ScriptableObject asset. Each row is a serializable Param whose
 * name, nickname, age, blood, tall, birthday and hobby values are all stored as strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterInfo : ScriptableObject
{
	/// <summary>
	/// Rows keep their list order, and the list starts empty rather than null.
	/// </summary>
	public List<Param> param = new List<Param>();

	#region class    

	[Serializable]
	public class Param
	{
		[SerializeField]
		string name;
		[SerializeField]
		string nickname;
		[SerializeField]
		string age;
		[SerializeField]
		string blood;
		[SerializeField]
		string tall;
		[SerializeField]
		string birthday;
		[SerializeField]
		string hobby;

		public string Name
		{
			get
			{
				return name;
			}

			set
			{
				name = value;
			}
		}

		public string Nickname
		{
			get
			{
				return nickname;
			}

			set
			{
				nickname = value;
			}
		}

		public string Age
		{
			get
			{
				return age;
			}

			set
			{
				age = value;
			}
		}

		public string Blood
		{
			get
			{
				return blood;
			}

			set
			{
				blood = value;
			}
		}

		public string Tall
		{
			get
			{
				return tall;
			}

			set
			{
				tall = value;
			}
		}

		public string Birthday
		{
			get
			{
				return birthday;
			}

			set
			{
				birthday = value;
			}
		}

		public string Hobby
		{
			get
			{
				return hobby;
			}

			set
			{
				hobby = value;
			}
		}

		/// <summary>
		/// Copies all seven fields straight from the other row's private fields. The argument must
		/// not be null, and being virtual lets subclasses copy extra fields.
		/// </summary>
		public virtual void SetData(Param param)
		{
			this.name = param.name;
			this.nickname = param.nickname;
			this.age = param.age;
			this.blood = param.blood;
			this.tall = param.tall;
			this.birthday = param.birthday;
			this.hobby = param.hobby;
		}
	}

	#endregion
}
