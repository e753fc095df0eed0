// Stand-in for the device's touch and keys: when standard input is redirected, the console player runs its lines
// as commands. No scene files exist, so no button is wired: a tap names the handler the button would call.
//   wait S                   runs S game seconds
//   Type[#N].Method [ARG]    a tap on a button whose onClick calls Method on the scene's N-th Type (from 0)
//   Type[#N].field = TEXT    types into or chooses in the NGUI control (UIInput, UIPopupList, UIToggle) in that field
//   key NAME                 Input.GetKeyDown(KeyCode.NAME) is true for the next frame (Escape is the back key)
//   touch Type[#N] [S]       holds one finger still on that component's object for S game seconds (1.5), then lifts it
//   swipe left|right         moves one finger 300 px sideways across the middle of the screen and lifts it
//   print Type[#N].field     prints a label's or text mesh's text, else the value
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    public static class Commands
    {
        sealed class CommandException : Exception
        {
            public CommandException(string message) : base(message)
            {
            }
        }

        /// <summary>Runs one line; one that can't be run prints one line saying why.</summary>
        public static void Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0)
            {
                return;
            }
            Console.WriteLine("> " + line);
            try
            {
                Execute(line);
            }
            catch (CommandException e)
            {
                Console.WriteLine("command not run: " + e.Message);
            }
            catch (TargetInvocationException e)
            {
                Console.WriteLine("command failed: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }

        static void Execute(string line)
        {
            string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            int eq = line.IndexOf('=');
            if (words[0] == "wait")
            {
                Engine.RunFor((float)Convert(rest, typeof(float)));
            }
            else if (words[0] == "key")
            {
                Input.PressKey((KeyCode)Convert(rest, typeof(KeyCode)));
                Engine.Step();
            }
            else if (words[0] == "touch")
            {
                string[] args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (args.Length == 0)
                {
                    throw new CommandException("touch takes a component: touch Type[#N] [S]");
                }
                Touch(Find(args[0]), args.Length > 1 ? (float)Convert(args[1], typeof(float)) : 1.5f);
            }
            else if (words[0] == "swipe")
            {
                Swipe(rest == "right" ? 1f : rest == "left" ? -1f : throw new CommandException("swipe takes left or right"));
            }
            else if (words[0] == "print")
            {
                object value = FieldValue(rest);
                Console.WriteLine(rest + ": " + (value is UILabel label ? label.text : value is tk2dTextMesh mesh ? mesh.text : value));
            }
            else if (eq > 0 && !line.Substring(0, eq).Trim().Contains(' '))
            {
                SetControl(line.Substring(0, eq).Trim(), line.Substring(eq + 1).Trim());
            }
            else
            {
                Tap(words[0], words.Length > 1 ? rest : null);
            }
        }

        /// <summary>Calls the public method on the component, with the text as its one argument when given.</summary>
        static void Tap(string path, string arg)
        {
            Component target = Target(path, out string name);
            int given = arg == null ? 0 : 1;
            MethodInfo method = target.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance).FirstOrDefault(m => m.Name == name
                && m.GetParameters().Count(p => !p.IsOptional) <= given && given <= m.GetParameters().Length);
            if (method == null)
            {
                throw new CommandException(target.GetType().Name + " has no public method " + name + " that takes " + given + " argument(s)");
            }
            object[] args = method.GetParameters().Select((p, i) => i < given ? Convert(arg, p.ParameterType) : p.DefaultValue).ToArray();
            method.Invoke(target, args);
        }

        /// <summary>One finger held still for that many game seconds on the screen point where the UI camera sees the object, then lifted.</summary>
        public static void Touch(Component target, float seconds)
        {
            Camera camera = UnityEngine.Object.FindObjectOfType<UICamera>().GetComponent<Camera>();
            Vector2 point = camera.WorldToScreenPoint(target.transform.position);
            for (int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameSeconds)); frames > 0; frames--)
            {
                Input.HoldTouch(point);
                Engine.Step();
            }
            Input.LiftTouch();
            Engine.Step();
        }

        /// <summary>One finger moved 300 px across the middle of the screen over six frames, rightwards for 1, leftwards for -1, then lifted.</summary>
        public static void Swipe(float direction)
        {
            for (int frame = 0; frame < 6; frame++)
            {
                Input.HoldTouch(new Vector2(Screen.width * 0.5f + direction * (60f * frame - 150f), Screen.height * 0.5f));
                Engine.Step();
            }
            Input.LiftTouch();
            Engine.Step();
        }

        /// <summary>Types or chooses the text in the NGUI control the field holds.</summary>
        static void SetControl(string path, string text)
        {
            object control = FieldValue(path);
            if (control is UIInput input)
            {
                input.value = text;
            }
            else if (control is UIPopupList list && (list.items.Count == 0 || list.items.Contains(text)))
            {
                list.value = text;
            }
            else if (control is UIToggle toggle)
            {
                toggle.value = (bool)Convert(text, typeof(bool));
            }
            else
            {
                throw new CommandException(path + " holds no UIInput, UIToggle or UIPopupList with the item '" + text + "'");
            }
        }

        /// <summary>"Type[#N].field": the value of that field (of any access) on the component.</summary>
        static object FieldValue(string path)
        {
            Component target = Target(path, out string name);
            FieldInfo field = target.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (field == null)
            {
                throw new CommandException(target.GetType().Name + " has no field " + name);
            }
            return field.GetValue(target);
        }

        /// <summary>"Type[#N].member": the N-th active component of that type in the scene, and the member's name.</summary>
        static Component Target(string path, out string member)
        {
            int dot = path.IndexOf('.');
            if (dot < 0)
            {
                throw new CommandException("unknown command '" + path + "'");
            }
            member = path.Substring(dot + 1);
            return Find(path.Substring(0, dot));
        }

        /// <summary>"Type[#N]": the N-th active component of that type in the scene.</summary>
        static Component Find(string typeName)
        {
            int index = 0;
            int hash = typeName.IndexOf('#');
            if (hash >= 0)
            {
                index = (int)Convert(typeName.Substring(hash + 1), typeof(int));
                typeName = typeName.Substring(0, hash);
            }
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).FirstOrDefault(t => t != null && typeof(Component).IsAssignableFrom(t));
            if (type == null)
            {
                throw new CommandException("unknown type " + typeName);
            }
            Component[] found = UnityEngine.Object.FindObjectsOfType<Component>().Where(type.IsInstanceOfType).ToArray();
            if (index < 0 || index >= found.Length)
            {
                throw new CommandException("the scene shows " + found.Length + " " + typeName);
            }
            return found[index];
        }

        /// <summary>The text as a parameter: an object path for a GameObject, else an int, float, bool, enum or string.</summary>
        static object Convert(string text, Type type)
        {
            try
            {
                if (type == typeof(GameObject))
                {
                    GameObject go = UnityEngine.Object.FindObjectsOfType<GameObject>().FirstOrDefault(o => PathOf(o.transform) == text);
                    return go ?? throw new CommandException("no active object at " + text);
                }
                if (type.IsEnum)
                {
                    return Enum.Parse(type, text, true);
                }
                if (type == typeof(int) || type == typeof(float) || type == typeof(bool) || type == typeof(string))
                {
                    return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
                throw new CommandException("'" + text + "' is not a " + type.Name);
            }
            throw new CommandException("a " + type.Name + " parameter takes no text");
        }

        static string PathOf(Transform t)
        {
            return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name;
        }
    }
}
