/*
 * Extension helpers for the Android app: they reach the shared App and its DeviceSync from any
 * Context or View, work out the screen's current orientation from its rotation and pixel size, and
 * map each device to one of eight widget layouts by asking which model interface it implements.
 * They also hold small string and time helpers, and a reflection call that makes a NavigationView
 * redraw its menu. The layout lookup depends on group ids that match the order of
 * groupIdLayoutMap.
 */
using System;
using System.Globalization;
using System.Text;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Util;
using Android.Views;
using TorsaRex.Commons;
using TorsaRex.Core.Lib;
using TorsaRex.Core.Lib.Model;
using Xamarin;

namespace Com.TorsaRex.Android
{
    public static class AppExtensions
    {
        public static DeviceSync GetDeviceSync(this Context c) { return c.GetApp().GetSync(); }
        /// <summary>
        /// The cast assumes the application object is the app's App subclass and throws
        /// InvalidCastException otherwise.
        /// </summary>
        public static App GetApp(this Context c) { return (App)c.ApplicationContext; }
        public static App GetApp(this View v) { return v.Context.GetApp(); }
        /// <summary>
        /// Infers the device's natural orientation by comparing the current pixel size with the
        /// current rotation, then maps the rotation onto it. Example: a phone turned to Rotation90
        /// reports 1920x1080, so width &gt; height counts as natural portrait and the result is
        /// Landscape. A device whose natural orientation is landscape reports 1280x800 at
        /// Rotation0, which falls into the else branch and gives Landscape.
        /// </summary>
        public static ScreenOrientation GetScreenOrientation(this global::Android.App.Activity activity)
        {
            DisplayMetrics metrics = new DisplayMetrics();
            activity.WindowManager.DefaultDisplay.GetMetrics(metrics);
            SurfaceOrientation rotation = activity.WindowManager.DefaultDisplay.Rotation;

            // if rotation is 0 or 180 and height > width, or rotation is 90 or 270 and width > height -> it is natural portrait
            if (((rotation == SurfaceOrientation.Rotation0 || rotation == SurfaceOrientation.Rotation180) && metrics.HeightPixels > metrics.WidthPixels) ||
                ((rotation == SurfaceOrientation.Rotation90 || rotation == SurfaceOrientation.Rotation270) && metrics.WidthPixels > metrics.HeightPixels))
            {
                switch (rotation)
                {
                    case SurfaceOrientation.Rotation0:
                        return ScreenOrientation.Portrait;
                    case SurfaceOrientation.Rotation90:
                        return ScreenOrientation.Landscape;
                    case SurfaceOrientation.Rotation180:
                        return ScreenOrientation.ReversePortrait;
                    case SurfaceOrientation.Rotation270:
                        return ScreenOrientation.ReverseLandscape;
                    default:
                        activity.GetApp().Log(LogLevel.Warning, "Unknown screen orientation. Defaulting to portrait.");
                        return ScreenOrientation.Portrait;              
                }
            }
            else
            {
                switch (rotation)
                {
                    case SurfaceOrientation.Rotation0:
                        return ScreenOrientation.Landscape;
                    case SurfaceOrientation.Rotation90:
                        return ScreenOrientation.ReversePortrait;
                    case SurfaceOrientation.Rotation180:
                        return ScreenOrientation.ReverseLandscape;
                    case SurfaceOrientation.Rotation270:
                        return ScreenOrientation.Portrait;
                    default:
                        activity.GetApp().Log(LogLevel.Warning, "Unknown screen orientation. Defaulting to landscape.");
                        return ScreenOrientation.Landscape;
                }
            }
        }

        /// <summary>
        /// Indexed by the group id from GetWidgetLayoutGroupId, so the order here must match the
        /// numbers returned there (0 is the hue layout, 7 is alarm).
        /// </summary>
        static readonly int[] groupIdLayoutMap = new[] {
            Resource.Layout.item_hue,
            Resource.Layout.item_dimmer,
            Resource.Layout.item_switch,
            Resource.Layout.item_push_button,
            Resource.Layout.item_thermostat,
            Resource.Layout.item_blind,
            Resource.Layout.item_sensor,
            Resource.Layout.item_alarm
        };
        /// <summary>
        /// The device argument is ignored; the result is always the map's length, 8.
        /// </summary>
        public static int GetWidgetLayoutCount(this Device DO_NOT_USE) { return groupIdLayoutMap.Length; }

        /// <summary>
        /// Checks run in order and the first match wins, so a device implementing both Dimmer and
        /// Switch gets 1. Devices matching none of these interfaces get -1.
        /// </summary>
        public static int GetWidgetLayoutGroupId(this Device device)
        {
            if (device.IsInterface(typeof(HueBulb)))
                return 0;
            if (device.IsInterface(typeof(Dimmer)))
                return 1;
            if (device.IsInterface(typeof(Switch)))
                return 2;
            if (device.IsInterface(typeof(PushButton)))
                return 3;
            if (device.IsInterface(typeof(Thermostat)))
                return 4;
            if (device.IsInterface(typeof(Blinds)) || device.IsInterface(typeof(Slide)) || device.IsInterface(typeof(AdvancedBlinds)))
                return 5;
            if (device.IsInterface(typeof(WindowSensor)) || device.IsInterface(typeof(MotionSensor)) ||
                device.IsInterface(typeof(MotionAndBrightnessSensor)) || device.IsInterface(typeof(GenericSensor)) ||
                device.IsInterface(typeof(FloodSensor)) ||
                device.IsInterface(typeof(SmokeSensor)) || device.IsInterface(typeof(TiltSensor)) ||
                device.IsInterface(typeof(TemperatureSensor)) || device.IsInterface(typeof(WindSpeedSensor)) ||
                device.IsInterface(typeof(BrightnessSensor)) || device.IsInterface(typeof(WeatherSensor)) ||
                device.IsInterface(typeof(Co2Sensor)) || device.IsInterface(typeof(RainCounterSensor)))
                return 6;
            if (device.IsInterface(typeof(Alarm)))
                return 7;
            return -1;
        }

        public static int GetWidgetLayout(this Device device)
        {
            int groupId = GetWidgetLayoutGroupId(device);
            // Any id outside 0..7, including -1, gives 0 rather than a layout resource.
            return (groupId >= 0 && groupId < GetWidgetLayoutCount(device)) ? groupIdLayoutMap[groupId] : 0;
        }

        /// <summary>
        /// Adds the zone's base UTC offset plus one hour when daylight saving is in effect now, not
        /// at dateTime. Example: base offset +1h during summer gives dateTime + 2h.
        /// </summary>
        public static DateTime ToLocalTimeX(this DateTime dateTime)
        {
            TimeZoneInfo localZone = TimeZoneInfo.Local;
            TimeSpan currentOffset = localZone.BaseUtcOffset;
            return dateTime.Add(currentOffset.Add(TimeSpan.FromHours(localZone.IsDaylightSavingTime(DateTime.Now) ? 1 : 0)));
        }

        public static T ToEnum<T>(this string value)
        {
            // Enum.Parse is case-sensitive here and throws on null or on a name that is not in T.
            return (T)Enum.Parse(typeof(T), value);
        }

        /// <summary>
        /// FormD splits a letter such as "é" into "e" plus a combining accent, the accent marks are
        /// dropped, and FormC recombines what remains, so "café" becomes "cafe". A null string
        /// throws.
        /// </summary>
        public static string RemoveDiacritics(this string s)
        {
            String normalizedString = s.Normalize(NormalizationForm.FormD);
            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < normalizedString.Length; i++)
            {
                Char c = normalizedString[i];
                if (CharUnicodeInfo.GetUnicodeCategory(c) != UnicodeCategory.NonSpacingMark)
                    stringBuilder.Append(c);
            }

            return stringBuilder.ToString().Normalize(NormalizationForm.FormC);
        }

        public static void UpdateMenuView(this NavigationView view)
        {
            try {
                // Reads the view's private mPresenter field through Java reflection and asks that
                // presenter to rebuild the menu. Any failure, such as the field being absent, is
                // reported to Insights and swallowed.
                Java.Lang.Reflect.Field f = view.Class.GetDeclaredField("mPresenter");
                f.Accessible = true;
                (f.Get(view).JavaCast<global::Android.Support.Design.Internal.NavigationMenuPresenter>()).UpdateMenuView(false);
            } 
            catch (Exception e) {
                Insights.Report(e);
            }
        }
    }
}
