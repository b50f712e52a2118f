/*
 * Extension helpers for null-tolerant disposal, string emptiness checks, running code on a
 * control's UI thread, and reaching the form that hosts a control. GetForm climbs the Parent chain
 * recursively, and both Close and DialogResultSet act on the form it finds, doing nothing when
 * there is none.
 */
using System;
using System.Windows.Forms;

namespace SuperSverker
{
    public static class CommonExtensionMethods
    {
        /// <summary>
        /// Extension calls compile to static calls, so this can be invoked on a null reference
        /// without throwing.
        /// </summary>
        public static void DisposeIfNotNull(this IDisposable item)
        {
            if (item != null)
            {
                item.Dispose();
            }

        }

        public static bool IsNullOrEmpty(this string input)
        {
            return string.IsNullOrEmpty(input);
        }

       public static void InvokeIfRequired(this Control control, Action<Control> action)
        {
           try
           {
               // A disposed control is skipped silently, so the action is never run and no error
               // is raised.
               if (!control.IsDisposed)
               {
                   if (control.InvokeRequired)
                   {
                       // Invoke blocks the calling thread until the action has finished on the
                       // control's UI thread.
                       control.Invoke(new Action(() => { action(control); }));
                   }
                   else
                   {
                       action(control);
                   }
               }
           }
           catch (Exception)
           {
               throw;
           }
        }
        
        private static Form GetForm(this Control control)
        {
            Form form = null;

            // Example: for a button inside a panel on a form, the button is not a Form, so the
            // panel is checked, then its parent form is returned; null comes back if the top of
            // the chain is not a Form.
            if(control as Form != null)
            {
                form = (Form)control;
            }
            else if(control.Parent != null)
            {
                form = GetForm(control.Parent);
            }

            return form;
        }

        public static void Close(this Control control)
        {
            Form form = control.GetForm();
            if(form != null)
            {
                form.Close();
            }
        }

        public static void DialogResultSet(this Control control, DialogResult dialogResult)
        {
            Form form = control.GetForm();
            if (form != null)
            {
                // In WinForms, setting a DialogResult other than None on a modally shown form also
                // closes it.
                form.DialogResult = dialogResult;
            }
        }
    }
}
