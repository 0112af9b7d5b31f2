/*
 * Models a central unit as a device that owns a list of devices and a separate list of lost
 * devices, while concrete units supply IP validation and device discovery. Serialization writes
 * the base device attributes, strips device-only attributes and all child nodes, and adds the IP.
 * It then emits each device and, when there are any, a Lost element holding the lost devices.
 * LoadDeviceIDs copies stored IDs back onto the current devices by matching ID plus serial number
 * first, then serial number alone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace TorsaRex.Core.Lib.Model
{
    /// <summary>
    /// Result of a discovery pass: whether the device set changed, and the list of devices reported
    /// as new.
    /// </summary>
    public struct FindNewDevicesResult
    {
        public readonly bool DevicesChanged;
        public readonly List<Device> NewDevices;

        public FindNewDevicesResult(bool devicesChanged, List<Device> newDevices)
        {
            DevicesChanged = devicesChanged;
            NewDevices = newDevices;
        }
    }

    public abstract class CCU : Device
    {

        public CCU()
        {
            Devices = new List<Device>();
            LostDevices = new List<Device>();
            this.Type = DeviceType.Invisible;
        }

        #region members

        public string IP { get; set; }
        public List<Device> Devices { get; private set; }
        public List<Device> LostDevices { get; private set; }

        #endregion


        #region interface

        /// <summary>
        /// Operation-mode changes stop here and never reach the base handler; every other value
        /// type passes through unchanged.
        /// </summary>
        public override void OnValueChanged(ValueLogType type, double value, ChangeOrigin origin)
        {
            if (type == ValueLogType.OperationMode)
            {
                return;
            }

            base.OnValueChanged(type, value, origin);
        }

        public virtual void OnInit()
        {
        }

        public override bool Update()
        {
            this.Log(LogLevel.Info, "Updating " + Name);

            return base.Update();
        }

        public abstract bool IsValidCcuIp();

        public abstract FindNewDevicesResult FindNewDevices(bool removeMissing, bool silent);

        public virtual void SetSearchModeForDuration(TimeSpan duration)
        {
        }

        #endregion

        #region serialization

        public override void Serialize(XmlElement xmlCcu, XmlElement xmlRootZone)
        {
            // The base serializer runs first so the attributes it writes can then be pruned; IP is
            // set after the removals.
            base.Serialize(xmlCcu, xmlRootZone);

            xmlCcu.RemoveAttribute("ID");
            xmlCcu.RemoveAttribute("Icon");
            xmlCcu.RemoveAttribute("Interface");
            xmlCcu.RemoveAttribute("Type");
            xmlCcu.RemoveAttribute("Visibility");
            xmlCcu.RemoveAttribute("ManualChangeTimeout");
            xmlCcu.SetAttribute("IP", IP);

            // remove all xml subnodes
            while (xmlCcu.FirstChild != null)
                xmlCcu.RemoveChild(xmlCcu.FirstChild);

            // serialize all devices
            foreach (var dev in Devices.ToArray())
            {
                // Iterating a ToArray snapshot means changes made to Devices while serializing do
                // not invalidate the loop.
                var xmlDevice = (XmlElement)xmlCcu.AppendChild(xmlCcu.OwnerDocument.CreateElement("Device"));
                dev.Serialize(xmlDevice, xmlRootZone);
            }

            // serialize all lost devices
            if (LostDevices.Count > 0)
            {
                // This zone element is created but never appended, so whatever lost devices write
                // into it stays out of the saved document.
                var xmlTempZone = xmlCcu.OwnerDocument.CreateElement("Zone");
                var xmlDevices = (XmlElement)xmlCcu.AppendChild(xmlCcu.OwnerDocument.CreateElement("Lost"));
                foreach (var dev in LostDevices.ToArray())
                {
                    var xmlDevice = (XmlElement)xmlDevices.AppendChild(xmlCcu.OwnerDocument.CreateElement("Device"));
                    dev.Serialize(xmlDevice, xmlTempZone);
                }
            }
        }

        public void LoadDeviceIDs(XmlElement xmlCCU)
        {
            foreach (var device in this.Devices.ToArray())
            {
                XmlElement xmlDevice = null;
                // A device whose ID is 0 skips the stricter ID-plus-serial lookup and goes
                // straight to the serial-only match.
                if (device.ID != 0)
                    xmlDevice = xmlCCU.SelectSingleNode("Device[@ID='" + Utils.ToInvariantString(device.ID) + "' and @SerialNumber='" + device.SerialNumber + "']") as XmlElement;

                // Fallback by serial alone: a device with ID 5 and serial A1 against a stored
                // Device with ID 7 and serial A1 fails the first query, matches here and ends with
                // ID 7.
                if (xmlDevice == null && !string.IsNullOrEmpty(device.SerialNumber))
                    xmlDevice = xmlCCU.SelectSingleNode("Device[@SerialNumber='" + device.SerialNumber + "']") as XmlElement;

                if (xmlDevice != null)
                {
                    long ID;
                    var deviceId = xmlDevice.GetAttribute("ID");
                    // An empty or non-numeric ID attribute leaves the device ID as it was.
                    if (!string.IsNullOrEmpty(deviceId))
                        if (long.TryParse(deviceId, out ID))
                        {
                            // The warning fires only when a nonzero ID is replaced by a different
                            // one; assigning to an ID of 0 is silent.
                            if (device.ID != 0 && device.ID != ID)
                                this.Log(LogLevel.Warning, "CONFIG: Assigning different ID to device " + device.Name + ". New: " + ID + ", old: " + device.ID);

                            device.ID = ID;
                        }
                }
            }
        }

        #endregion
    }
}
