/*
 * Base popup that calls the completion callback at once; subclasses can override Open.
 */
using System;
using UnityEngine;

namespace Tutorial {

	public class TutorialCustomPopup : MonoBehaviour {
		public virtual void Open(Scenario scenario, Action completedEvent) {
			completedEvent();
		}
	}
}
