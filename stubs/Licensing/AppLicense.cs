// Stand-in for the licence service: the Google Play application licence check that shooterRoot's useAppLicense selects. No licence service is reachable here, so every check answers "not licensed".
using System;

namespace Licensing
{
	public static class AppLicense
	{
		// Asks whether this copy of the game is licensed; the answer is given to the callback, always false.
		public static void Check(Action<bool> answer) { answer(false); }
	}
}
