// Stands for Awesomium.Windows.Controls.WebControl, the Awesomium web view, with the members
// QuizView uses. It hosts WPF's WebBrowser: Source navigates it, script runs through
// InvokeScript("eval", ...), window.external is its ObjectForScripting, DocumentReady comes from
// LoadCompleted. ConsoleMessage, ShowJavascriptDialog and Crashed have no counterpart there.
using System;
using System.Runtime.InteropServices;
using System.Windows.Controls;
using Awesomium.Core;

namespace Awesomium.Windows.Controls
{
    public class WebControl : ContentControl
    {
        private readonly WebBrowser browser = new WebBrowser();

        internal ExternalObject External { get; private set; }

        public event UrlEventHandler DocumentReady;
#pragma warning disable 67
        public event ConsoleMessageEventHandler ConsoleMessage;
        public event JavascriptDialogEventHandler ShowJavascriptDialog;
        public event CrashedEventHandler Crashed;
#pragma warning restore 67

        public WebControl()
        {
            External = new ExternalObject(this);
            browser.ObjectForScripting = External;
            browser.LoadCompleted += (s, e) =>
            {
                UrlEventHandler handler = DocumentReady;
                if (handler != null) handler(this, new UrlEventArgs(e.Uri));
            };
            Content = browser;
        }

        public Uri Source
        {
            get { return browser.Source; }
            set { browser.Navigate(value); }
        }

        /// <summary>True while the hosted browser is there to run pages.</summary>
        public bool IsLive
        {
            get { return browser != null; }
        }

        public bool IsJavascriptEnabled
        {
            get { return true; }
        }

        /// <summary>
        /// Evaluates the script in the current page. Null or undefined, and a script error, give a
        /// value that casts to null; an object result is reached again by the same expression.
        /// </summary>
        public JSValue ExecuteJavascriptWithResult(string javascript)
        {
            object result;
            try
            {
                result = browser.InvokeScript("eval", javascript);
            }
            catch (COMException)
            {
                return new JSValue(null);
            }
            if (result == null || result is string || result.GetType().IsPrimitive)
            {
                return new JSValue(result);
            }
            return new JSValue(new JSObject(this, "(" + javascript + ")"));
        }
    }
}
