/*
 * Stores manual pages as a ScriptableObject list. Each row pairs an integer image number with a
 * multi-line description.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ManualList : ScriptableObject
{
	public List<Param> param = new List<Param>();

	#region class    

	[Serializable]
	public class Param
	{
		[SerializeField]
        int image;

		[SerializeField]
		[Multiline]
		string description;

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
        /// Copies both fields from another row. A null argument throws.
        /// </summary>
        public virtual void SetData(Param param)
        {
            this.image = param.image;
            this.description = param.description;
        }
    }

	#endregion
}
