/*
 * Watches attached DirectInput joysticks and gamepads and raises StateChanged when a button goes
 * from released to pressed. One shared instance is reached through GetInstance. RefreshDevices
 * must run first: it lists the devices, acquires each one, stores its current state as a baseline
 * in lastStates and starts a 100 ms WinForms timer. Each tick polls every device, compares it with
 * its saved state and then replaces that state. Any exception while polling stops and disposes the
 * timer and shows an error box, which ends polling.
 */
namespace JoystickInput
{
    #region using

    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Forms;

    using ExamResources;

    using SharpDX.DirectInput;

    using MivaToMain;

    using w;

    #endregion using

    internal class JoystickMonitor
    {
        #region Public Events
        public event JoystickNotify StateChanged;

        #endregion Public Events
        #region Static Fields
        /// <summary>
        /// Created when the type is first used, so GetInstance returns this same object on every
        /// call.
        /// </summary>
        private static readonly JoystickMonitor instance = new JoystickMonitor();

        #endregion Static Fields
        #region Instance Fields
        private Timer pollTimer = new Timer();

        /// <summary>
        /// joysticks and lastStates are parallel arrays of equal length, where entry i of one
        /// belongs to entry i of the other.
        /// </summary>
        private Joystick[] joysticks;

        private JoystickState[] lastStates;

        #endregion Instance Fields
        #region Public Methods and Operators
        public static JoystickMonitor GetInstance()
        {
            return instance;
        }

        internal void RefreshDevices()
        {
            if (!ResourceStrings.bfu(232))
            {
                return;
            }

            var directInput = new DirectInput();
            directInput.GetDevices();
            IList<DeviceInstance> gamepads = directInput.GetDevices(DeviceType.Gamepad, DeviceEnumerationFlags.AttachedOnly);
            IList<DeviceInstance> sticks = directInput.GetDevices(DeviceType.Joystick, DeviceEnumerationFlags.AttachedOnly);

            var found = false;
            // Walks sticks from the end so a removal never shifts entries not yet visited. The
            // first match met is kept and later matches are removed, so at most one stick with
            // that InstanceName survives; for example, matches at indices 1 and 3 keep 3 and
            // remove 1.
            for (var i = sticks.Count; i > 0; i--)
            {
                if (!sticks[i - 1].InstanceName.Equals(ResourceStrings.bfv(25280)))
                {
                    continue;
                }

                if (!found)
                {
                    found = true;
                }
                else
                {
                    sticks.Remove(sticks[i - 1]);
                }
            }

            directInput.GetDevices(DeviceType.ControlDevice, DeviceEnumerationFlags.AttachedOnly);

            // Sticks take the low indices and gamepads follow; 2 sticks and 1 gamepad give 0 and 1
            // for the sticks and 2 for the gamepad.
            joysticks = new Joystick[gamepads.Count + sticks.Count];
            lastStates = new JoystickState[joysticks.Count()];

            var index = 0;
            foreach (var device in sticks)
            {
                joysticks[index] = new Joystick(directInput, device.InstanceGuid);
                joysticks[index].Acquire();
                lastStates[index] = joysticks[index].GetCurrentState();
                index++;
            }

            foreach (var device in gamepads)
            {
                joysticks[index] = new Joystick(directInput, device.InstanceGuid);
                joysticks[index].Acquire();
                lastStates[index] = joysticks[index].GetCurrentState();
                index++;
            }

            // With no devices the timer is never started, so StateChanged is never raised.
            if (joysticks.Count() <= 0)
            {
                return;
            }

            pollTimer.Interval = 100;
            pollTimer.Tick += OnPollTimerTick;
            pollTimer.Start();
        }
        #endregion Public Methods and Operators

        #region Methods
        private void OnPollTimerTick(object sender, EventArgs e)
        {
            // While this check holds, lastStates is left as it was, so a button pressed meanwhile
            // and still held is reported on the next active tick.
            if (ResourceStrings.bfu(236))
            {
                return;
            }

            try
            {
                var index = 0;
                while (index < joysticks.Count())
                {
                    var state = joysticks[index].GetCurrentState();
                    for (var button = 0; button < state.Buttons.Count(); button++)
                    {
                        if (state.Buttons[button] == lastStates[index].Buttons[button])
                        {
                            continue;
                        }

                        // Only a change to pressed fires; releases and held buttons are ignored,
                        // and several buttons pressed in one tick fire the event once each.
                        if (!state.Buttons[button])
                        {
                            continue;
                        }

                        var handler = StateChanged;
                        if (handler != null)
                        {
                            handler.Invoke();
                        }
                    }

                    // Storing the state after the comparison makes the next tick compare against
                    // this poll.
                    lastStates[index] = state;
                    index++;
                }
            }
            catch (Exception ex)
            {
                // Stopping the timer before the modal box opens keeps further ticks from firing
                // while it is shown.
                pollTimer.Stop();
                pollTimer.Dispose();
                BelreTo.Forms.TwMessageBox.Show(
                    ExamStrings.UiText42 + ex.Message,
                    Application.ProductName,
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Hand);
            }
        }
        #endregion Methods
    }
}
