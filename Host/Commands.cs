// The typed commands, standing for the player's taps and the passing of time:
//   frames N                  runs N engine frames
//   press Type.Method [args]  calls that method on the live component of that type, as a button wired to it would
//                             (the overload that takes that many arguments of those types; a static method needs no
//                             live component; args converted to the parameter types, a GameObject found by its name;
//                             a coroutine is started on the component; an event-data parameter left out gets a
//                             left-button tap on the component's GameObject, or on the GameObject named in its place)
//   press Type.field          taps the Button held by that field (or property), or the Button on the GameObject it
//                             holds: every listener of its onClick runs, as a tap would, only when the button is
//                             active and interactable
//   press Name                taps the Button on the live GameObject of that name (Name[N]: the Nth) likewise
//   type Type.field text      sets the text of that InputField and fires its end-edit event (for a Dropdown field:
//                             chooses the option with that text; for a Slider: sets its value)
//   show                      prints the active scene with the screen's width and height, and the text of every
//                             active Text with its path, in the order their objects were made (a list's rows in the
//                             order of Type[N])
//   quit
// Type is the newest live component of that type (the window on top); Type[N] is the Nth (from 1) in the order made;
// a GameObject's Name[N] likewise. Application.Quit ends the run. Lines that are empty or start with # are skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
	public class Commands
	{
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		readonly TextWriter m_Out;

		public Commands(TextWriter output = null) { m_Out = output ?? Console.Out; }

		/// <summary>Runs the commands line by line until quit or the end; echo prints each before it runs.</summary>
		public void Run(TextReader input, bool echo = false)
		{
			string line;
			while ((line = input.ReadLine()) != null)
			{
				if (echo && line.Trim().Length > 0) m_Out.WriteLine("> " + line.Trim());
				if (!Run(line) || Engine.QuitRequested) break;
			}
		}

		/// <summary>Runs one command; false after quit (or Application.Quit). A command that cannot be done prints why.</summary>
		public bool Run(string line)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#")) return true;
			int sp = line.IndexOf(' ');
			string verb = sp < 0 ? line : line.Substring(0, sp), rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			try
			{
				switch (verb)
				{
					case "frames": Frames(int.Parse(rest, CultureInfo.InvariantCulture)); break;
					case "press": Press(rest); break;
					case "type": Type(rest); break;
					case "show": Show(); break;
					case "quit": return false;
					default: m_Out.WriteLine("unknown command: " + verb + " (frames, press, type, show, quit)"); break;
				}
			}
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidOperationException || e is MissingMemberException
				|| e is InvalidCastException || e is OverflowException)
			{
				m_Out.WriteLine(verb + ": " + e.Message);
			}
			return !Engine.QuitRequested;
		}

		public void Frames(int n) { for (int i = 0; i < n && !Engine.QuitRequested; i++) Engine.Frame(); }

		public void Press(string args)
		{
			List<string> words = Split(args);
			if (words.Count == 0) throw new FormatException("press Type.Method [args]");
			if (words.Count == 1 && words[0].IndexOf('.') < 0)
			{
				Click(ButtonOn(Named(words[0])) ?? throw new ArgumentException(words[0] + " has no Button"), words[0]);
				return;
			}
			System.Type type = TypeOf(words[0], out string name, out int place);
			Component target = Live(type, place, false);
			if (words.Count == 1 && target != null && Held(target, name) is Selectable button) { Click(button, words[0]); return; }
			string[] given = words.Skip(1).ToArray();
			MethodInfo m = null;
			object[] values = null;
			Exception why = null;
			for (System.Type t = target != null ? target.GetType() : type; t != null && m == null; t = t.BaseType)
				foreach (MethodInfo x in t.GetMethods(Members).Where(x => x.Name == name && !x.IsGenericMethodDefinition && Fits(x, given.Length))
					.OrderBy(x => x.GetParameters().Length != given.Length).ThenBy(x => x.GetParameters().Count(p => p.ParameterType == typeof(string))))
				{
					try { values = Values(x, given, target); m = x; break; }
					catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is OverflowException) { why = e; }
				}
			if ((m == null || !m.IsStatic) && target == null) Live(type, place, true);   // says which is missing
			if (m == null && why != null) throw why;
			if (m == null) throw new MissingMethodException(type.Name, name + " with " + given.Length + " argument(s)");
			object result;
			try { result = m.Invoke(m.IsStatic ? null : target, values); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return; }   // as the engine logs a listener's
			if (result is IEnumerator routine && target is MonoBehaviour owner) owner.StartCoroutine(routine);
		}

		// the arguments converted to the method's parameters; an event-data parameter gets a tap
		static object[] Values(MethodInfo m, string[] given, Component target)
		{
			return m.GetParameters().Select((p, i) => i < given.Length ? (EventData(p.ParameterType) ? Tap(Named(given[i])) : Convert(given[i], p.ParameterType))
				: p.HasDefaultValue ? p.DefaultValue : Tap(target != null ? target.gameObject : null)).ToArray();
		}

		// a left-button tap whose event data points at that object, as the raycast under the pointer would
		static PointerEventData Tap(GameObject at)
		{
			var tap = new PointerEventData(EventSystem.current);
			if (at == null) return tap;
			tap.pointerCurrentRaycast = new RaycastResult { gameObject = at };
			tap.position = at.transform.position;
			return tap;
		}

		// a tap on the button: every listener of its onClick runs, only when it is active and interactable
		void Click(Selectable button, string what)
		{
			if (!button.IsActive() || !button.IsInteractable()) { m_Out.WriteLine("press: " + what + " is not active and interactable"); return; }
			try { ((IPointerClickHandler)button).OnPointerClick(Tap(button.gameObject)); }
			catch (Exception e) { Debug.LogException(e); }   // as the engine logs a listener's
		}

		// the Button held by the component's field, or the one on the GameObject the field holds
		static Selectable Held(Component owner, string name)
		{
			object held = Member(owner, name);
			if (held is GameObject go && go) held = ButtonOn(go);
			return held is Selectable button && button is IPointerClickHandler ? button : null;
		}

		static Selectable ButtonOn(GameObject go) { return go.GetComponents<Selectable>().FirstOrDefault(b => b is IPointerClickHandler); }

		public void Type(string args)
		{
			int sp = args.IndexOf(' ');
			string target = sp < 0 ? args : args.Substring(0, sp), text = sp < 0 ? "" : args.Substring(sp + 1);
			if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"') text = text.Substring(1, text.Length - 2);
			System.Type type = TypeOf(target, out string name, out int place);
			object field = Member(Live(type, place, true), name);
			if (field is InputField input)
			{
				input.text = text;
				input.onEndEdit.Invoke(input.text);
			}
			else if (field is Dropdown menu)
			{
				int index = menu.options.FindIndex(o => o.text == text);
				if (index < 0) throw new ArgumentException(target + " has no option " + text);
				menu.value = index;
			}
			else if (field is Slider slider) slider.value = float.Parse(text, CultureInfo.InvariantCulture);
			else throw new ArgumentException(target + " is not an InputField or a Dropdown" + (field == null ? " (none)" : ""));
		}

		// the value of the component's field or property of that name (private ones too), or null
		static object Member(Component owner, string name)
		{
			for (System.Type t = owner.GetType(); t != null; t = t.BaseType)
			{
				FieldInfo f = t.GetField(name, Members);
				PropertyInfo p = f == null ? t.GetProperty(name, Members) : null;
				if (f != null) return f.GetValue(owner);
				if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(owner);
			}
			return null;
		}

		public void Show()
		{
			m_Out.WriteLine("scene: " + Application.loadedLevelName + "  screen: " + Screen.width + "x" + Screen.height);
			foreach (Text t in Object.FindObjectsOfType<Text>())   // in the order their objects were made
				if (t.enabled && t.text.Length > 0) m_Out.WriteLine("  " + PathOf(t.transform) + ": " + t.text.Replace("\n", "\\n"));
		}

		// the type named before the last dot of "Type.member" or "Type[N].member" (a full name like Lib.DebugLog works);
		// place is N, or 0 for the newest
		static System.Type TypeOf(string dotted, out string member, out int place)
		{
			int dot = dotted.LastIndexOf('.');
			if (dot <= 0 || dot == dotted.Length - 1) throw new FormatException("expected Type.member, got " + dotted);
			member = dotted.Substring(dot + 1);
			string typeName = Place(dotted.Substring(0, dot), out place);
			System.Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
				.FirstOrDefault(t => (t.Name == typeName || t.FullName == typeName) && typeof(Component).IsAssignableFrom(t));
			if (type == null) throw new ArgumentException("no component type " + typeName);
			return type;
		}

		// the Nth (from 1) live component of that type in the order made, or the newest for 0; null or an error if none.
		// One inside another of its type (a blank that fills a field of a row in that window) is a part of it, not one more.
		static Component Live(System.Type type, int place, bool needed)
		{
			Component[] all = Object.FindObjectsOfType(type).Cast<Component>().ToArray();
			var owners = new HashSet<GameObject>(all.Select(c => c.gameObject));
			Component[] live = all.Where(c => !Inside(c.transform.parent, owners)).OrderBy(c => c.GetInstanceID()).ToArray();
			Component found = place == 0 ? live.LastOrDefault() : place <= live.Length ? live[place - 1] : null;
			if (found == null && needed)
				throw new InvalidOperationException(place == 0 ? "no active " + type.Name : "no " + type.Name + "[" + place + "]: " + live.Length + " active");
			return found;
		}

		static bool Inside(Transform t, HashSet<GameObject> owners)
		{
			for (; t != null; t = t.parent) if (owners.Contains(t.gameObject)) return true;
			return false;
		}

		// the live GameObject of that name: Name[N] is the Nth (from 1) in the order made, Name the newest
		static GameObject Named(string word)
		{
			string name = Place(word, out int place);
			GameObject[] live = Object.FindObjectsOfType<GameObject>().Where(g => g.name == name).OrderBy(g => g.GetInstanceID()).ToArray();
			GameObject found = place == 0 ? live.LastOrDefault() : place <= live.Length ? live[place - 1] : null;
			if (found == null) throw new ArgumentException(place == 0 ? "no active GameObject " + name : "no " + word + ": " + live.Length + " active");
			return found;
		}

		// "Name[N]" gives Name and N; a word without [N] gives itself and 0
		static string Place(string word, out int place)
		{
			place = 0;
			int open = word.LastIndexOf('[');
			if (open <= 0 || !word.EndsWith("]")) return word;
			place = int.Parse(word.Substring(open + 1, word.Length - open - 2), NumberStyles.None, CultureInfo.InvariantCulture);
			if (place < 1) throw new FormatException("[N] counts from 1: " + word);
			return word.Substring(0, open);
		}

		static System.Type[] Types(Assembly a)
		{
			try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
		}

		static bool Fits(MethodInfo m, int count)
		{
			ParameterInfo[] ps = m.GetParameters();
			return count <= ps.Length && ps.Skip(count).All(p => p.HasDefaultValue || EventData(p.ParameterType));
		}

		static bool EventData(System.Type t) { return typeof(BaseEventData).IsAssignableFrom(t) && t.IsAssignableFrom(typeof(PointerEventData)); }

		static object Convert(string s, System.Type t)
		{
			if (t == typeof(string)) return s;
			if (t.IsEnum) return Enum.Parse(t, s, true);
			if (t == typeof(GameObject)) return Named(s);
			return System.Convert.ChangeType(s, Nullable.GetUnderlyingType(t) ?? t, CultureInfo.InvariantCulture);
		}

		// words split at spaces; "double quotes" keep spaces
		static List<string> Split(string s)
		{
			var words = new List<string>();
			var word = new StringBuilder();
			bool quoted = false, any = false;
			foreach (char c in s)
			{
				if (c == '"') { quoted = !quoted; any = true; }
				else if (c == ' ' && !quoted) { if (any) words.Add(word.ToString()); word.Clear(); any = false; }
				else { word.Append(c); any = true; }
			}
			if (any) words.Add(word.ToString());
			return words;
		}

		static string PathOf(Transform t)
		{
			string path = t.name;
			for (Transform p = t.parent; p != null; p = p.parent) path = p.name + "/" + path;
			return path;
		}
	}
}
