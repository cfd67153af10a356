using System;
using UnityEngine;

namespace Host
{
	// Small helpers for making the scene objects and prefabs in code, with blank placeholder art.
	public static class Build
	{
		public static GameObject Obj(string name, Transform parent = null)
		{
			var go = new GameObject(name);
			if (parent != null)
			{
				go.transform.parent = parent;
				go.layer = parent.gameObject.layer;
			}
			return go;
		}

		// A blank-looking renderer on the object itself.
		public static MeshRenderer Paint(GameObject go)
		{
			MeshRenderer r = go.AddComponent<MeshRenderer>();
			r.sharedMaterial = Blank();
			return r;
		}

		// An object with a script and a (blank) renderer.
		public static T Shown<T>(string name, Transform parent) where T : Component
		{
			return Paint(Obj(name, parent)).gameObject.AddComponent<T>();
		}

		public static UIButton Button(string name, Transform parent) { return Shown<UIButton>(name, parent); }

		public static SpriteText Text(string name, Transform parent, string text = "")
		{
			SpriteText t = Shown<SpriteText>(name, parent);
			t.text = text;
			return t;
		}

		public static Material Blank()
		{
			return new Material("_Color", "_TintColor", "_Emission", "_MainTex");
		}

		public static BoxCollider Box(GameObject go, Vector3 size)
		{
			BoxCollider box = go.AddComponent<BoxCollider>();
			box.size = size;
			return box;
		}

		// A prefab: built outside the scene, it gets no messages until it is instantiated.
		public static GameObject Prefab(string name, Action<GameObject> build)
		{
			bool was = Engine.AssetMode;
			Engine.AssetMode = true;
			try
			{
				GameObject go = new GameObject(name);
				build(go);
				return go;
			}
			finally
			{
				Engine.AssetMode = was;
			}
		}
	}
}
