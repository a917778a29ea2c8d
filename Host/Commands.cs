// The typed commands, standing for the player's taps and the passing of time:
//   frames N                  runs N engine frames
//   press Type.Method [args]  calls that method on the live component of that type, as a button wired to it would
//                             (args converted to the parameter types; a coroutine is started on the component;
//                             an event-data parameter left out gets a left-button tap, as an EventTrigger passes)
//   press Type.field          taps the Button held by that field (or property): every listener of its onClick runs,
//                             as a tap would, only when the button is active and interactable
//   type Type.field text      sets the text of that InputField and fires its end-edit event (for a Dropdown field:
//                             chooses the option with that text)
//   show                      prints the active scene and the text of every active Text
//   quit
// Lines that are empty or start with # are skipped.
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
				if (!Run(line)) break;
			}
		}

		/// <summary>Runs one command; false after quit. A command that cannot be done prints why.</summary>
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
			return true;
		}

		public void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

		public void Press(string args)
		{
			List<string> words = Split(args);
			if (words.Count == 0) throw new FormatException("press Type.Method [args]");
			Component target = Live(words[0], out string name);
			if (words.Count == 1 && Member(target, name) is Selectable button && button is IPointerClickHandler tap)
			{
				if (!button.IsActive() || !button.IsInteractable()) { m_Out.WriteLine("press: " + words[0] + " is not active and interactable"); return; }
				try { tap.OnPointerClick(new PointerEventData(EventSystem.current)); }
				catch (Exception e) { Debug.LogException(e); }   // as the engine logs a listener's
				return;
			}
			string[] given = words.Skip(1).ToArray();
			MethodInfo m = null;
			for (System.Type t = target.GetType(); t != null && m == null; t = t.BaseType)
				m = t.GetMethods(Members).Where(x => x.Name == name && !x.IsGenericMethodDefinition && Fits(x, given.Length))
					.OrderBy(x => x.GetParameters().Length != given.Length).FirstOrDefault();
			if (m == null) throw new MissingMethodException(target.GetType().Name, name + " with " + given.Length + " argument(s)");
			ParameterInfo[] ps = m.GetParameters();
			object[] values = ps.Select((p, i) => i < given.Length ? Convert(given[i], p.ParameterType)
				: p.HasDefaultValue ? p.DefaultValue : new PointerEventData(EventSystem.current)).ToArray();
			object result;
			try { result = m.Invoke(target, values); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return; }   // as the engine logs a listener's
			if (result is IEnumerator routine) ((MonoBehaviour)target).StartCoroutine(routine);
		}

		public void Type(string args)
		{
			int sp = args.IndexOf(' ');
			string target = sp < 0 ? args : args.Substring(0, sp), text = sp < 0 ? "" : args.Substring(sp + 1);
			if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"') text = text.Substring(1, text.Length - 2);
			object field = Member(Live(target, out string name), name);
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
			m_Out.WriteLine("scene: " + Application.loadedLevelName);
			foreach (Text t in Object.FindObjectsOfType<Text>())
				if (t.enabled && t.text.Length > 0) m_Out.WriteLine("  " + PathOf(t.transform) + ": " + t.text.Replace("\n", "\\n"));
		}

		// the active component of the type named before the last dot of "Type.member" (a full name like Lib.DebugLog works)
		static Component Live(string dotted, out string member)
		{
			int dot = dotted.LastIndexOf('.');
			if (dot <= 0 || dot == dotted.Length - 1) throw new FormatException("expected Type.member, got " + dotted);
			member = dotted.Substring(dot + 1);
			string typeName = dotted.Substring(0, dot);
			System.Type type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
				.FirstOrDefault(t => (t.Name == typeName || t.FullName == typeName) && typeof(Component).IsAssignableFrom(t));
			if (type == null) throw new ArgumentException("no component type " + typeName);
			var found = Object.FindObjectOfType(type) as Component;
			if (found == null) throw new InvalidOperationException("no active " + typeName);
			return found;
		}

		static System.Type[] Types(Assembly a)
		{
			try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
		}

		static bool Fits(MethodInfo m, int count)
		{
			ParameterInfo[] ps = m.GetParameters();
			return count <= ps.Length && ps.Skip(count).All(p => p.HasDefaultValue || Tap(p.ParameterType));
		}

		static bool Tap(System.Type t) { return typeof(BaseEventData).IsAssignableFrom(t) && t.IsAssignableFrom(typeof(PointerEventData)); }

		static object Convert(string s, System.Type t)
		{
			if (t == typeof(string)) return s;
			if (t.IsEnum) return Enum.Parse(t, s, true);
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
