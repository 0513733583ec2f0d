/*
 * Key queries gated by a nesting counter. Each PushDisnable blocks input until a matching
 * PopDisnable, and the three key checks return false while any block remains.
 */
using UnityEngine;

namespace DORLABEX
{
	public class DLInput : MonoBehaviourSingleton<DLInput>
	{
		private int mDisnableCount = 0;
		
		public bool IsTrgKey(KeyCode iKeyCode)
		{
			return (IsValidInput() && Input.GetKeyDown(iKeyCode));
		}
		
		public bool IsPrsKey(KeyCode iKeyCode)
		{
			return (IsValidInput() && Input.GetKey(iKeyCode));
		}
		
		public bool IsRlsKey(KeyCode iKeyCode)
		{
			return (IsValidInput() && Input.GetKeyUp(iKeyCode));
		}
		
		public bool IsValidInput()
		{
			return mDisnableCount == 0;
		}
		
		public void PushDisnable()
		{
			++mDisnableCount;
		}
		
		public void PopDisnable()
		{
			// Extra pops stop at zero, so they cannot cancel a later push in advance.
			if (mDisnableCount > 0)
			{
				--mDisnableCount;
			}
		}
	}
}
