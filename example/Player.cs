/*
 * Drives the built UI from text commands. Each command finds an object by its hierarchy path among
 * EngineHost.liveObjects(), then sets a field or toggle, or calls a public method by reflection.
 * show prints every active object with its visible value. find is the lookup shared by type and
 * click, while show walks the live objects itself.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    /// <summary>
    /// The player's input: type into a field, click (call) a public method, hold a key, and
    /// print what is showing.
    /// </summary>
    public static class Player
    {
        /// <summary>
        /// Recurses up through the parents and joins the names with slashes. For example,
        /// "username" under "Login" under "LoginMenu" gives "LoginMenu/Login/username".
        /// </summary>
        private static string path(GameObject go)
        {
            return go.transform.parent == null ? go.name : path(go.transform.parent.gameObject) + "/" + go.name;
        }

        /// <summary>The object whose path is, or ends with, the given one; an active one first.</summary>
        public static GameObject find(string name)
        {
            // Matches the full path, or a suffix that starts at a slash. So "Login/username"
            // matches "LoginMenu/Login/username", but "name" does not. The leading `go &&` uses
            // Unity's bool conversion to drop destroyed objects.
            GameObject[] all = EngineHost.liveObjects().Where(go => go && (path(go) == name || path(go).EndsWith("/" + name))).ToArray();
            // When several objects share a matching path, the first active one wins. An inactive
            // match is used only if no active one exists.
            GameObject found = all.FirstOrDefault(go => go.activeInHierarchy) ?? all.FirstOrDefault();
            if (found == null) throw new ArgumentException("no object " + name);
            return found;
        }

        public static void type(string name, string value)
        {
            GameObject go = find(name);
            // A Toggle takes precedence, and the value must parse as a bool ("true" or "false"),
            // or bool.Parse throws. Without a Toggle, the object is expected to carry an
            // InputField.
            if (go.GetComponent<Toggle>() != null) go.GetComponent<Toggle>().isOn = bool.Parse(value);
            else go.GetComponent<InputField>().text = value;
        }

        public static object click(string name, string method, string arg = null)
        {
            foreach (Component c in find(name).GetComponents<Component>())
            {
                // Methods are matched only by name and by parameter count: zero when no arg is
                // given, one when it is. Components are tried in order, and the first component
                // that has such a method is used.
                MethodInfo m = c.GetType().GetMethods().FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
                if (m == null) continue;
                // Converts the argument text to the parameter's type, so "5" becomes int 5 for an
                // int parameter. A parameterless call passes a null argument array.
                object[] args = arg == null ? null : new object[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType) };
                return m.Invoke(c, args);
            }
            throw new ArgumentException("no method " + method + " on " + name);
        }

        /// <summary>Active objects with their texts, fields and toggles.</summary>
        public static string show()
        {
            return string.Join("\n", EngineHost.liveObjects().Where(go => go && go.activeInHierarchy).Select(go =>
            {
                Text t = go.GetComponent<Text>();
                InputField f = go.GetComponent<InputField>();
                Toggle g = go.GetComponent<Toggle>();
                // The value shown is chosen in the order Text, then InputField, then Toggle. For
                // example, an active toggle that is on prints as "Login/remember [x]".
                return path(go) + (t != null ? ": " + t.text : f != null ? " [" + f.text + "]" : g != null ? " [" + (g.isOn ? "x" : " ") + "]" : "");
            }));
        }
    }
}
