/*
 * ScriptableObject asset that holds the inspector-edited list of IconData entries behind a getter.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Icon
{
	public class IconManager : ScriptableObject
    {
        [SerializeField]
        private List<IconData> iconList;
        public List<IconData> IconList { get { return iconList; } }
    }
}
