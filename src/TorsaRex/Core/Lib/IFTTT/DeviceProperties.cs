/*
 * Builds a lookup of readable device variables once, in the static constructor. It scans every
 * interface in the executing assembly that shares the namespace of `Switch`, and collects the
 * methods marked with `DeviceVariableAttribute`. `GetProperties` and `GetProperty` query that
 * lookup and return null for unknown names. Each `DeviceProperty` reads its value either from the
 * device's value log or by calling the interface method, then formats it through a platform string
 * key.
 */
using TorsaRex.Core.Lib.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;

namespace TorsaRex.Core.Lib.IFTTT
{
  public static class DeviceProperties
  {
    /// <summary>
    /// Outer key is the interface's short `Name`, not its full name; inner key is
    /// `DeviceProperty.Name`. An interface with no attributed methods gets no entry at all.
    /// </summary>
    static readonly Dictionary<string, Dictionary<string, DeviceProperty>> map;

    static DeviceProperties()
    {
      map = new Dictionary<string, Dictionary<string, DeviceProperty>>();
      var ns = typeof(Switch).Namespace;
      foreach (var iface in Assembly.GetExecutingAssembly().GetTypes().Where(t => t.IsInterface && t.Namespace == ns))
      {
        Dictionary<string, DeviceProperty> properties = null;
        foreach (var m in iface.GetMethods())
        {
          var attrs = m.GetCustomAttributes(typeof(DeviceVariableAttribute), false);
          // Only the first matching attribute on a method is used.
          if (attrs != null && attrs.Length > 0) {
            if (properties == null)
              properties = new Dictionary<string, DeviceProperty>();
            var dp = new DeviceProperty(m, (DeviceVariableAttribute)attrs[0]);
            // A later method with the same variable name replaces the earlier one.
            properties[dp.Name] = dp;
          }
        }
        if (properties != null)
          map[iface.Name] = properties;
      }
    }

    public static List<DeviceProperty> GetProperties(string iface)
    {
      Dictionary<string, DeviceProperty> properties;
      if (map.TryGetValue(iface, out properties))
        return properties.Values.ToList();

      return null;
    }

    public static DeviceProperty GetProperty(string iface, string property)
    {
      DeviceProperty deviceProperty;
      Dictionary<string, DeviceProperty> properties;
      if (map.TryGetValue(iface, out properties) && properties.TryGetValue(property, out deviceProperty))
        return deviceProperty;

      return null;
    }

  }

  public class DeviceProperty
  {
    MethodInfo method;
    public string Name { get { return name.Name; } }
    public DeviceVariableName name;
    public ValueLogType ValueType { get; private set; }
    public Type VariableType { get; private set; }

    internal DeviceProperty(MethodInfo method, DeviceVariableAttribute attr)
    {
      this.method = method;
      this.name = attr.Name;
      this.ValueType = attr.ValueType;
      this.VariableType = method.ReturnType;
    }

    public object GetValue(Device device)
    {
      // The check is for the exact type, so any subclass takes the reflection path below. A plain
      // `Device` is read from its logged value for `ValueType`, with 0 as the default.
      if (device.GetType() == typeof(Device))
      {
        double val = device.GetValue(ValueType, 0d);
        // Enum members come from the value truncated to int, so 2.0 becomes the member whose value
        // is 2. `DateTime` values are kept as OLE Automation date doubles and are converted here.
        object value = VariableType.IsEnum ? Enum.ToObject(VariableType, (int)val) : val;

        return VariableType == typeof(DateTime)
          ? DateTime.FromOADate((double)value)
          : Convert.ChangeType(value, VariableType, System.Globalization.CultureInfo.InvariantCulture);
      }

      // Calls the attributed interface method with no arguments on the device itself.
      return method.Invoke(device, null);
    }

    public string FormatValue(IPlatform platform, Device device)
    {
      object val = GetValue(device);
      // Converts to local time before choosing the format key and formatting.
      if (val is DateTime)
        val = ((DateTime)val).ToLocalTime();

      // The resource key is this fixed prefix followed by a suffix chosen by `name` from the
      // value.
      string key = "device_variable_format_" + name.GetValueFormatKey(val);

      return String.Format(platform.GetString(key), val);
    }

  }

}
