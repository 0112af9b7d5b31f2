using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using TorsaRex.Core.Lib.Model;
using Device = TorsaRex.Core.Lib.Model.Device;
using Commons = TorsaRex.Commons;
using TorsaRex.Core.Lib.IFTTT.Triggers;

namespace Com.TorsaRex.Android.Views.SmartRules
{
    /// <summary>
    /// Away-mode editor: the switch editor with its toggle section left out.
    /// </summary>
    public class SmartRuleDetailAway : SmartRuleDetailSwitch
    {
        public SmartRuleDetailAway(Context c, SwitchTrigger smartRule) : base(c, smartRule)
        {
        }

        /// <summary>
        /// Overriding with an empty body keeps toggle actions off screen while on and off actions
        /// stay.
        /// </summary>
        protected override void OnInitializeToggleActions(LayoutInflater inflater)
        {
            // do nothing, we will never display toggle actions, as it will cause confusion
        }
    }
}
