// Stands for Awesomium.Core: the script values and event arguments of the Awesomium web view, as
// QuizView uses them. Values come from WPF's WebBrowser (see WebControl.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;

namespace Awesomium.Core
{
    public delegate void UrlEventHandler(object sender, UrlEventArgs e);
    public delegate void ConsoleMessageEventHandler(object sender, ConsoleMessageEventArgs e);
    public delegate void JavascriptDialogEventHandler(object sender, JavascriptDialogEventArgs e);
    public delegate void CrashedEventHandler(object sender, CrashedEventArgs e);
    public delegate void JavascriptMethodEventHandler(object sender, JavascriptMethodEventArgs e);

    public class UrlEventArgs : EventArgs
    {
        public UrlEventArgs(Uri url) { Url = url; }
        public Uri Url { get; private set; }
    }

    public class ConsoleMessageEventArgs : EventArgs { }
    public class JavascriptDialogEventArgs : EventArgs { }
    public class CrashedEventArgs : EventArgs { }

    public class JavascriptMethodEventArgs : EventArgs
    {
        public JavascriptMethodEventArgs(string methodName, JSValue[] arguments)
        {
            MethodName = methodName;
            Arguments = arguments;
        }
        public string MethodName { get; private set; }
        public JSValue[] Arguments { get; private set; }
    }

    /// <summary>A value from script: null/undefined, a plain value, or an object.</summary>
    public class JSValue
    {
        private readonly object value;

        public JSValue(object value) { this.value = value; }

        public static explicit operator string(JSValue v)
        {
            return v == null || v.value == null ? null : Convert.ToString(v.value, CultureInfo.InvariantCulture);
        }

        public static explicit operator JSObject(JSValue v)
        {
            return v == null ? null : v.value as JSObject;
        }
    }

    /// <summary>
    /// A script object, known by the expression that reaches it. Invoke calls one of its methods;
    /// Bind adds a method that script can call: the page reaches bound methods on window.external.
    /// </summary>
    public class JSObject : IDisposable
    {
        private readonly Awesomium.Windows.Controls.WebControl owner;
        private readonly string expression;

        internal JSObject(Awesomium.Windows.Controls.WebControl owner, string expression)
        {
            this.owner = owner;
            this.expression = expression;
        }

        public void Bind(string name, bool hasReturnValue, JavascriptMethodEventHandler handler)
        {
            owner.External.Methods[name] = handler;
        }

        public JSValue Invoke(string name, params object[] args)
        {
            StringBuilder call = new StringBuilder(expression).Append('.').Append(name).Append('(');
            for (int i = 0; i < args.Length; i++)
            {
                if (i > 0) call.Append(',');
                call.Append(Literal(args[i]));
            }
            return owner.ExecuteJavascriptWithResult(call.Append(')').ToString());
        }

        public void Dispose() { }

        private static string Literal(object arg)
        {
            if (arg == null) return "null";
            if (arg is bool) return (bool)arg ? "true" : "false";
            if (arg is int || arg is long || arg is double) return Convert.ToString(arg, CultureInfo.InvariantCulture);
            StringBuilder sb = new StringBuilder("\"");
            foreach (char c in Convert.ToString(arg, CultureInfo.InvariantCulture))
            {
                if (c == '"' || c == '\\') sb.Append('\\').Append(c);
                else if (c < ' ') sb.AppendFormat("\\u{0:x4}", (int)c);
                else sb.Append(c);
            }
            return sb.Append('"').ToString();
        }
    }

    /// <summary>
    /// The object the page sees as window.external. Each of its methods hands the call on to the
    /// handler bound under that name. Only the names QuizView binds are here.
    /// </summary>
    [ComVisible(true)]
    public class ExternalObject
    {
        internal readonly Dictionary<string, JavascriptMethodEventHandler> Methods = new Dictionary<string, JavascriptMethodEventHandler>();
        private readonly object sender;

        internal ExternalObject(object sender) { this.sender = sender; }

        public void play_media(object path)
        {
            Call("play_media", path);
        }

        private void Call(string name, params object[] args)
        {
            JavascriptMethodEventHandler handler;
            if (Methods.TryGetValue(name, out handler))
            {
                JSValue[] values = Array.ConvertAll(args, a => new JSValue(a));
                handler(sender, new JavascriptMethodEventArgs(name, values));
            }
        }
    }
}
