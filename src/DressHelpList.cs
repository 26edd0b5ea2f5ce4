/*
 * Stores dress help entries as a ScriptableObject list of serializable rows. Each row has an
 * integer id, two heading strings and a description.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DressHelpList : ScriptableObject
{
	public List<Param> param = new List<Param>();

	#region class    

	[Serializable]
	public class Param
	{
		[SerializeField]
		int id;
		[SerializeField]
		string head1;
		[SerializeField]
		string head2;
		[SerializeField]
		string description;
	
		public int Id
		{
			get
			{
				return id;
			}

			set
			{
				id = value;
			}
		}

		public string Head1
		{
			get
			{
				return head1;
			}

			set
			{
				head1 = value;
			}
		}

		public string Head2
		{
			get
			{
				return head2;
			}

			set
			{
				head2 = value;
			}
		}

		public string Description
		{
			get
			{
				return description;
			}

			set
			{
				description = value;
			}
		}

		/// <summary>
		/// Copies every field from another row, including id, so both rows report the same Id. A
		/// null argument throws.
		/// </summary>
		public virtual void SetData(Param param)
		{
			this.id = param.id;
			this.head1 = param.head1;
			this.head2 = param.head2;
			this.description = param.description;
		}
	}

	#endregion
}
