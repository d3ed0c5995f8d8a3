/*
 * Makes a PasswordBox's Password bindable through an attached Text property: setting Text copies
 * it into Password, and the first change also subscribes to PasswordChanged so typing flows back
 * into Text.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;

namespace AlviRel.Controls.Extensions {
    class PasswordBoxExtension {
        public static readonly DependencyProperty TextProperty =
            DependencyProperty.RegisterAttached("Text",
                typeof(string),
                typeof(PasswordBoxExtension), 
                new FrameworkPropertyMetadata("{9D3751F7-0B16-4F03-9AD3-8629DEB13BDA}", 
                    FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                    OnText));

        /// <summary>
        /// Weak keys mark boxes that are already subscribed, so the handler is added once without
        /// keeping boxes alive.
        /// </summary>
        private static ConditionalWeakTable<DependencyObject, object> BoxesWithHandler = new ConditionalWeakTable<DependencyObject, object>();

        public static string GetText(DependencyObject obj) {
            return (string)obj.GetValue(TextProperty);
        }

        public static void SetText(DependencyObject obj, string value) {
            obj.SetValue(TextProperty, value);
        }

        private static void OnText(DependencyObject d, DependencyPropertyChangedEventArgs e) {
            if (!(d is PasswordBox passwordBox))
                return;

            if (!BoxesWithHandler.TryGetValue(d, out _)) {
                BoxesWithHandler.Add(d, null);
                passwordBox.PasswordChanged += (s, e2) => {
                    SetText(d, passwordBox.Password);
                };
            }

            var newValue = (string)e.NewValue;
            // Skips writes that would only echo the box's own change back into it.
            if (newValue != passwordBox.Password) {
                passwordBox.Password = newValue;
            }
        }
    }
}
