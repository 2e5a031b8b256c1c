// Plain Unity engine stand-in: objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }

	public class Object
	{
		internal bool mDestroyed;
		string mName = string.Empty;
		public virtual string name { get { return mName; } set { mName = value; } }
		public HideFlags hideFlags;

		/// <summary>
		/// Destruction in this stub happens during the call: the object is flagged as destroyed and
		/// unlinked at once. Unity delays the actual destruction until after the current Update
		/// loop.
		/// </summary>
		public static void Destroy(Object obj) { if (obj != null) obj.OnDestroyed(); }
		/// <summary>
		/// The delay t is ignored and the object is destroyed at once, unlike Unity, which destroys
		/// it only after t seconds.
		/// </summary>
		public static void Destroy(Object obj, float t) { Destroy(obj); }
		public static void DestroyImmediate(Object obj) { Destroy(obj); }

		internal virtual void OnDestroyed() { mDestroyed = true; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.mDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b))
				return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object o) { return this == (o as Object); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> sAll = new List<GameObject>();
		internal readonly List<Component> mComponents = new List<Component>();
		bool mActive = true;
		public Transform transform { get; private set; }

		public GameObject() : this("GameObject") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
			sAll.Add(this);
		}

		public static GameObject Find(string name)
		{
			return sAll.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}

		public bool activeInHierarchy { get { return mActive && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { mActive = value; } }

		void Attach(Component c)
		{
			c.gameObject = this;
			mComponents.Add(c);
			if (c is MonoBehaviour mb)
				Engine.sBehaviours.Add(mb);
			if (c is MeshCollider mc && mc.sharedMesh == null && GetComponent<MeshFilter>() != null)
				mc.sharedMesh = GetComponent<MeshFilter>().sharedMesh;
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }

		public Component GetComponent(Type type) { return mComponents.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.mDestroyed); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent(string className) { Type t = Engine.FindType(className); return t == null ? null : GetComponent(t); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		internal override void OnDestroyed()
		{
			base.OnDestroyed();
			sAll.Remove(this);
			foreach (Component c in mComponents.ToList())
				c.OnDestroyed();
			foreach (Transform child in transform.mChildren.ToList())
				child.gameObject.OnDestroyed();
			if (transform.parent != null)
				transform.parent.mChildren.Remove(transform);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Collider collider { get { return gameObject.collider; } }
		public Camera camera { get { return gameObject.camera; } }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string className) { return gameObject.GetComponent(className); }

		internal override void OnDestroyed()
		{
			base.OnDestroyed();
			if (gameObject != null)
				gameObject.mComponents.Remove(this);
			if (this is MonoBehaviour mb)
				Engine.sBehaviours.Remove(mb);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class YieldInstruction { }
	public class WaitForFixedUpdate : YieldInstruction { }

	public class Coroutine : YieldInstruction
	{
		internal IEnumerator mRoutine;
		internal MonoBehaviour mOwner;
		internal bool mDone;
		internal object mWaitFor;
		internal int mLastFrame = -1;

		// Runs the routine to its next yield; false once it has ended.
		internal void Step()
		{
			mLastFrame = Time.frameCount;
			if (!mRoutine.MoveNext())
			{
				mDone = true;
				return;
			}
			mWaitFor = mRoutine.Current;
		}

		internal bool Ready()
		{
			if (mWaitFor is WWW w)
				return w.isDone;
			if (mWaitFor is Coroutine c)
				return c.mDone;
			// A yielded WaitForFixedUpdate falls through to this frame check and resumes on a
			// later frame. Unity resumes it after the next fixed-timestep physics update.
			return mLastFrame < Time.frameCount;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mStarted;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine { mRoutine = routine, mOwner = this };
			Engine.sCoroutines.Add(co);
			if (!Engine.Guard(co.Step))
				co.mDone = true;
			return co;
		}
	}
}
