/*
 * Checks the language files and LocalizeManager, Effect's move, size, fade and shake tweens,
 * ScorePopUp's pooling, and the small components CombineParent, CorrectHorizontalPosition,
 * DontDestroyObjects and ShareScene. Each test starts from Play.Fresh. Built gives a component its
 * fields before its Awake runs, so a component made in code starts as one loaded from a scene
 * would.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Language files, Effect, ScorePopUp and the small components.
public class PartsTests
{
	/// <summary>
	/// Every language must give each of these keys a non-null text that differs from the English
	/// one; index 3 is "gununlock".
	/// </summary>
	static readonly string[] _keys = { "bonusgununlockl1", "bonusgununlockl2", "bonusunlock", "gununlock", "howunlockbonus", "newchapter", "newlevel" };

	// Awake runs when the object comes on, after the fields are set (as a scene would have them)
	static T Built<T>(GameObject go, System.Action<T> set) where T : Component
	{
		// In Unity, Awake does not run for a component added to an inactive object. The fields are
		// set first, and turning the object on then runs Awake with them.
		go.SetActive(false);
		T component = go.AddComponent<T>();
		set(component);
		go.SetActive(true);
		return component;
	}

	static LocalizeManager NewLocalizeManager(params Language[] languages)
	{
		// Builds a second LocalizeManager whose Awake picks its start language; the tests read
		// that in LanguageId.
		return Built<LocalizeManager>(new GameObject("Texts"), l => l.LanguagesArr = languages);
	}

	[Fact]
	public void EachLanguageFileHoldsEveryKeyTheScriptsAsk()
	{
		Play.Fresh();
		LocalizeManager texts = LocalizeManager.Instance;
		string[] english = _keys.Select(texts.GetText).ToArray();
		texts.SetLanguage(1);
		string[] spanish = _keys.Select(texts.GetText).ToArray();
		Assert.Equal("Gun unlocked!", english[3]);
		Assert.All(_keys.Select((k, i) => english[i] != null && spanish[i] != null && english[i] != spanish[i]), Assert.True);
		Assert.DoesNotContain(Host.Lines, l => l.StartsWith("warning:"));
	}

	[Fact]
	public void ABrokenEntryIsWarnedAndTheRestIsRead()
	{
		Play.Fresh();
		Language broken = new Language();
		// The second entry ends after its key, which the reader reports as an empty line, while
		// the complete first entry is still read.
		broken.MyText = new TextAsset("# a\nplay\nPlay\n# b\nquit\n");
		LocalizeManager texts = NewLocalizeManager(broken);
		Assert.True(Play.Printed("warning: There is an unexpected empty line in languege 0"));
		Assert.Equal("Play", texts.GetText("play"));
	}

	[Fact]
	public void GetTextGivesTheCurrentLanguage_AndWarnsOnAMissingKey()
	{
		Play.Fresh();
		Play.Do("tap Language");
		Assert.Equal("¡Arma desbloqueada!", LocalizeManager.Instance.GetText("gununlock"));
		// A missing key gives null and a warning naming the key and the current language.
		Assert.Null(LocalizeManager.Instance.GetText("nokey"));
		Assert.True(Play.Printed("warning: there is no val for key nokey in Spanish langauge."));
	}

	[Fact]
	public void SetLanguageIsKeptAndRaised_AndTheStartLanguageComesFromPrefsElseTheDefault()
	{
		Play.Fresh();
		Language raised = null;
		LocalizeManager.Instance.OnChangeLanguageEvent += l => raised = l;
		Play.Do("tap Language");
		Assert.Same(LocalizeManager.Instance.LanguagesArr[1], raised);
		// The chosen id is saved under "lastSelectedLanguage". A new manager starts from it, and
		// once the key is deleted it starts from PortalManager.GetDefaultsLanguageId().
		Assert.Equal(1, PlayerPrefs.GetInt("lastSelectedLanguage"));
		Language[] languages = LocalizeManager.Instance.LanguagesArr;
		Assert.Equal(1, NewLocalizeManager(languages).LanguageId);
		PlayerPrefs.DeleteKey("lastSelectedLanguage");
		Assert.Equal(PortalManager.GetDefaultsLanguageId(), NewLocalizeManager(languages).LanguageId);
		Play.NoErrors();
	}

	static Effect NewEffect()
	{
		GameObject go = new GameObject("Fx");
		// A 40 x 20 sprite, so a size rate of 2 gives 80 x 40 and 0.5 gives 20 x 10.
		return Built<Effect>(go, e => e.MySprite = SceneKit.Sprite(go, 40, 20));
	}

	[Fact]
	public void EffectsRunOverTheirDurationsAndEndExactlyOnTheirEndValues()
	{
		Play.Fresh();
		Effect fx = NewEffect();
		Transform tr = fx.transform;
		fx.StartMove(Vector3.zero, new Vector3(60, 30, 0), 0.5f);
		fx.StartSizeChange(1, 2, 0.5f);
		fx.StartFade(true, 0.5f);
		// Fifteen frames are half of the 30 frames in 0.5 s, so x is near 30, width near 60 and
		// alpha near 0.5; the ranges leave room for easing.
		Host.Run(15);
		Assert.InRange(tr.localPosition.x, 20f, 40f);
		Assert.InRange(fx.MySprite.width, 50f, 70f);
		Assert.InRange(fx.MySprite.color.a, 0.3f, 0.7f);
		Host.Run(20);
		Assert.Equal(new[] { 60f, 30f, 80f, 40f, 1f }, new[] { tr.localPosition.x, tr.localPosition.y, fx.MySprite.width, fx.MySprite.height, fx.MySprite.color.a });
		// Twenty more frames pass the end, so each value is exactly its end value, and the Effect
		// turns itself off.
		Assert.False(fx.enabled);
		fx.StartShake(10, 0.5f);
		Host.Run(10);
		Assert.NotEqual(60f, tr.localPosition.x);
		// Thirty-five frames in all is more than the 0.5 s shake, so the position returns exactly
		// to where it rested.
		Host.Run(25);
		Assert.Equal(new Vector3(60, 30, 0), tr.localPosition);
		Assert.False(fx.enabled);
	}

	[Fact]
	public void ALaterEffectSupersedesAnEarlier_AndEachStopEndsAtOnce()
	{
		Play.Fresh();
		Effect fx = NewEffect();
		Transform tr = fx.transform;
		fx.StartMove(Vector3.zero, new Vector3(100, 0, 0), 0.5f);
		Host.Run(15);
		// Moves from where the first move had reached, about x 50, to -100 over 60 frames, and the
		// earlier move stops.
		fx.StartMoveTo(new Vector3(-100, 0, 0), 1);
		Host.Run(20);
		Assert.InRange(tr.localPosition.x, -100f, 40f);
		Host.Run(45);
		Assert.Equal(-100f, tr.localPosition.x);

		fx.StartMove(Vector3.zero, new Vector3(100, 0, 0), 1);
		fx.StartSizeChange(1, 3, 1);
		fx.StartFade(false, 1);
		Host.Run(10);
		Vector3 shakeStart = tr.localPosition;
		fx.StartShake(10, 1);
		Host.Run(10);
		fx.StopShake();
		// StopShake puts the position back to where the shake began.
		Assert.Equal(shakeStart, tr.localPosition);
		fx.StopMove(new Vector3(5, 5, 0));
		fx.StopSizeChange(0.5f);
		fx.StopFade(true);
		Assert.False(fx.enabled);
		Host.Run(70);
		// Each Stop jumps straight to its end value, x 5, y 5, width 40 × 0.5 = 20 and alpha 1,
		// and with all stopped the Effect is off, so 70 more frames change nothing.
		Assert.Equal(new[] { 5f, 5f, 20f, 1f }, new[] { tr.localPosition.x, tr.localPosition.y, fx.MySprite.width, fx.MySprite.color.a });
	}

	[Fact]
	public void ScorePopUpRisesAndFreesItselfAfterItsDuration_AndAtOnceOnTheScorePage()
	{
		Play.Fresh();
		Play.Do("load 1", "wait 10");
		Pool pool = GameSceneManager.Instance.ScorePopUpPool;
		pool.Ready(new Vector3(100, 50, 0), "50", 0);
		ScorePopUp popUp = pool.GetComponentsInChildren<ScorePopUp>().Single();
		Assert.Equal("50", popUp.GetComponent<TextMesh>().text);
		Host.Run(30);
		// Thirty frames lift it 20 to 40 units above y 50, while z stays at PositionZ.
		Assert.InRange(popUp.transform.position.y, 70f, 90f);
		Assert.Equal(popUp.PositionZ, popUp.transform.position.z);
		Assert.False(popUp.Free);
		Host.Run(20);
		// It frees itself after frame 30 and by frame 50.
		Assert.True(popUp.Free);
		pool.Ready(new Vector3(100, 50, 0), "50", 0);
		Host.Step();
		GameSceneManager.Instance.EndLevel();
		// EndLevel frees a live pop-up at once, leaving none under the pool.
		Assert.Empty(pool.GetComponentsInChildren<ScorePopUp>());
		Play.NoErrors();
	}

	[Fact]
	public void CombineParentCollectsItsChildrensMeshesFarToNear()
	{
		Play.Fresh();
		GameObject parent = new GameObject("Combined");
		foreach (float z in new[] { 5f, -3f, 10f })
		{
			SceneKit.Obj("Part" + z, parent.transform, 0, 0, z).AddComponent<MeshFilter>().sharedMesh = new Mesh();
		}
		CombineParent combine = parent.AddComponent<CombineParent>();
		Host.Step();
		Assert.Same(parent.GetComponent<MeshFilter>(), combine.MyMeshFilter);
		// After one frame the children are listed by z from high to low: 10, 5, -3.
		Assert.Equal(new[] { 10f, 5f, -3f }, combine.CombineMeshFiltersArr.Select(m => m.transform.position.z));

		// its own mesh and a child without one are left out; with no child meshes the list is empty
		GameObject meshed = new GameObject("Meshed");
		meshed.AddComponent<MeshFilter>().sharedMesh = new Mesh();
		// This child's MeshFilter has no mesh, so only the Part at z 2 is listed.
		SceneKit.Obj("Bare", meshed.transform, 0, 0, 7).AddComponent<MeshFilter>();
		SceneKit.Obj("Part", meshed.transform, 0, 0, 2).AddComponent<MeshFilter>().sharedMesh = new Mesh();
		CombineParent combineMeshed = meshed.AddComponent<CombineParent>();
		CombineParent single = new GameObject("Single").AddComponent<CombineParent>();
		Host.Step();
		Assert.Equal(new[] { 2f }, combineMeshed.CombineMeshFiltersArr.Select(m => m.transform.position.z));
		Assert.Empty(single.CombineMeshFiltersArr);
		Play.NoErrors();
	}

	[Fact]
	public void CorrectHorizontalPositionScalesItsX()
	{
		Play.Fresh();
		GameObject go = SceneKit.Obj("Side", null, 300, 40, 2);
		go.AddComponent<CorrectHorizontalPosition>();
		Host.Step();
		// After one frame x is multiplied by HorizontalPositionMultiply, and y and z stay.
		Assert.Equal(new Vector3(300 * CoreManager.Instance.HorizontalPositionMultiply, 40, 2), go.transform.localPosition);
	}

	[Fact]
	public void DontDestroyObjectsKeepsItsObjectAcrossLoads()
	{
		Play.Fresh();
		GameObject kept = new GameObject("Kept");
		kept.AddComponent<DontDestroyObjects>();
		GameObject plain = new GameObject("Plain");
		Play.Do("load 1", "wait 10", "load MainMenu", "wait 10");
		// UnityEngine.Object converts to false once it is destroyed; the scene loads destroy the
		// plain object.
		Assert.True((bool)kept);
		Assert.False((bool)plain);
	}

	[Fact]
	public void ShareSceneHoldsItsInstance()
	{
		Play.Fresh();
		ShareScene share = new GameObject("Share").AddComponent<ShareScene>();
		// Instance is already set right after AddComponent, before any frame is stepped.
		Assert.Same(share, ShareScene.Instance);
	}
}
