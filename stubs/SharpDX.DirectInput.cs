// Stand-in for SharpDX DirectInput (joystick and gamepad input). No input device is ever
// attached: every device list is empty, and opening a device fails.
using System;
using System.Collections.Generic;

namespace SharpDX.DirectInput
{
    public enum DeviceType
    {
        Joystick,
        Gamepad,
        ControlDevice
    }

    public enum DeviceEnumerationFlags
    {
        AttachedOnly
    }

    public class DeviceInstance
    {
        public Guid InstanceGuid { get; internal set; }

        public string InstanceName { get; internal set; }
    }

    public class DirectInput
    {
        /// <summary>
        /// All attached devices: none.
        /// </summary>
        public IList<DeviceInstance> GetDevices()
        {
            return new List<DeviceInstance>();
        }

        /// <summary>
        /// The attached devices of a type: none, whatever the type and flags.
        /// </summary>
        public IList<DeviceInstance> GetDevices(DeviceType deviceType, DeviceEnumerationFlags flags)
        {
            return new List<DeviceInstance>();
        }
    }

    public class JoystickState
    {
        public JoystickState()
        {
            Buttons = new bool[128];
        }

        public bool[] Buttons { get; private set; }
    }

    public class Joystick
    {
        /// <summary>
        /// No device is attached, so no instance GUID names one; opening always fails.
        /// </summary>
        public Joystick(DirectInput directInput, Guid deviceGuid)
        {
            if (directInput == null)
            {
                throw new ArgumentNullException("directInput");
            }
            throw new InvalidOperationException("No input device with instance " + deviceGuid + " is attached.");
        }

        public void Acquire()
        {
        }

        public JoystickState GetCurrentState()
        {
            return new JoystickState();
        }
    }
}
