/*
 * Shows one generator's settings as a row of property controls beside a selector button, and keeps
 * their mode and active state in step with the panel. The constructor loads the generator's setup
 * by name ID, copies its mode, and clears ACTIVE when the setup is disabled or inactive. ACTIVE
 * and MODE push their values to every control in propertylist, so controls added later only pick
 * up a state when one of these is set again. Focus always returns to selector_button after
 * painting, resizing or a property focus change, so that button must be assigned before any of
 * these runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using SuperSverker.hmi.controls.buttons;
using SuperSverker.hmi.controls.buttons.DisableSelection;
using SverkerDLL;

namespace SuperSverker.hmi.applications
{
	public class GeneratorCTM : Panel
	{
		#region Fields

		protected const int NUM_OF_PROPERTIES = 3;
		protected const int LEFT_LOCATION_OFFSET = 4;
		protected const int RIGHT_LOCATION_OFFSET = 4;
		protected const int BUTTON_WIDTH = 60;

		public Object owner;
		public String applicationName;
		public UInt32 worksheetNo;
		public GeneratorBase generator;
		public event FocusChangeHandler PropertyInFocusEvent;
		public event FocusChangeHandler GeneratorSelectedEvent;
		public event GeneratorUpdateEventHandler GeneratorUpdateEvent;

		protected string m_type;
		protected string m_nameID;
		protected bool m_active;
		protected int location_offset;
		protected int PROP_WIDTH;
		protected GeneratorModeEnum m_mode = GeneratorModeEnum.UI_MODE;
		protected bool m_canBeSlave = true;
		protected List<BaseProperty> propertylist = new List<BaseProperty>();
		protected List<String> harmonicsValueList = new List<String>();
		protected DisableConfirmationButton selector_button;
		public GENERATOR_SETUP generatorSetup;

		#endregion

		#region Constructors

		public GeneratorCTM(object owner, string nameid, Size panel_size, String applicationName, GeneratorBase generator)
		{
			this.owner = owner;
			this.applicationName = applicationName;
			this.generator = generator;
			this.m_nameID = nameid;
			this.ACTIVE = true;
			// Integer width of each of the three property slots after removing both edge offsets
			// and the button. For example, a width of 400 gives (400 - 4 - 60 - 4) / 3 = 110.
			this.PROP_WIDTH = (panel_size.Width - LEFT_LOCATION_OFFSET - BUTTON_WIDTH - RIGHT_LOCATION_OFFSET) / NUM_OF_PROPERTIES;
			this.generatorSetup = new GENERATOR_SETUP();
			this.generatorSetup.Reg2val(this.m_nameID);
			this.MODE = generatorSetup.mode;
			// Any nonzero isEnabled counts as enabled, and both checks must pass for the panel to
			// stay active.
			if (!Convert.ToBoolean(generatorSetup.isEnabled) || !generatorSetup.isActive)
			{
				this.ACTIVE = false;
			}

			BackColor = HMISettings.LIGHT_BLUE;
		}

		#endregion

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			this.selector_button.Focus();
		}

		/// <summary>
		/// Re-reads the setup on every focus change, so a generator disabled meanwhile stops
		/// forwarding. On deselection the selector takes focus before subscribers are told; on
		/// selection subscribers are told first and focus is then pulled back to the selector.
		/// </summary>
		protected void EventHandler_PropertyInFocus(object sender, FocusEventArgs args)
		{
			BaseProperty property = (BaseProperty)sender;
			this.generatorSetup.Reg2val(this.m_nameID);
			if (Convert.ToBoolean(generatorSetup.isEnabled))
			{
				if (!(args.Selected))
				{
					selector_button.Focus();
					if (this.PropertyInFocusEvent != null)
						this.PropertyInFocusEvent(sender, args);
				}
				else
				{
					if (this.PropertyInFocusEvent != null)
						this.PropertyInFocusEvent(sender, args);
					this.selector_button.Focus();
				}
			}
		}

		public string TYPE
		{
			get { return m_type; }
			set { m_type = value; }
		}
		public string NAME_ID
		{
			get { return m_nameID; }
			set { m_nameID = value; }
		}
		public bool ACTIVE
		{
			get { return m_active; }
			set
			{
				m_active = value;
				// An inactive panel is forced back to UI_MODE on each property before the
				// properties themselves are deactivated.
				if (!m_active)
				{
					m_mode = GeneratorModeEnum.UI_MODE;
					foreach (BaseProperty property in propertylist)
						property.Mode = m_mode;
				}
				foreach (BaseProperty property in propertylist)
					property.Active = m_active;
			}
		}
		public GeneratorModeEnum MODE
		{
			get { return m_mode; }
			set
			{
				m_mode = value;
				foreach (BaseProperty property in propertylist)
					property.Mode = m_mode;
			}
		}
		public List<String> HarmonicsStringList
		{
			get { return harmonicsValueList; }
			set
			{
				// Keeps only entries 4, 5 and 6 of the incoming list. A list of four or fewer
				// entries leaves this empty, and a longer list must hold at least seven entries or
				// ElementAt throws.
				if (harmonicsValueList.Count() > 0)
					harmonicsValueList.Clear();
				if (value.Count() > 4)
				{
					harmonicsValueList.Add(value.ElementAt<String>(4));
					harmonicsValueList.Add(value.ElementAt<String>(5));
					harmonicsValueList.Add(value.ElementAt<String>(6));
				}
			}
		}
		public List<String> PropertyStringList
		{
			get
			{
				List<String> stringList = new List<String>();
				foreach (BaseProperty property in propertylist)
				{
					stringList.Add(property.PropertyValue);
				}
				return stringList;
			}
			set
			{
				// Values are assigned in list order, so value needs at least as many entries as
				// propertylist; any extra entries are ignored.
				int i = 0;
				foreach (BaseProperty property in propertylist)
				{
					property.PropertyValue = value.ElementAt<String>(i++);
				}
			}
		}
		public List<BaseProperty> PropertyList
		{
			get { return propertylist; }
		}
		public int LocationOffset
		{
			get { return location_offset; }
			set { location_offset = value; }
		}
		public void ClearPropertyList()
		{
			foreach (BaseProperty property in propertylist)
				property.PropertyValue = "0";
		}

		public void SetPropertyActive(bool active)
		{
			foreach (BaseProperty property in propertylist)
				property.Active = active;
		}

		public void OnParentResize(int width)
		{
			// Controls are walked in collection order: every button is pinned at (4, 4), and
			// properties are laid left to right starting at location_offset. For example, a width
			// of 400 and an offset of 64 gives each property (400 - 64 - 4) / 3 = 110.
			int loc_x = location_offset;

			foreach (Control control in Controls)
			{
				if (control is Button)
				{
					control.Location = new Point(LEFT_LOCATION_OFFSET, LEFT_LOCATION_OFFSET);
				}
				else if (control is BaseProperty)
				{
					BaseProperty prop = (BaseProperty)control;
					prop.PropertyResize((width - location_offset - RIGHT_LOCATION_OFFSET) / NUM_OF_PROPERTIES);
					prop.Location = new Point(loc_x, LEFT_LOCATION_OFFSET);
					loc_x += prop.PropertyWidth;
				}
			}

			this.selector_button.Focus();
		}

		public void OnOutputGenerationActive()
		{
			foreach (BaseProperty property in propertylist)
			{
				// Sets both colours, so the property keeps the output-active background when it
				// restores its active colour.
				property.CurrentActiveColor = HMISettings.Output_Active_Background;
				property.BackColor = HMISettings.Output_Active_Background;
			}
		}
	}
}
