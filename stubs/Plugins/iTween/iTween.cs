// Stands in for the iTween plug-in (tweening library). Each tween is an iTween component on the target that runs in
// its Update over the engine's simulated time (Time.deltaTime, or unscaledDeltaTime with "ignoretimescale"), after
// "delay", for "time" seconds (default 1) with the named "easetype" (default easeOutExpo). It moves, rotates, scales,
// colours/fades (SpriteRenderer, Renderer material, Light, TextMesh on the target and its children) or runs a number
// (int or float), and sends "onupdate" (ValueTo's gets the value) and "oncomplete" by SendMessage to "on...target"
// (default the target). Hash keys are read in any case.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		easeInQuad,
		easeOutQuad,
		easeOutQuint,
		easeOutExpo,
		easeOutElastic,
		linear,
	}

	string m_Type;                 // move, rotate, scale, color, value
	string m_Method;               // to, add
	Dictionary<string, object> m_Args;
	EaseType m_Ease = EaseType.easeOutExpo;
	float m_Time = 1f, m_Delay, m_Elapsed, m_Last;
	bool m_Unscaled, m_Local, m_Running, m_Stopped;
	Vector3 m_From, m_To;          // move/rotate/scale
	object m_ValueFrom;
	readonly List<KeyValuePair<Component, Color>> m_ColorTargets = new List<KeyValuePair<Component, Color>>();

	// ---- public API ----

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	// iTween pre-warms a target here; the stand-in has nothing to prepare.
	public static void Init(GameObject target) { }

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, "move", "to"); }
	public static void MoveAdd(GameObject target, Hashtable args) { Launch(target, args, "move", "add"); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, "rotate", "to"); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, "scale", "to"); }
	public static void ColorTo(GameObject target, Hashtable args) { Launch(target, args, "color", "to"); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, "value", "to"); }

	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, "color", "to"); }

	public static void Stop(GameObject target)
	{
		if (!target) return;
		foreach (iTween tween in target.GetComponents<iTween>()) tween.Dispose();
	}

	// stops the tweens whose type and method begin with type, e.g. "scale" or "moveto"
	public static void Stop(GameObject target, string type)
	{
		if (!target) return;
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			if ((tween.m_Type + tween.m_Method).StartsWith(type, StringComparison.OrdinalIgnoreCase)) tween.Dispose();
		}
	}

	// ---- the tween ----

	static void Launch(GameObject target, Hashtable args, string type, string method)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_Type = type;
		tween.m_Method = method;
		tween.m_Args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry e in args)
		{
			if (e.Key is string) tween.m_Args[(string)e.Key] = e.Value;
		}
		tween.m_Time = tween.Float("time", 1f);
		tween.m_Delay = tween.Float("delay", 0f);
		tween.m_Unscaled = tween.Arg("ignoretimescale") is bool && (bool)tween.Arg("ignoretimescale");
		tween.m_Local = tween.Arg("islocal") is bool && (bool)tween.Arg("islocal");
		object ease = tween.Arg("easetype");
		if (ease is EaseType) tween.m_Ease = (EaseType)ease;
		else if (ease is string)
		{
			EaseType parsed;
			if (Enum.TryParse((string)ease, true, out parsed)) tween.m_Ease = parsed;
		}
	}

	object Arg(string key)
	{
		object value;
		return m_Args.TryGetValue(key, out value) ? value : null;
	}

	float Float(string key, float fallback)
	{
		object value = Arg(key);
		return value == null ? fallback : Convert.ToSingle(value);
	}

	// the axes named one by one replace those of v
	Vector3 Axes(Vector3 v)
	{
		if (Arg("x") != null) v.x = Float("x", 0f);
		if (Arg("y") != null) v.y = Float("y", 0f);
		if (Arg("z") != null) v.z = Float("z", 0f);
		return v;
	}

	Vector3 VectorArg(string key, Vector3 current)
	{
		object value = Arg(key);
		return value is Vector3 ? (Vector3)value : Axes(current);
	}

	void Dispose()
	{
		m_Stopped = true;
		Destroy(this);
	}

	void Update()
	{
		if (m_Stopped || m_Type == null) return;
		float dt = m_Unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!m_Running)
		{
			m_Delay -= dt;
			if (m_Delay > 0f) return;
			Begin();
			if (m_Stopped) return;
		}
		else
		{
			m_Elapsed += dt;
		}
		float t = m_Time <= 0f ? 1f : Mathf.Clamp01(m_Elapsed / m_Time);
		float e = Ease(m_Ease, t);
		object value = Apply(e);
		Callback("onupdate", value);
		if (t >= 1f && !m_Stopped)
		{
			Callback("oncomplete", null);
			Dispose();
		}
	}

	void Begin()
	{
		m_Running = true;
		// a new tween of the same kind and method replaces one already running on this object
		foreach (iTween other in GetComponents<iTween>())
		{
			if (other != this && other.m_Running && !other.m_Stopped && m_Type != "value" && other.m_Type == m_Type && other.m_Method == m_Method)
				other.Dispose();
		}
		Transform t = transform;
		switch (m_Type)
		{
		case "move":
			if (m_Method == "add")
			{
				m_To = VectorArg("amount", Vector3.zero);
			}
			else
			{
				m_From = m_Local ? t.localPosition : t.position;
				m_To = VectorArg("position", m_From);
			}
			break;
		case "rotate":
			m_From = m_Local ? t.localEulerAngles : t.eulerAngles;
			m_To = VectorArg("rotation", m_From);
			break;
		case "scale":
			m_From = t.localScale;
			m_To = VectorArg("scale", m_From);
			break;
		case "color":
			m_ColorTargets.Clear();
			foreach (Component c in GetComponentsInChildren<Component>(true))
			{
				Color? current = GetColor(c);
				if (current.HasValue) m_ColorTargets.Add(new KeyValuePair<Component, Color>(c, current.Value));
			}
			break;
		case "value":
			m_ValueFrom = Arg("from");
			break;
		}
	}

	// sets the state at eased progress e; returns the value of a ValueTo
	object Apply(float e)
	{
		Transform t = transform;
		switch (m_Type)
		{
		case "move":
			if (m_Method == "add")
			{
				// added step by step in the object's own space, so other movement of the object in the meantime is kept
				t.Translate(m_To * (e - m_Last));
				m_Last = e;
			}
			else if (m_Local) t.localPosition = Vector3.LerpUnclamped(m_From, m_To, e);
			else t.position = Vector3.LerpUnclamped(m_From, m_To, e);
			return null;
		case "rotate":
			var euler = new Vector3(m_From.x + Mathf.DeltaAngle(m_From.x, m_To.x) * e, m_From.y + Mathf.DeltaAngle(m_From.y, m_To.y) * e,
				m_From.z + Mathf.DeltaAngle(m_From.z, m_To.z) * e);
			if (m_Local) t.localEulerAngles = euler;
			else t.eulerAngles = euler;
			return null;
		case "scale":
			t.localScale = Vector3.LerpUnclamped(m_From, m_To, e);
			return null;
		case "color":
			foreach (KeyValuePair<Component, Color> pair in m_ColorTargets)
			{
				if (pair.Key) SetColor(pair.Key, Color.LerpUnclamped(pair.Value, TargetColor(pair.Value), e));
			}
			return null;
		default:
			float from = Convert.ToSingle(m_ValueFrom ?? 0f), to = Convert.ToSingle(Arg("to") ?? 0f);
			float value = from + (to - from) * e;
			if (m_ValueFrom is int) return (int)Math.Round(value);
			return value;
		}
	}

	Color TargetColor(Color current)
	{
		Color c = Arg("color") is Color ? (Color)Arg("color") : current;
		object a = Arg("a") ?? Arg("alpha");   // FadeTo's alpha
		if (a != null) c.a = Convert.ToSingle(a);
		return c;
	}

	static Color? GetColor(Component c)
	{
		if (c is SpriteRenderer) return ((SpriteRenderer)c).color;
		if (c is Renderer) return ((Renderer)c).material.color;
		if (c is Light) return ((Light)c).color;
		if (c is TextMesh) return ((TextMesh)c).color;
		return null;
	}

	static void SetColor(Component c, Color color)
	{
		if (c is SpriteRenderer) ((SpriteRenderer)c).color = color;
		else if (c is Renderer) ((Renderer)c).material.color = color;
		else if (c is Light) ((Light)c).color = color;
		else if (c is TextMesh) ((TextMesh)c).color = color;
	}

	void Callback(string key, object param)
	{
		string name = Arg(key) as string;
		if (string.IsNullOrEmpty(name)) return;
		GameObject target = Arg(key + "target") as GameObject;
		if (!target) target = gameObject;
		if (target) target.SendMessage(name, param, SendMessageOptions.DontRequireReceiver);
	}

	static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
		case EaseType.easeInQuad: return t * t;
		case EaseType.easeOutQuad: return -t * (t - 2f);
		case EaseType.easeOutQuint: t -= 1f; return t * t * t * t * t + 1f;
		case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
		case EaseType.easeOutElastic:
			if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
			const float p = 0.3f;
			return Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - p / 4f) * (2f * Mathf.PI) / p) + 1f;
		default: return t;
		}
	}
}
