/*
 * Converts the static data, boots the first scene and steps engine frames until the hall is
 * reached. It then runs 30 more frames, prints the signed-in account's characters and returns 0.
 * If FrameLimit frames pass first, it returns 1.
 */
using System;
using StaticData;
using UnityEngine;

// 엔진 대신: 정적 데이터를 에디터처럼 변환하고, 부트 씬부터 프레임을 돌려 홀에 닿으면 계정의 캐릭터를 보인다.
public static class Program
{
	/// <summary>
	/// Caps the main loop; the failure message also prints this count.
	/// </summary>
	const int FrameLimit = 10000;

	public static int Main()
	{
		Scenes.ConvertStaticData();
		EngineHost.Log = line => Console.WriteLine("  " + line);
		Scenes.Boot(name => Console.WriteLine("== scene: " + name));

		for (int frame = 0; frame < FrameLimit; frame++)
		{
			EngineHost.Frame();
			if (Scenes.HallReached())
			{
				Console.WriteLine("== hall reached at frame " + frame + " (" + Time.time.ToString("0.0") + " s of game time)");
				// 홀의 Start와 첫 캐릭터 선택(0.1초 뒤)까지 돌린다.
				for (int settle = 0; settle < 30; settle++)
					EngineHost.Frame();
				AccountManager account = SingletonMonoBehaviour<AccountManager>.Instance;
				Console.WriteLine("== signed in through the offline server: account " + account.id + ", " + account.characterInfoList.Count + " characters:");
				foreach (CharInfo character in account.characterInfoList)
					Console.WriteLine("   " + character.id.PadLeft(3) + "  " + character.name.PadRight(12) + character.classType.ToString().PadRight(16) + "level " + character.level);
				return 0;
			}
		}
		// Reports the scene that was loaded when the run stopped, to show where progress ended.
		Console.WriteLine("== stopped: the hall was not reached with the account's characters within " + FrameLimit + " frames (scene now: " + Application.loadedLevelName + ")");
		return 1;
	}
}
