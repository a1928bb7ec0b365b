/*
 * Builds the scene objects the play scenes are made of. Each helper adds one kind of component to
 * a GameObject and returns it, so builders can chain them, as Stories does with Obj, Ui and
 * SpriteEffect. The layer numbers match the bit masks GameSceneManager keeps for platforms and
 * blocks.
 */
using UnityEngine;

// What the scene files would hold: plain placeholder objects, no art.
public static class SceneKit
{
	public const int UiLayer = 5;
	public const int PlatformLayer = 8;
	public const int BlockLayer = 9;

	/// <summary>
	/// With a null parent the object sits at the scene root, so its local position is its world
	/// position.
	/// </summary>
	public static GameObject Obj(string name, Transform parent, float x, float y, float z)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
		{
			go.transform.parent = parent;
		}
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	public static BoxCollider Box(GameObject go, float width, float height, bool isTrigger, string tag, int layer)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		// The depth of 100 lets boxes overlap whatever their z.
		box.size = new Vector3(width, height, 100);
		box.isTrigger = isTrigger;
		if (tag != null)
		{
			go.tag = tag;
		}
		go.layer = layer;
		return box;
	}

	public static UVAnimation Anim(string name, int frames, float framerate, bool loop)
	{
		return new UVAnimation(name, frames, framerate, loop);
	}

	public static PackedSprite Sprite(GameObject go, float width, float height, params UVAnimation[] animations)
	{
		PackedSprite spr = go.AddComponent<PackedSprite>();
		spr.width = width;
		spr.height = height;
		spr.color = Color.white;
		spr.animations = animations;
		return spr;
	}

	// Digit sprites: one animation of ten frames, the frame is the digit; least significant first.
	public static PackedSprite[] Digits(Transform parent, string name, int count, bool withEffect)
	{
		PackedSprite[] digits = new PackedSprite[count];
		for (int i = 0; i < count; i++)
		{
			// Each digit sits 20 units left of the one before. With count 3 they sit at x 0, -20
			// and -40, so index 0, the least significant, is rightmost.
			GameObject go = Obj(name + i, parent, -20 * i, 0, 0);
			digits[i] = Sprite(go, 20, 30, Anim("digits", 10, 10, false));
			if (withEffect)
			{
				go.AddComponent<Effect>().MySprite = digits[i];
			}
		}
		return digits;
	}

	public static T Ui<T>(GameObject go, int id, int secondId, float width, float height) where T : UI_BaseClass
	{
		// AddComponent runs the new component's Awake at once, so the box already exists by then,
		// while Id and SecondId still hold their defaults.
		Box(go, width, height, true, null, UiLayer);
		T ui = go.AddComponent<T>();
		ui.Id = id;
		ui.SecondId = secondId;
		return ui;
	}

	public static Effect SpriteEffect(GameObject go, float width, float height)
	{
		Effect effect = go.AddComponent<Effect>();
		effect.MySprite = Sprite(go, width, height);
		return effect;
	}

	public static TextMesh Text(GameObject go, string text)
	{
		TextMesh textMesh = go.AddComponent<TextMesh>();
		textMesh.text = text;
		textMesh.characterSize = 1;
		return textMesh;
	}

	public static Camera OrthoCamera(GameObject go, float size, string tag)
	{
		// The "MainCamera" tag is what lets Camera.main, and so CoreManager.WorldResolution, find
		// this camera.
		Camera cam = go.AddComponent<Camera>();
		cam.orthographic = true;
		cam.orthographicSize = size;
		if (tag != null)
		{
			go.tag = tag;
		}
		return cam;
	}
}
