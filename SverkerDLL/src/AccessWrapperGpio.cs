using System;
using Halloween;
using System.Threading;


namespace SverkerDLL
{
	internal class EventArgsGpio
	{
		public bool OnOff;
		public uint gpioId;
		public EventArgsGpio()
		{
		}
		public EventArgsGpio(bool onOff, uint Id)
		{
			OnOff = onOff;
			gpioId = Id;
		}
	}

	/// <summary>
	/// Keeps the steady on/off state and the blink state of one generator lamp and drives its pin
	/// through the GPIO wrapper.
	/// </summary>
	class LED_GPIO
	{
		private bool blinkOnOff;
		private bool blinkStateOnOff;
		private bool ledOnOff;
		private Timer blinkTimer;
		private String deviceName;
		private uint ledId;
		private AccessWrapperGpio gpioWrapper;
		
		/// <summary>
		/// An unrecognised device name leaves ledId at 0, so events are then matched against pin 0.
		/// </summary>
		public LED_GPIO(String DeviceID, ref EventHandlerGPIO blinkHandler, ref EventHandlerGPIO ledOnOffHandler, AccessWrapperGpio gpioAccessWr)
		{
			gpioWrapper = gpioAccessWr;
			deviceName = DeviceID;
			blinkOnOff = false;
			blinkStateOnOff = false;
			ledOnOff = false;
			blinkTimer = null;

			//Setup LED GPIO id based on device name.
			if (DeviceID.Equals("U1"))
				ledId = GPIOPinMap.LED_U1;
			else if (DeviceID.Equals("U2"))
				ledId = GPIOPinMap.LED_U2;
			else if (DeviceID.Equals("U3"))
				ledId = GPIOPinMap.LED_U3;
			else if (DeviceID.Equals("U4"))
				ledId = GPIOPinMap.LED_DC;
			else if (DeviceID.Equals("I1"))
				ledId = GPIOPinMap.LED_I1;
			else if (DeviceID.Equals("I2"))
				ledId = GPIOPinMap.LED_I2;
			else if (DeviceID.Equals("I3"))
				ledId = GPIOPinMap.LED_I3;

			//Register callback functions to events.
			blinkHandler += new EventHandlerGPIO(SetBlinkOnOff);
			// Every instance listens to the shared events and filters by ledId, so one raised
			// event reaches all seven lamps.
			ledOnOffHandler += new EventHandlerGPIO(SetLedOnOff);
		}

		public LED_GPIO()
		{
			blinkOnOff = false;
			blinkStateOnOff = false;
			ledOnOff = false;
		}

		//Callback function for led on, off event.
		public void SetLedOnOff(Object sender, EventArgsGpio args)
		{
			if(args.gpioId.Equals(ledId))  //If correct gpio id, save on, off state and set output.
			{
				ledOnOff = args.OnOff;
				// While blinking, the steady state is only stored; it is written to the pin when
				// blinking stops.
				if(!blinkOnOff)   //If not blinking
				{
					if (ledOnOff)
					{
						gpioWrapper.SetLedON(ledId);
					}
					else
					{
						gpioWrapper.SetLedOFF(ledId);
					}
				}
			}
		}

		//Callback function for led Blink on, off event.
		private void SetBlinkOnOff(Object sender, EventArgsGpio args)
		{
			if(args.gpioId.Equals(ledId)) //If correct gpio id, save on, off state and set output.
			{
				blinkOnOff = args.OnOff;

				if (blinkOnOff)
				{
					// A second blink-on request does not restart a running timer.
					if (blinkTimer == null)
					{
						// Fires at once and then every 100 ms, so one full on/off cycle takes 200
						// ms.
						blinkTimer = new Timer(blinkTimerCallback, null, 0, 100);	//Create timer for blink output.
					}
				}
				else
				{
					if (blinkTimer != null)
					{
						blinkTimer.Dispose();
						blinkTimer = null;

						// Restores the last steady state so the lamp does not stay in whatever
						// phase the blink left it.
						if (ledOnOff)
						{
							gpioWrapper.SetLedON(ledId);
						}
						else
						{
							gpioWrapper.SetLedOFF(ledId);
						}

					}
				}
			}
		}

		//Blink timer callback function.
		private void blinkTimerCallback(Object input)
		{
			// Runs on a thread-pool thread, so it can overlap calls made from other threads.
			if (blinkStateOnOff)
			{
				gpioWrapper.SetLedON(ledId);
			}
			else
			{
				gpioWrapper.SetLedOFF(ledId);
			}
			blinkStateOnOff = !blinkStateOnOff;
		}
	}

	/// <summary>
	/// Process-wide singleton owning the GPIO handle, the seven generator lamps and the fan
	/// controller.
	/// </summary>
	public class AccessWrapperGpio
	{

		bool binary_output_led_state;
		public static AccessWrapperGpio instance = null;

		//Events for led handling.
		private event EventHandlerGPIO BlinkHandler = null;
		private event EventHandlerGPIO LedHandler = null;

		private IntPtr gpioHdl = IntPtr.Zero;


		private static object GPIOLock = new object();

		private LED_GPIO gpio_I1, gpio_I2, gpio_I3, gpio_U1, gpio_U2, gpio_U3, gpio_U4;

		/// <summary>
		/// The GPIO is opened before the lamps are built so the lamps always have an opened device
		/// to drive.
		/// </summary>
		private AccessWrapperGpio()
		{
			SShw.Open_GPIO(100000);     //Open gpio.

			//Create one LED_GPIO instance for each board/device.
			BlinkHandler = null;
			LedHandler = null;
			gpio_I1 = new LED_GPIO("I1", ref BlinkHandler, ref LedHandler, this);
			gpio_I2 = new LED_GPIO("I2", ref BlinkHandler, ref LedHandler, this); 
			gpio_I3 = new LED_GPIO("I3", ref BlinkHandler, ref LedHandler, this);
			gpio_U1 = new LED_GPIO("U1", ref BlinkHandler, ref LedHandler, this);
			gpio_U2 = new LED_GPIO("U2", ref BlinkHandler, ref LedHandler, this);
			gpio_U3 = new LED_GPIO("U3", ref BlinkHandler, ref LedHandler, this);
			gpio_U4 = new LED_GPIO("U4", ref BlinkHandler, ref LedHandler, this);
		}

		//GPIO wrapper instance
		public static AccessWrapperGpio Instance
		{
			get
			{
				// The lock keeps two threads from each opening the GPIO and starting the fan
				// controller.
				lock (GPIOLock)   //Thread safe singleton
				{
					if (instance == null)
					{
						instance = new AccessWrapperGpio();   //Create new instance if not existing.		 
						// Runs once, only when the instance is first created.
						instance.InitiateFanController(); //Initiate fan controller.
					}
					return instance;   //Return instance.
				}
			}
		}

		//Set led blink state on, off based on board name.
		public void SetBlinkOnOff(String boardName, bool ledBlinkOnOff)
		{
			uint Id = 0;

			if (boardName.Equals("I1"))
				Id = GPIOPinMap.LED_I1;
			else if (boardName.Equals("I2"))
				Id = GPIOPinMap.LED_I2;
			else if (boardName.Equals("I3"))
				Id = GPIOPinMap.LED_I3;
			else if (boardName.Equals("U1"))
				Id = GPIOPinMap.LED_U1;
			else if (boardName.Equals("U2"))
				Id = GPIOPinMap.LED_U2;
			else if (boardName.Equals("U3"))
				Id = GPIOPinMap.LED_U3;
			else if (boardName.Equals("U4"))
				Id = GPIOPinMap.LED_DC;
			else
				return;

			//Activate Blink handler callback function, if initiated
			if (BlinkHandler != null)
				BlinkHandler(this, new EventArgsGpio(ledBlinkOnOff, Id));
		}

		//Set led blink state on, off based on device number.
		public void SetBlinkOnOff(int device, bool ledBlinkOnOff)
		{
			// Device numbers 1 to 7 map to I1, I2, I3, U1, U2, U3, U4; any other number is
			// ignored.
			uint Id = 0;

			if (device == 1)  //I1
				Id = GPIOPinMap.LED_I1;
			else if (device == 2)   //I2
				Id = GPIOPinMap.LED_I2;
			else if (device == 3)    //I3
				Id = GPIOPinMap.LED_I3;
			else if (device == 4) //U1
				Id = GPIOPinMap.LED_U1;
			else if (device == 5)  //U2
				Id = GPIOPinMap.LED_U2;
			else if (device == 6)  //U3
				Id = GPIOPinMap.LED_U3;
			else if (device == 7)  //U4
				Id = GPIOPinMap.LED_DC;
			else
				return;

			//Activate Blink handler callback function, if initiated
			if (BlinkHandler != null)
				BlinkHandler(this, new EventArgsGpio(ledBlinkOnOff, Id));
		}

		//Initiate fan controller.
		private bool InitiateFanController()
		{
				SShw.StartFanCtrl();
				return true;
		}

		public void CloseFanController()
		{
		}

		//Set fan speed.
		public bool SetFANSpeed(int percent_speed)
		{
			SShw.SetFanSpeed(0, percent_speed);
			SShw.SetFanSpeed(1, percent_speed);
			// Fan 2 is only switched on or off: any nonzero percentage gives it 1.
			SShw.SetFanSpeed(2, (percent_speed == 0) ? 0 : 1);
			return true;
		}

		//Get current fan speed.
		public uint GetFANSpeed()
		{
			return SShw.GetFanSpeed(0);
		}

		//Get fan fault.
		public int GetFANFault(uint time_out_ms)
		{
                return SShw.GetFanFault(time_out_ms);
		}

		//Open gpio moduls (Nothing done here)
		public bool GpioOpen()
		{
			return true;
		}

		#region Led functions

		//Set led off.
		public void SetLedOFF(uint gpioID)
		{
			bool onoff = true;

			// Pins up to LED_TIMER_START take the opposite level, so "off" writes false to them and
			// true to the others.
			if ((gpioID <= GPIOPinMap.LED_TIMER_START))
			{
				onoff = false;
			}
			SShw.LED_set(gpioID, onoff);
		}

		//Set led on.
		public void SetLedON(uint gpioID)
		{
			bool onoff = false;

			if (gpioID <= GPIOPinMap.LED_TIMER_START)
			{
				onoff = true;
			}

			SShw.LED_set(gpioID, onoff);
		}

		//Set on, off led for generators (LedHandler callback function is called).
		private bool SetLedGenerator(uint gpioID, bool ledOnOff)
		{
			// Generator lamp pins from LED_DC to LED_I1 go through the lamp objects, so an active
			// blink is respected.
			if (gpioID >= GPIOPinMap.LED_DC && gpioID <= GPIOPinMap.LED_I1)
			{
				if (LedHandler != null)	//If callback function method initiated
				{
					LedHandler(this, new EventArgsGpio(ledOnOff, gpioID));  //Set Led via callback function.
					return true;
				}
			}
			return false;
		}

		//Set output, led on.
		public void SetOutput(uint gpioID)
		{
			// Set writes the inverse level of SetLedON, and generator lamps get a false (off)
			// request.
			bool onoff = true;

			//Only execure if SetLedGenerator(), is unable to set led based on gpio ID.
			if (SetLedGenerator(gpioID, false)) 
			{
				return;
			}

			if (gpioID <= GPIOPinMap.LED_TIMER_START)
			{
				onoff = false;
			}

			SShw.LED_set(gpioID, onoff);
		}

		//Clear output, led off.
		public void ClrOutput(uint gpioID)
		{
			// Clear is the inverse of SetOutput: generator lamps get a true (on) request here.
			bool onoff = false;

			//Only execure if SetLedGenerator(), is unable to set led based on gpio ID.
			if (SetLedGenerator(gpioID, true))  
			{
				return;
			}

			if (gpioID <= GPIOPinMap.LED_TIMER_START)
			{
				onoff = true;
			}

			SShw.LED_set(gpioID, onoff);
		}

		//Get current led pin value, on or off.
		public uint GetPinValue(uint gpioID)
		{
			uint pin_value = SShw.PIN_read(gpioID);

			if (gpioID <= GPIOPinMap.LED_TIMER_START)
			{
				// Inverts active-low pins so the result reads 1 for lit on every pin.
				pin_value ^= 1;
			}
			return (pin_value);
		}

		//Set binary output led state. Turn on if previous state was off and vice versa.
		public void BinaryLEDOutputState(bool on_off)
		{
			// Skips the pin writes when the state is unchanged; the field starts false, so a first
			// call with false writes nothing.
			if (binary_output_led_state == on_off)
			{
				return;
			}
			binary_output_led_state = on_off;

			if (!on_off)
			{
				SetOutput(GPIOPinMap.LED_BO_R);
				ClrOutput(GPIOPinMap.LED_BO_L);
			}
			else
			{
				SetOutput(GPIOPinMap.LED_BO_L);
				ClrOutput(GPIOPinMap.LED_BO_R);
			}
		}

		//Set binary output led state without checking previous state.
		public void ForceBinaryLEDOutputState(bool on_off)
		{
			binary_output_led_state = on_off;

			if (!on_off)
			{
				SetOutput(GPIOPinMap.LED_BO_R);
				ClrOutput(GPIOPinMap.LED_BO_L);
			}
			else
			{
				SetOutput(GPIOPinMap.LED_BO_L);
				ClrOutput(GPIOPinMap.LED_BO_R);
			}
		}

		public void SetMode(uint gpioID, uint mode)
		{
		}

		public uint GetMode(uint gpioID)
		{
			return 0;
		}

		#endregion
	}
}
