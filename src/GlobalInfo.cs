/// <summary>
/// State shared by every script of the game. The menu scenes set the sound, music, tutorial and
/// mission fields; the mission screen resets the rest when it starts.
/// </summary>
public class GlobalInfo
{
	public enum AIType
	{
		Aggresive,
		Idle,
		Waiting
	}

	public enum WeaponMode
	{
		Missile,
		Rifle,
		Patriot
	}

	public static class MainGameInfo
	{
		public static bool tutorialFlag = false;

		public static bool pauseFlag = false;

		public static int point = 0;

		public static bool missionFailure = false;

		public static WeaponMode currentWeapon = WeaponMode.Rifle;

		public static bool levelUpFlag = false;

		public static bool camMode = false;

		public static bool darkCamMode = false;

		public static float health = 300.0f;

		public static float gameTimeCounter = 0.0f;

		public static bool soundFlag = true;

		public static bool musicFlag = true;

		/// <summary>
		/// Zero-based: 0 is mission 1, and 6 means every mission is cleared.
		/// </summary>
		public static int currentMission = 0;
	}
}
