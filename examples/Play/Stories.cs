using UnityEngine;

// The story scenes, by story level id: a camera, the panels, and the skip button that carries the story script.
public static class Stories
{
	public static void Register()
	{
		Host.RegisterScene("0", BuildBegining);
		Host.RegisterScene("10", BuildChapter1);
		Host.RegisterScene("22", BuildChapter2);
		Host.RegisterScene("34", BuildChapter3);
	}

	static void BuildBegining()
	{
		Build<StorySceneBegining>(12);
	}

	static void BuildChapter1()
	{
		Build<StorySceneChapter1>(16).Back2EffectsArr = Back2();
	}

	static void BuildChapter2()
	{
		Build<StorySceneChapter2>(7);
	}

	static void BuildChapter3()
	{
		Build<StorySceneChapter3>(15).Back2EffectsArr = Back2();
	}

	static T Build<T>(int pannelCount) where T : StorySceneBase
	{
		SceneKit.OrthoCamera(SceneKit.Obj("Main Camera", null, 0, 0, -500), 320, "MainCamera");
		GameObject skip = SceneKit.Obj("Skip", null, 500, 270, -1);
		SceneKit.Ui<UI_Button>(skip, 26, 0, 120, 80);
		T story = skip.AddComponent<T>();
		story.MusicId = 5; // a music of its own: the main menu plays 0, the levels 1 to 4
		story.PannelsArr = new Effect[pannelCount];
		for (int i = 0; i < pannelCount; i++)
		{
			GameObject pannel = SceneKit.Obj("Pannel" + i, null, -380 + 380 * (i % 3), 200 - 200 * (i / 3 % 3), 0);
			story.PannelsArr[i] = SceneKit.SpriteEffect(pannel, 360, 190);
		}
		return story;
	}

	// The second background, faded over the first.
	static Effect[] Back2()
	{
		return new Effect[] { SceneKit.SpriteEffect(SceneKit.Obj("Back2", null, 0, 0, 10), 1136, 640) };
	}
}
