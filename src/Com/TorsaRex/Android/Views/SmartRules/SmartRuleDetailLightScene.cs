/*
 * Reuses the push-button rule editor but replaces the base class's supported device interface list
 * with the names of the five switch, dimmer, bulb and blind types listed.
 */
using Android.Content;
using Android.Runtime;
using Android.Views;
using TorsaRex.Core.Lib.IFTTT.Triggers;
using TorsaRex.Core.Lib.Model;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    public class SmartRuleDetailLightScene : SmartRuleDetailPush
    {
        public SmartRuleDetailLightScene(Context c, PushButtonTrigger smartRule) : base(c, smartRule)
        {
            SupportedDeviceInterfaces = new string[] 
            { 
                typeof(Switch).Name,
                typeof(Dimmer).Name,
                typeof(HueBulb).Name,
                typeof(Blinds).Name,
                typeof(AdvancedBlinds).Name,
            };
        }
    }
}
