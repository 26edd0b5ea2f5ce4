/*
 * Stores tips as a ScriptableObject list of serializable rows. Each row has a priority, an integer
 * image number, a title and a description.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class TipsList : ScriptableObject
{
	public List<Param> param = new List<Param>();

	#region class    

	[Serializable]
	public class Param
	{
		/// <summary>
		/// Priority is serialized as a string rather than a number.
		/// </summary>
		[SerializeField]
		string priority;

		[SerializeField]
		int image;

		[SerializeField]
		string title;

		[SerializeField]
		string description;

		public string Priority
		{
			get
			{
				return priority;
			}

			set
			{
				priority = value;
			}
		}

		public int Image
		{
			get
			{
				return image;
			}

			set
			{
				image = value;
			}
		}

		public string Title
		{
			get
			{
				return title;
			}

			set
			{
				title = value;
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
        /// Copies all four fields from the given row. A null argument throws.
        /// </summary>
        public virtual void SetData(Param param)
        {
            this.priority = param.priority;
            this.image = param.image;
            this.title = param.title;
            this.description = param.description;
        }
    }

	#endregion
}
