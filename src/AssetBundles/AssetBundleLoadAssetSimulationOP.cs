/*
 * Wraps an object that is already available as an operation that needs no updates and reports done
 * at once.
 */
using UnityEngine;

namespace AssetBundles {
	public class AssetBundleLoadAssetSimulationOP : AssetBundleOP {
		private object m_SimulatedObject;

		public AssetBundleLoadAssetSimulationOP (object simulatedObject) {
			m_SimulatedObject = simulatedObject;
		}

		public override bool Update() {
			return false;
		}

		public override bool IsDone()
		{
			return true;
		}
	}
}
