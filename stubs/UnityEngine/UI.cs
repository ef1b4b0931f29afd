// Stand-in for Unity's UI (UnityEngine.UI: Graphic, Text, Image, Button; UnityEngine.Events) and
// immediate-mode GUI (GUI.Label, GUIStyle, GUIContent, Gizmos). Labels drawn in OnGUI are kept
// for the host; a Button's persistent listeners are serialised so Instantiate remaps them.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
	}

	[Serializable]
	public class UnityEvent
	{
		[SerializeField] List<PersistentCall> calls = new List<PersistentCall>();
		[NonSerialized] readonly List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) => listeners.Add(call);

		/// <summary>What the scene file holds: a method of a component, by name.</summary>
		public void AddPersistentListener(UnityAction call) =>
			calls.Add(new PersistentCall { target = (Object)call.Target, methodName = call.Method.Name });

		public void Invoke()
		{
			foreach (PersistentCall c in calls)
				c.target.GetType().GetMethod(c.methodName, BindingFlags.Instance | BindingFlags.Public, Type.EmptyTypes).Invoke(c.target, null);
			foreach (UnityAction l in listeners.ToArray()) l();
		}
	}
}

namespace UnityEngine.UI
{
	public class VertexHelper
	{
		readonly List<Vector3> vertices = new List<Vector3>();
		public int currentVertCount => vertices.Count;
		public void AddVert(Vector3 position) => vertices.Add(position);
		public void Clear() => vertices.Clear();
	}

	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public int vertexCount { get; private set; }

		/// <summary>The canvas's rebuild: the graphic's mesh from OnPopulateMesh.</summary>
		public void Rebuild()
		{
			var vh = new VertexHelper();
			OnPopulateMesh(vh);
			vertexCount = vh.currentVertCount;
		}

		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
			for (int i = 0; i < 4; i++) vh.AddVert(new Vector3(i % 2, i / 2, 0));
		}
	}

	public class Text : Graphic { public string text = ""; }
	public class Image : Graphic { public Sprite sprite; }

	public class Button : MonoBehaviour
	{
		[Serializable] public class ButtonClickedEvent : Events.UnityEvent { }
		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}

namespace UnityEngine
{
	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public class GUIStyleState { public Color textColor; }
	public class GUIStyle
	{
		public int fontSize;
		public FontStyle fontStyle;
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUIContent
	{
		public static GUIContent none => new GUIContent();
		public string text = "";
	}

	public static class GUI
	{
		/// <summary>The labels drawn in this frame's OnGUI, for the host.</summary>
		public static readonly List<string> labels = new List<string>();
		public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawSphere(Vector3 center, float radius) { }
	}
}
