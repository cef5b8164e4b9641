/*
 * Lets events switch a Spine SkeletonMecanim between named sets of per-layer mix modes.
 */
using System;
using System.Collections;
using System.Linq;
using Spine.Unity;
using UnityEngine;

namespace MimeDex.EventSystem {
	[Serializable]
	public class MixModesSet {
		public string Name;
		/// <summary>
		/// Assigned as a whole to the translator's layerMixModes when this set is chosen.
		/// </summary>
		public SkeletonMecanim.MecanimTranslator.MixMode[] MixModes;
	}

	[RequireComponent (typeof (SkeletonMecanim))]
	public class SkeletonMecanimCallable : MonoBehaviour, IEventCallable {
		public MixModesSet[] LayerMixModes;
		private SkeletonMecanim mecanim;
		private void Start () {
			mecanim = GetComponent<SkeletonMecanim> ();
		}
		private IEnumerator ChangeSpineMixType (string setName) {
			// Names are matched exactly and the first match wins. An unknown name logs an error
			// and leaves the current modes in place.
			var mixModeSet = LayerMixModes.FirstOrDefault (e => e.Name == setName);
			if (mixModeSet != null) {
				mecanim.Translator.layerMixModes = mixModeSet.MixModes;
			} else {
				Debug.LogErrorFormat (this, "No such Layer Mix Type set with name {0}", setName);
			}
			yield return 0;
		}
	}
}
