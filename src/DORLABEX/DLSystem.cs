/*
 * Initializes each DLCustomGUIBase that Resources.FindObjectsOfTypeAll returns, inactive ones
 * included, one after another, then sets the flag that IsInitialized reports.
 */
using UnityEngine;
using System.Collections;

namespace DORLABEX
{
	public class DLSystem : MonoBehaviourSingleton<DLSystem>
	{
		private bool mInitializedFlg = false;

		public IEnumerator Initialize()
		{
			DLCustomGUIBase[] custom_gui_list = Resources.FindObjectsOfTypeAll(typeof(DLCustomGUIBase)) as DLCustomGUIBase[];
			foreach( DLCustomGUIBase iCustomGUI in custom_gui_list )
			{
				if(iCustomGUI.IsInitializerCoroutine)
				{
					// Waits for a coroutine initializer to finish before moving on to the next
					// GUI.
					yield return StartCoroutine(iCustomGUI.InitializeCoroutine(this));
				}
				else
				{
					iCustomGUI.Initialize();
				}
			}

			mInitializedFlg = true;
		}

		public bool IsInitialized()
		{
			return mInitializedFlg;
		}
	}
}
