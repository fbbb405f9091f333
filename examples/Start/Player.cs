using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace Start
{
    // The stand-ins of the touch screen and the renderer: "screen" prints what is visible (the
    // active views and the text of their labels, less those in a widget or panel at alpha 0),
    // "tap NAME" touches the named object as NGUI delivers a touch ("Parent/Child" names an object
    // below another), "hold NAME" keeps a touch on it for a second, "type NAME TEXT" enters text
    // into an input and submits it, "drag NAME DY" drags the scroll view holding NAME upwards by DY
    // (negative: downwards), "set COMPONENT FIELD VALUE" sets a public field of the live component
    // as the inspector does, "push JSON" has the stand-in server push a message, "answer
    // ACTION JSON" has it push the message in answer to the next request of that action, before
    // its reply; "back" presses the device's back key.
    public static class Player
    {
        public static void Execute(string command, GameServer.Server server)
        {
            string[] parts = command.Trim().Split(new[] { ' ' }, 3);
            switch (parts[0])
            {
                case "screen":
                    if (GUI.Drawn.Count > 0)
                    {
                        Console.WriteLine(Drawn());
                        break;
                    }
                    Console.WriteLine(Screen());
                    break;
                case "tap":
                    GameObject target = parts.Length > 1 ? Find(command.Trim().Substring(4)) : null;
                    if (target == null && parts.Length > 1 && Press(command.Trim().Substring(4))) break;
                    Console.WriteLine(target != null && UICamera.Tap(target) ? "tapped " + target.name : "nothing to tap");
                    break;
                case "hold":
                    GameObject held = parts.Length > 1 ? Find(command.Trim().Substring(5)) : null;
                    Console.WriteLine(Hold(held) ? "held " + held.name : "nothing to hold");
                    break;
                case "type":
                    UIInput field = parts.Length > 2 ? Find(parts[1])?.GetComponent<UIInput>() : null;
                    if (field == null && parts.Length > 2 && Enter(parts[1], parts[2])) break;
                    if (field == null)
                    {
                        Console.WriteLine("no input " + (parts.Length > 1 ? parts[1] : ""));
                        break;
                    }
                    field.value = parts[2];
                    field.Submit();
                    break;
                case "drag":
                    UIScrollView scrollView = parts.Length > 1 ? NGUITools.FindInParents<UIScrollView>(Find(parts[1])) : null;
                    float dy;
                    if (scrollView == null || parts.Length < 3 || !float.TryParse(parts[2], NumberStyles.Float, CultureInfo.InvariantCulture, out dy))
                    {
                        Console.WriteLine("nothing to drag");
                        break;
                    }
                    scrollView.Drag(dy);
                    break;
                case "back":
                    Input.Press(KeyCode.Escape);
                    Input.Release(KeyCode.Escape);
                    break;
                case "push":
                    server.Push(command.Trim().Substring(4).Trim());
                    break;
                case "answer":
                    if (parts.Length > 2) server.PushOnRequest(parts[1], parts[2]);
                    break;
                case "set":
                    Console.WriteLine(Set(command.Trim().Split(new[] { ' ' }, 4)));
                    break;
                case "":
                    break;
                default:
                    Console.WriteLine("commands: screen | tap NAME | hold NAME | type NAME TEXT | drag NAME DY | set COMPONENT FIELD VALUE | back | push JSON | answer ACTION JSON");
                    break;
            }
        }

        // The first active object of that name, or at that path "Parent/Child" below an object
        // named Parent (as Transform.Find takes it); "NAME#N" takes the N-th of them, as the rows
        // of a list share one name.
        public static GameObject Find(string name)
        {
            string[] path = name.Split(new[] { '/' }, 2);
            string[] first = path[0].Split('#');
            int n;
            return UnityEngine.Object.FindObjectsOfType<Transform>()
                .Where(t => t.name == first[0] && t.gameObject.activeInHierarchy)
                .Select(t => path.Length > 1 ? t.Find(path[1]) : t)
                .Where(t => t != null && t.gameObject.activeInHierarchy)
                .Skip(first.Length > 1 && int.TryParse(first[1], out n) ? n - 1 : 0)
                .FirstOrDefault()?.gameObject;
        }

        // Presses the object, keeps the touch down for a second of frames and lifts it.
        static bool Hold(GameObject go)
        {
            if (go == null) return false;
            go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
            float until = Time.time + 1f;
            EngineLoop.RunUntil(() => Time.time >= until);
            if (go != null) go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
            return true;
        }

        // What the last OnGUI pass drew, in order; text fields numbered as "type" names them.
        static string Drawn()
        {
            var lines = new System.Text.StringBuilder("[OnGUI]" + Environment.NewLine);
            int fields = 0;
            foreach (var drawn in GUI.Drawn)
                lines.AppendLine("  " + drawn.Key + (drawn.Key == "TextField" ? "#" + ++fields : "") + ": " + drawn.Value);
            return lines.ToString().TrimEnd();
        }

        // "NAME#N": the name and N (1 without it).
        static string Nth(string name, out int n)
        {
            int hash = name.LastIndexOf('#');
            if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out n)) { n = 1; return name; }
            return name.Substring(0, hash);
        }

        // Presses the OnGUI button of that text ("TEXT#N": the N-th of them) in the next pass.
        static bool Press(string text)
        {
            int n;
            string button = Nth(text, out n);
            if (GUI.Drawn.Count(d => d.Key == "Button" && d.Value == button) < n) return false;
            GUI.Press(button, n);
            Console.WriteLine("tapped " + text);
            return true;
        }

        // Enters the text into the OnGUI text field "TextField#N" (the N-th drawn, "TextField" the
        // first) in the next pass.
        static bool Enter(string name, string text)
        {
            int n;
            if (Nth(name, out n) != "TextField" || n < 1 || GUI.Drawn.Count(d => d.Key == "TextField") < n) return false;
            GUI.Enter(n, text);
            return true;
        }

        // Sets a public field of the live component as Unity's inspector does: an enum by its
        // name, a number, a text.
        static string Set(string[] parts)
        {
            MonoBehaviour component = parts.Length > 3 ? UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().FirstOrDefault(b => b.GetType().Name == parts[1]) : null;
            System.Reflection.FieldInfo field = component?.GetType().GetField(parts[2]);
            if (field == null) return "no field " + string.Join(" ", parts.Skip(1).Take(2));
            try
            {
                field.SetValue(component, field.FieldType.IsEnum ? Enum.Parse(field.FieldType, parts[3]) : Convert.ChangeType(parts[3], field.FieldType, CultureInfo.InvariantCulture));
            }
            catch (Exception e)
            {
                return "not set: " + e.Message;
            }
            return "set " + parts[1] + "." + parts[2] + " = " + field.GetValue(component);
        }

        public static string Screen()
        {
            var lines = new System.Text.StringBuilder();
            UISwitchMapView map = UISwitchMapView.Instance;
            if (map != null)
                Section(lines, map.IsWorldView ? "world map" : "base view", map.IsWorldView ? map.WorldUiRootObject : map.BaseUiRootObject);
            foreach (UIView view in UIView.ActiveViews.Where(v => v != null && v.gameObject.activeInHierarchy))
                Section(lines, view.name, view.gameObject);
            if (UIOverlay.Instance != null && UIOverlay.Instance.IsShowing)
                Section(lines, "dialog", UIOverlay.Instance.gameObject);
            UILoadingScreenErrorDisplay error = UnityEngine.Object.FindObjectOfType<UILoadingScreenErrorDisplay>();
            if (error != null)
                Section(lines, "error", error.Display);
            UINotificationController notifications = UnityEngine.Object.FindObjectOfType<UINotificationController>();
            if (notifications != null && notifications.transform.childCount > 0)
                Section(lines, "notifications", notifications.gameObject);
            return lines.Length > 0 ? lines.ToString().TrimEnd() : "(no view is shown)";
        }

        static void Section(System.Text.StringBuilder lines, string title, GameObject root)
        {
            if (root == null || !root.activeInHierarchy) return;
            lines.AppendLine("[" + title + "]");
            foreach (UILabel label in root.GetComponentsInChildren<UILabel>())
            {
                if (!string.IsNullOrEmpty(label.text) && label.GetComponentsInParent<UIRect>().All(r => r == label || r.alpha > 0f)) lines.AppendLine("  " + label.name + ": " + label.text);
            }
        }
    }
}
