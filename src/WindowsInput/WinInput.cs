/*
 * Static wrappers over Unity's Input key queries; GetKeyFullCover returns the same result as
 * GetKey.
 */
using UnityEngine;


namespace WindowsInput
{
    public class WinInput
    {
        public static bool GetKey(KeyCode key)
        {
            return Input.GetKey(key);
        }

		public static bool GetKeyDown(KeyCode key)
		{
			return Input.GetKeyDown(key);
		}

        public static bool GetKeyFullCover(KeyCode key)
        {
            return Input.GetKey(key);
        }
    }
}
