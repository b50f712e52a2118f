/*
 * Serves as the base panel for timer setting screens, where subclasses build their property fields
 * in InitializePanel and add them to propertylist. Touching a field raises a focus event that
 * records it as propertyInFocus and opens a modal numeric keypad seeded with its value. Confirming
 * with Ok writes the keypad text back into that field and raises TimerValueChangedEvent, while
 * Cancel leaves everything unchanged. The visibility, enable and font setters walk propertylist,
 * so only fields added to it follow them.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using SuperSverker.hmi.applications;
using SuperSverker.hmi;
using SuperSverker.hmi.tools;
using Languages;


namespace SuperSverker.hmi.applications
{
    /// <summary>
    /// Description of Settings.
    /// </summary>
    public class TimerSettings : Panel
    {
        // ==================================================================
        // Event kompabilitet.
        // ==================================================================
        public event EventHandler TimerValueChangedEvent;

        // ==================================================================
        // Protected.
        // ==================================================================
        protected int property_width = 120;
        /// <summary>
        /// Subclasses fill this list; any field left out of it is not shown, hidden, enabled or
        /// re-fonted by the panel-wide setters.
        /// </summary>
        protected List<BaseProperty> propertylist = new List<BaseProperty>();
        /// <summary>
        /// Subclasses must create this label, because the focus handler moves focus to it whenever
        /// a field is deselected.
        /// </summary>
        protected Label timeLabel;
        /// <summary>
        /// This field stays null until the first focus event, so PropertyValue and the keypad
        /// handlers fail if they are used before any field has been focused.
        /// </summary>
        protected BaseProperty propertyInFocus;

        // ==================================================================
        // Public.
        // ==================================================================

        /// <summary>
        /// Constructor.
        /// Size - Widht x height.
        /// </summary>
        public TimerSettings(Size size)
        {
            // The size is set before InitializePanel so that subclasses can place fields relative
            // to Size.Width.
            this.Size = size;

            // This virtual call runs the subclass override before the subclass constructor body,
            // although subclass field initializers have already run by then.
            InitializePanel();
        }

        // ==================================================================
        // Kompabilitet.
        // ==================================================================
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
        }

        // ==================================================================
        // Protected.
        // ==================================================================

        /// <summary>
        /// Initiering
        /// </summary>
        protected virtual void InitializePanel()
        {
            this.BackColor = HMISettings.LIGHT_BLUE;
        }

        /// <summary>
        /// Panelsynlighet
        /// </summary>
        /// <param name="visible"></param>
        public virtual void SetPanelVisable(bool visible)
        {
            foreach (BaseProperty prop in propertylist) {
                prop.Visible = visible;
            }
            this.Visible = visible;
        }

        /// <summary>
        /// Panelfunktion
        /// </summary>
        /// <param name="active"></param>
        public virtual void SetPanelActive(bool active)
        {
            foreach (BaseProperty prop in propertylist) {
                prop.Enabled = active;
            }
            this.Enabled = active;
        }

        /// <summary>
        /// Teckensnitt.
        /// </summary>
        /// <param name="f"></param>
        public virtual void SetFont(Font f)
        {
            if (propertylist.Count > 0) {
                foreach (BaseProperty prop in propertylist) {
                    prop.Font = f;
                }
            }
        }

        /// <summary>
        /// Tillgänglig property.
        /// </summary>
        public virtual List<BaseProperty> PropertyList
        {
            get
            {
                return propertylist;
            }
        }
        
       /// <summary>
       /// Värde att sätta.
       /// </summary>
        public virtual string PropertyValue
        {
        	// The value is read from and written to whichever field was focused last, not a fixed
        	// field.
        	set { propertyInFocus.PropertyValue = value; }
        	get { return propertyInFocus.PropertyValue; }
        }

        protected void EventListener_PropertyInFocus(object sender, FocusEventArgs e)
        {
            // The sender must be a BaseProperty, or the cast throws; the field is recorded even
            // when it is being deselected.
            BaseProperty property = (BaseProperty)sender;

            propertyInFocus = property;
            // On deselect the focus is parked on the label and no keypad opens.
            if (e.Selected == false) {
                timeLabel.Focus();
                return;
            }
            
            ShowNumericalKeypadView(property.PropertyValue);
        }
        
        private void ShowNumericalKeypadView( string text )
        {
            // The keypad title is the field text followed by the translated unit in parentheses,
            // and the field's PropType is passed along.
            GenericToolsForm<tools.Keypad.KeypadUi> dlg =
                new GenericToolsForm<tools.Keypad.KeypadUi>(new tools.Keypad.KeypadUi(propertyInFocus.PropertyText + "(" + Translate.T(propertyInFocus.PropertyUnit) +")",
                                                                          propertyInFocus.PropType, text));

            dlg.Child.KeypadConfirmHandler += this.EventListener_KeypadConfirm;
            // ShowDialog blocks until the keypad closes, and EventListener_KeypadConfirm runs
            // during this call.
            dlg.ShowDialog();
            // The focus back on the field, as Windows CE gives it when the keypad closes, deselects it.
            propertyInFocus.Focus();
        }
        
        /// <summary>
        /// Cancel returns at once and Ok writes the value, while any other function value changes
        /// nothing and raises no event.
        /// </summary>
        void EventListener_KeypadConfirm(object sender, NumericalKeypadEventArgs args)
        {
            if (args.Function == tools.Keypad.Enumerations.FunctionEnum.Cancel) return;
            
            if (args.Function == tools.Keypad.Enumerations.FunctionEnum.Ok) {
                if (args.KeypadValue != string.Empty) {
                    propertyInFocus.PropertyValue = args.KeypadValue;
                }
                else {
                    // An empty confirmation is stored as "0" rather than as empty text.
                    propertyInFocus.PropertyValue = "0";
                }

                // The event is raised on every Ok, even when the value is unchanged.
                if (TimerValueChangedEvent != null)
                    TimerValueChangedEvent(this, new EventArgs());
            }
        }
    }
}
