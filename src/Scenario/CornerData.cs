/*
 * Asset that pairs a corner's effect prefab with its title and logo sprites. SeIdList builds a new
 * copy of the effect's SE ids on every read, so callers can change it without touching the
 * prefab's array.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scenario
{
	public class CornerData : ScriptableObject
	{
		[SerializeField] CornerEffect effect;
		[SerializeField] Sprite title;
		[SerializeField] Sprite logo;

		public CornerEffect Effect { get { return effect; } }
		public Sprite Title { get { return title; } }
		public Sprite Logo { get { return logo; } }

		public List<int> SeIdList
		{
			get
			{
				var ret = new List<int>();
				foreach (var id in effect.SeIds)
				{
					ret.Add(id);
				}
				return ret;
			}
		}
	}
}
