// Stand-in for Caliburn.Micro's WPF Message.Attach / ActionMessage: an element's event calls a view-model
// method, e.g. Message.Attach="[Event MouseLeftButtonUp] = [Action SelectedItemInfo($dataContext)]".
// Parameters: $eventArgs, $dataContext, $source, $this or literals; with no list they are filled by type.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace Caliburn.Micro
{
    public static class Message
    {
        public static readonly DependencyProperty AttachProperty = DependencyProperty.RegisterAttached(
            "Attach", typeof(string), typeof(Message), new PropertyMetadata(null, OnAttachChanged));

        /// <summary>The view model bound to a view; inherited by the elements inside it.</summary>
        internal static readonly DependencyProperty TargetProperty = DependencyProperty.RegisterAttached(
            "Target", typeof(object), typeof(Message), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits));

        private static readonly Regex Trigger = new Regex(@"^\s*(?:\[Event\s+(\w+)\]\s*=\s*)?\[?\s*(?:Action\s+)?(\w+)\s*(?:\((.*)\))?\s*\]?\s*$");

        public static string GetAttach(DependencyObject d) => (string)d.GetValue(AttachProperty);

        public static void SetAttach(DependencyObject d, string value) => d.SetValue(AttachProperty, value);

        private static void OnAttachChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is FrameworkElement element))
            {
                return;
            }
            foreach (var text in ((string)e.NewValue ?? "").Split(';'))
            {
                var m = Trigger.Match(text);
                if (m.Success)
                {
                    var args = m.Groups[3].Success ? m.Groups[3].Value.Split(',').Select(a => a.Trim()).Where(a => a.Length > 0).ToArray() : null;
                    Attach(element, m.Groups[1].Success ? m.Groups[1].Value : DefaultEvent(element), m.Groups[2].Value, args, null);
                }
            }
        }

        internal static string DefaultEvent(FrameworkElement element) => element switch
        {
            ButtonBase => "Click",
            TextBox => "TextChanged",
            PasswordBox => "PasswordChanged",
            Selector => "SelectionChanged",
            _ => "MouseLeftButtonUp",
        };

        internal static void Attach(FrameworkElement element, string eventName, string method, string[] args, object target)
        {
            var info = element.GetType().GetEvent(eventName);
            if (info != null)
            {
                var handler = new Handler { Element = element, Method = method, Args = args, Target = target };
                info.AddEventHandler(element, Delegate.CreateDelegate(info.EventHandlerType, handler, typeof(Handler).GetMethod(nameof(Handler.Invoke))));
            }
        }

        private sealed class Handler
        {
            public FrameworkElement Element;
            public string Method;
            public string[] Args;
            public object Target;

            public async void Invoke(object sender, EventArgs e)
            {
                var target = Target;
                MethodInfo method = target?.GetType().GetMethod(Method);
                for (DependencyObject d = Element; method == null && d != null; d = (d is Visual ? VisualTreeHelper.GetParent(d) : null) ?? LogicalTreeHelper.GetParent(d))
                {
                    target = d.GetValue(TargetProperty);
                    method = target?.GetType().GetMethod(Method);
                }
                if (method == null)
                {
                    return;
                }
                var ps = method.GetParameters();
                var values = new object[ps.Length];
                for (int i = 0; i < ps.Length; i++)
                {
                    values[i] = Args != null && i < Args.Length ? Resolve(Args[i], ps[i].ParameterType, sender, e) : Guess(ps[i], sender, e);
                }
                if (method.Invoke(target, values) is Task task)
                {
                    await task;
                }
            }

            private object Resolve(string arg, Type type, object sender, EventArgs e)
            {
                switch (arg.ToLowerInvariant())
                {
                    case "$eventargs": return e;
                    case "$datacontext": return Element.DataContext;
                    case "$source": return sender;
                    case "$this": return Element;
                }
                var text = arg.Trim('\'', '"');
                var t = Nullable.GetUnderlyingType(type) ?? type;
                return t == typeof(string) || t == typeof(object) ? text : t.IsEnum ? Enum.Parse(t, text) : Convert.ChangeType(text, t, CultureInfo.InvariantCulture);
            }

            private object Guess(ParameterInfo p, object sender, EventArgs e)
            {
                var t = p.ParameterType;
                if (t.IsInstanceOfType(e)) return e;
                if (t.IsInstanceOfType(Element.DataContext)) return Element.DataContext;
                if (t.IsInstanceOfType(sender)) return sender;
                if (p.HasDefaultValue) return p.DefaultValue;
                return t.IsValueType ? Activator.CreateInstance(t) : null;
            }
        }
    }
}
